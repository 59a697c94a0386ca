/*
 * References a cursor's arrow and plate images; menus show, hide or move the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuCursor : MonoBehaviour {
    public Image arrow;
    public Image plate;
}
