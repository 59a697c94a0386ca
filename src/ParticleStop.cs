/*
 * Fungus command that stops an assigned particle system and continues immediately. The default
 * StopEmitting lets existing particles live out their lifetime, and withChildren stops child
 * systems as well.
 */
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.Serialization;

[CommandInfo("Screen Effects", 
             "Particle Stop", 
             "Stop Certain Particle system")]
public class ParticleStop : Command
{
    [SerializeField] private ParticleSystem particle;
    [SerializeField] private bool withChildren = true;
    [SerializeField] private ParticleSystemStopBehavior behavior = ParticleSystemStopBehavior.StopEmitting;

    public override void OnEnter()
    {
        particle.Stop(withChildren, behavior);

        Continue();
    }
}
