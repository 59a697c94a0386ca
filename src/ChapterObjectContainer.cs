/*
 * MonoBehaviour that only holds a chapter number on its game object and has no behaviour of its
 * own.
 */
using UnityEngine;
using Fungus;

public class ChapterObjectContainer : MonoBehaviour
{
    public int chapter;
}
