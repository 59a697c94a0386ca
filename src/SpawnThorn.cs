/*
 * Instantiates a thorn prefab, places it at ground height under startPosition plus an offset,
 * overrides how long it stays when that flag is set, then continues at once.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame/FallingObject", "SpawnThorn", "SpawnThorn")]
public class SpawnThorn : Command
{
    public GameObject thornPrefab;
    public Transform startPosition;
    public Vector3 offsetPosition;

    public bool overrideDuration = false;
    public float duration = 0;


    public override void OnEnter()
    {
        var thorn = GameObject.Instantiate(thornPrefab).GetComponent<MinigameFallingDebris_ObstacleThornController>();

        if(overrideDuration)
        {
            thorn.stayDuration = duration;
        }

        var minigameFallingDebris = GameObject.FindObjectOfType<MinigameFallingDebris>();

        
        // x and z come from startPosition and y from the Ground of the first MinigameFallingDebris
        // found; the offset is added afterwards, so its y shifts the thorn away from ground
        // height.
        Vector3 position = startPosition.position;
        position.y = minigameFallingDebris.Ground.transform.position.y;

        position += offsetPosition;

        thorn.Init(position, null);

        Continue();
    }

    public override string GetSummary()
    {
        if (thornPrefab == null || startPosition == null)
        {
            return "Error : ";
        }

        return $"{thornPrefab.name} at {startPosition.name} + {offsetPosition}";
    }
}
