/*
 * Shuffles the world positions of a set of objects: each object moves to the starting position of
 * a randomly chosen slot not yet used, on only the axes whose flag is set, and the block then
 * continues.
 */
using Fungus;
using UnityEngine;

[CommandInfo("Minigame", "Object Shuffle", "Shuffle Objects Position")]
public class ObjectShuffle : Command
{
    [SerializeField] private GameObject[] objects;
    private Vector3[] positions;

    [SerializeField] private bool posX = false;
    [SerializeField] private bool posY = false;
    [SerializeField] private bool posZ = false;

    public override void OnEnter()
    {
        positions = new Vector3[objects.Length];

        for (int i = 0; i < objects.Length; i++)
        {
            positions[i] = objects[i].transform.position;
        }

        //Array Shuffle
        int n = objects.Length;
        int idx = 0;
        GameObject[] shuffledObjects = new GameObject[objects.Length];
        while (idx < n)
        {
            // A slot is drawn again until a free one comes up; each object fills one distinct
            // slot, so the loop ends once all are placed.
            int rnd = Randomize();

            //If index already shuffled to swap object, re-randomize
            if (shuffledObjects[rnd] != null)
            {
                continue;
            }
            else
            {
                shuffledObjects[rnd] = objects[idx];
                // Example: with only posX set, if object 0 draws slot 2, it takes object 2's
                // original x and keeps its own y and z.
                shuffledObjects[rnd].transform.position = new Vector3((posX) ? positions[rnd].x : shuffledObjects[rnd].transform.position.x
                                                                        , (posY) ? positions[rnd].y : shuffledObjects[rnd].transform.position.y
                                                                        , (posZ) ? positions[rnd].z : shuffledObjects[rnd].transform.position.z);
                idx++;
            }
        }
        Continue();
    }

    private int Randomize()
    {
        return Random.Range(0, objects.Length);
    }
}
