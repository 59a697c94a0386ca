/*
 * Broadcasts the configured Fungus message when the one target collider enters this object's 2D
 * trigger; any other collider is ignored.
 */
using Fungus;
using UnityEngine;

public class FungusSendMessageIfCollide : MonoBehaviour
{
    public Collider2D targetCollider;
    public string fungusMessage;

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col == targetCollider)
        {
            Flowchart.BroadcastFungusMessage(fungusMessage);
        }
    }
}
