// Stand-in for the FMOD Studio API (not rebuilt): the sound device. Event instances and buses keep their
// state (playing, paused, parameters, volume, a timeline that runs with unscaled time); nothing is heard.
using System.Collections.Generic;
using UnityEngine;

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    internal sealed class EventState
    {
        public readonly string path;
        public bool playing, paused, released;
        public float volume = 1f, played, since;
        public ATTRIBUTES_3D attributes;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public EventState(string path) { this.path = path; }
        public bool Running => playing && !paused;
        /// <summary>Folds the running stretch into the played seconds.</summary>
        public void Fold() { if (Running) played += Time.unscaledTime - since; since = Time.unscaledTime; }
    }

    /// <summary>A handle: the default one was never created and ignores every call.</summary>
    public struct EventInstance
    {
        internal readonly EventState state;
        internal EventInstance(EventState state) { this.state = state; }

        public void start()
        {
            if (state == null) return;
            state.playing = true;
            state.played = 0f;
            state.since = Time.unscaledTime;
        }
        public void stop(STOP_MODE mode) { if (state == null) return; state.Fold(); state.playing = false; }
        /// <summary>Marks the instance to be freed once it stops; a playing one plays on.</summary>
        public void release() { if (state != null) state.released = true; }
        public void setPaused(bool paused) { if (state == null) return; state.Fold(); state.paused = paused; }
        public void getPlaybackState(out PLAYBACK_STATE playbackState) =>
            playbackState = state != null && state.playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
        public void getTimelinePosition(out int position)
        {
            state?.Fold();
            position = state == null ? 0 : Mathf.RoundToInt(state.played * 1000f);
        }
        public void setParameterByName(string name, float value) { if (state != null) state.parameters[name] = value; }
        public void getParameterByName(string name, out float value)
        {
            value = 0f;
            state?.parameters.TryGetValue(name, out value);
        }
        public void setVolume(float volume) { if (state != null) state.volume = volume; }
        public void getVolume(out float volume) => volume = state?.volume ?? 0f;
        public void set3DAttributes(ATTRIBUTES_3D attributes) { if (state != null) state.attributes = attributes; }
    }

    internal sealed class BusState { public float volume = 1f; }

    public struct Bus
    {
        internal readonly BusState state;
        internal Bus(BusState state) { this.state = state; }

        public void setVolume(float volume) { if (state != null) state.volume = volume; }
        public void getVolume(out float volume, out float finalvolume) => volume = finalvolume = state?.volume ?? 0f;
    }
}
