/*
 * Holds a minigame's title and instruction text.
 */
using Fungus;
using UnityEngine;

public class MiniGameInfo : MonoBehaviour
{
    public string Title;
    public string Instruction;
}
