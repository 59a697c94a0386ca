/*
 * Start deactivates the object unless its checkpoint equals the static TRto; an object named
 * "warung" stays active while TRto is at least its checkpoint.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{

	public string[] sceneName;
	public Vector2 moveToPos;
	public int checkpoint;
	public bool addCheckpoint;

	public static Vector2 staticMoveToPos;
	public static string sceneTo;
	public static int TRto;

	void Start()
	{
		if (transform.name == "warung"){
		    if (TRto < checkpoint)
		    	gameObject.SetActive(false);		
		}else{
		    if (checkpoint != TRto)
		    	gameObject.SetActive(false);
		}
				
	}

	public static void setPos(Vector2 pos)
	{
		staticMoveToPos = pos;
	}
}
