/*
 * Spawns a random debris prefab every 0.3 to 0.6 seconds at a random spawn position from a pool. A
 * position is taken out of availableSpawnPositions when debris falls from it. The debris'
 * destroyed callback puts it back, so a lane is reused only after its piece is gone. Reset refills
 * the pool, destroys spawned debris and restores each position's cooldown.
 */
using System.Collections.Generic;
using com.alvaren.asftu;
using UnityEngine;

public class MinigameFallingDebrisRandom : MinigameFallingDebris
{
    public MinigameFallingDebris_DebrisSpawnPosition[] debrisSpawnPositions;
    public float startPosY;
    public float endPosY;
    public float speedDebris;
    public MinigameFallingDebris_DebrisController[] debrisPrefabs;
    public Transform debrisContainer;
    protected List<MinigameFallingDebris_DebrisSpawnPosition> availableSpawnPositions;

    private float spawnTimer;
    
    protected override void Init() { }

    protected override void StartMinigameOverride()
    {
        Reset();
    }

    protected override void UpdateMinigameFallingDebris(float deltaTime)
    {
        // DebrisSpawning
        spawnTimer -= deltaTime;
        if (spawnTimer <= 0f)
        {
            // The interval is added rather than assigned, so time overshot in a long frame carries
            // into the next interval.
            spawnTimer += Random.Range(0.3f, 0.6f);

            int spawnIndex = Random.Range(0, availableSpawnPositions.Count);
            var spawnPosTransform = availableSpawnPositions[spawnIndex];
            // Removing the position keeps it out of later picks until its debris reports
            // destruction.
            availableSpawnPositions.RemoveAt(spawnIndex);

            var spawnPrefab = debrisPrefabs[Random.Range(0, debrisPrefabs.Length)];
            var debris = Instantiate<MinigameFallingDebris_DebrisController>(spawnPrefab, debrisContainer).GetComponent<MinigameFallingDebris_DebrisController>();
            var position = spawnPosTransform.transform.position;
            // The ±0.2 jitter shifts the piece sideways. The end point keeps that x and only
            // replaces y with endPosY, so the piece falls straight down.
            position.x += Random.Range(-0.2f, 0.2f);
            var end = position;
            end.y = endPosY;
            debris.Init(position, end, speedDebris, (obj) =>
            {
                availableSpawnPositions.Add(spawnPosTransform);
            });
        }
    }

    public void Reset()
    {
        availableSpawnPositions = new List<MinigameFallingDebris_DebrisSpawnPosition>(debrisSpawnPositions);
        foreach (Transform child in debrisContainer)
        {
            Destroy(child.gameObject);
        }
        foreach (var position in debrisSpawnPositions)
        {
            position.coolDown = position.coolDownInitial;
        }
    }
}
