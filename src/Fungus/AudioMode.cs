/*
 * Chooses between two audio modes: beeps or a sound effect.
 */
namespace Fungus
{
    public enum AudioMode
    {
        Beeps,
        SoundEffect,
    }
}
