using com.alvaren.asftu;
using RoomManagement;
using UnityEngine;

/// <summary>
/// A position anchor that marks which room this point on the map represents.
/// </summary>
public class BookMenuSectionMapRoom : MonoBehaviour
{
	public RoomReference room;
}
