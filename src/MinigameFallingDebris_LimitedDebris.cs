/*
 * Random debris minigame that ends after a fixed number of pieces. Each spawn raises
 * debrisCounter; reaching maxDebrisCounter turns spawning off. Each destroyed piece raises
 * debrisHitGroundCounter through its callback, and reaching the same maximum sets allClear. Once
 * spawning is off and all pieces are cleared, the player's collider is disabled and the win block
 * runs. Spawn intervals come from timerMin and timerMax.
 */
using com.alvaren.asftu;
using UnityEngine;

public class MinigameFallingDebris_LimitedDebris : MinigameFallingDebrisRandom
    {
        // Init value
        [SerializeField]
        private int debrisCounter;
        [SerializeField]
        private int debrisHitGroundCounter;

        [SerializeField]
        private bool keepSpawning;
        [SerializeField]
        private bool allClear;

        // InspectableValue
        [SerializeField]
        private int maxDebrisCounter;

        [SerializeField]
        private string WinBlockName;

        [SerializeField]
        private float timerMin;
        [SerializeField]
        private float timerMax;        

        float spawnTimer;
        
        protected override void StartMinigameOverride()
        {
            // Init again when collection has minigame again
            keepSpawning = true;
            debrisCounter = 0;
            debrisHitGroundCounter = 0;
            // The collider is re-enabled because the previous win turned it off.
            atmaCollider.enabled = true;
            allClear = false;
            
            Reset();
        }
        
        protected override void UpdateMinigameFallingDebris(float deltaTime)
        {
            // This is checked at the top of every frame. With maxDebrisCounter 5, the fifth spawn
            // raises the count to 5 and spawning stops on the next frame, so exactly five pieces
            // fall.
            if (debrisCounter >= maxDebrisCounter)
            {
                keepSpawning = false;
            }
            if (keepSpawning == true)
            {
                // DebrisSpawning
                    spawnTimer -= deltaTime;
                    if (spawnTimer <= 0f)
                    {
                        // The timer is renewed even when no position is free, so that spawn chance
                        // is lost and the next try waits a full new interval.
                        spawnTimer += Random.Range(timerMin, timerMax);

                        if (availableSpawnPositions.Count > 0)
                        {
                        //START - Remove spawn position for only few rows
                            int spawnIndex = Random.Range(0, availableSpawnPositions.Count);
                            var spawnPosTransform = availableSpawnPositions[spawnIndex];
                            availableSpawnPositions.RemoveAt(spawnIndex);
                        //END - Remove spawn position for only few rows
                        
                        var spawnPrefab = debrisPrefabs[Random.Range(0, debrisPrefabs.Length)];
                        var debris = Instantiate<MinigameFallingDebris_DebrisController>(spawnPrefab, debrisContainer).GetComponent<MinigameFallingDebris_DebrisController>();
                        var position = spawnPosTransform.transform.position;
                        position.x += Random.Range(-0.2f, 0.2f);
                        var end = position;
                        end.y = endPosY;
                        debrisCounter += 1;
                        debris.Init(position, end, speedDebris, (obj) =>
                        {
                            // START - The fixes for few debris hitting ground after minigame ended
                            debrisHitGroundCounter += 1;
                            // DestroyObject clears the callback after running it, so each piece
                            // counts once. allClear is set when as many pieces are destroyed as
                            // were spawned.
                            if (debrisHitGroundCounter >= maxDebrisCounter)
                            {
                                allClear = true;
                            }
                            
                            availableSpawnPositions.Add(spawnPosTransform);
                            // END - The fixes for few debris hitting ground after minigame ended
                        });
                        }
                    }
            }
            
            // Waiting for allClear as well lets pieces still falling after the last spawn finish
            // before the win block runs.
            if (keepSpawning == false && allClear == true)
            {
                // All debris are destroyed.
                // Atma will disappear and the scene can proceed
                SetAtmaCollider(false);
                flowchart.ExecuteBlock(WinBlockName);
            }
                
        }

        public void SetAtmaCollider(bool val)
        {
            atmaCollider.enabled = val;
        }
        /// <summary>
        /// Passing false stops new spawns early. Passing true only has effect while debrisCounter
        /// is below the maximum, because the check above turns spawning off again each frame.
        /// </summary>
        public void SetKeepSpawning(bool val)
        {
            keepSpawning = val;
        }

        protected override void StopMinigameOverride()
        {          
            // START - Clear all debris before exiting minigame
            var debris_list_clear = debrisContainer.GetComponentsInChildren<MinigameFallingDebris_DebrisController>();
            foreach (var debris in debris_list_clear)
            {
                Destroy(debris.gameObject);
            }
            // The base stop then clears the pattern blocks and deactivates the object.
            base.StopMinigameOverride();
            // END - Clear all debris before exiting minigame
        }
    }
