/*
 * Spawns one randomly chosen falling-object prefab at startPosition plus an offset, starts it
 * falling toward a ground height, and continues at once.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame/FallingObject", "SpawnFallingObject", "SpawnFallingObject")]
public class SpawnFallingObject : Command
{
    public GameObject[] fallingObjectPrefabs;
    public bool overrideSpeed = true;
    public float speed = 3.5f;
    public Transform startPosition;
    public Vector3 offsetPosition;
    public Transform ground;

    public override void OnEnter()
    {
        // Integer Random.Range excludes its top value, so any index from 0 to Length − 1 may be
        // drawn.
        var fallingObject = GameObject.Instantiate(fallingObjectPrefabs[Random.Range(0,fallingObjectPrefabs.Length)]).GetComponent<MinigameFallingDebris_DebrisController>();

        Vector3 position = startPosition.position;

        position += offsetPosition;

        Vector3 groundPosition = position;

        // The landing point keeps the spawn x and z and takes only y from the ground: the assigned
        // ground transform, or else the Ground of the first MinigameFallingDebris found in the
        // scene.
        if(ground == null)
        {
            var minigameFallingDebris = GameObject.FindObjectOfType<MinigameFallingDebris>();
            groundPosition.y = minigameFallingDebris.Ground.transform.position.y;
        }
        else
        {
            groundPosition.y = ground.position.y;
        }

        // Speed is this command's value when overrideSpeed is set, otherwise the debris'
        // DefaultSpeed.
        fallingObject.Init(position,groundPosition, (overrideSpeed) ? speed : fallingObject.DefaultSpeed, null);


        Continue();
    }

    public override string GetSummary()
    {
        if(fallingObjectPrefabs == null || startPosition == null)
        {
            return "Error : ";
        }

        string fallingObjects = "";
        foreach (var item in fallingObjectPrefabs)
        {
            fallingObjects += item == null ? "null" : item.name;
            fallingObjects += ",";
        }

        return $"{fallingObjects} at {startPosition.name} + {offsetPosition}";
    }
}
