/*
 * Collects the input button names that other scripts pass to Input.GetButtonDown and GetButtonUp.
 */
using UnityEngine;

public class Control : MonoBehaviour
{
    public static string
	space = "Space",
	back = "Back",
	run = "Run";
}
