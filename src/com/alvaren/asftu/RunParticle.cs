/*
 * Groups four particle systems, left and right pairs for steps and for ends.
 */
using UnityEngine;

namespace com.alvaren.asftu
{
    [System.Serializable]
    public class RunParticle
    {
        public ParticleSystem stepLeft;
        public ParticleSystem stepRight;
        public ParticleSystem endLeft;
        public ParticleSystem endRight;
    }
}
