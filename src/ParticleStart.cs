/*
 * Fungus command that starts an assigned particle system, optionally together with its child
 * systems, and then continues the block at once.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.Serialization;

[CommandInfo("Screen Effects", 
             "Particle Start", 
             "Start Certain Particle system")]
public class ParticleStart : Command
{
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private bool withChildren = true;

    public override void OnEnter()
    {
        particle.Play(withChildren);

        Continue();
    }
}
