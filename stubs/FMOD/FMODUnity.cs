// Stand-in for FMOD for Unity (not rebuilt): RuntimeManager creates event instances and hands out buses by path;
// an EventReference names its event by path; StudioEventEmitter plays its event on request.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        static readonly Dictionary<string, BusState> buses = new Dictionary<string, BusState>();

        public static EventInstance CreateInstance(EventReference eventReference) => CreateInstance(eventReference.Path);
        public static EventInstance CreateInstance(string path) => new EventInstance(new EventState(path));

        public static Bus GetBus(string path)
        {
            if (!buses.TryGetValue(path, out var bus)) buses[path] = bus = new BusState();
            return new Bus(bus);
        }
    }

    public static class RuntimeUtils
    {
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 pos) => new FMOD.ATTRIBUTES_3D { position = pos };
    }

    [Serializable]
    public struct EventReference
    {
        public string Path;
        public FMOD.GUID Guid => FMOD.GUID.Of(Path);
        public bool IsNull => string.IsNullOrEmpty(Path);
    }

    public class EventRefAttribute : PropertyAttribute
    {
        public string MigrateTo { get; set; }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        public EventReference EventReference;
        /// <summary>The older way to name the event, by path; used when set.</summary>
        public string Event = "";
        public bool OverrideAttenuation;
        public float OverrideMinDistance = -1f, OverrideMaxDistance = -1f;
        EventInstance instance;

        public EventInstance EventInstance => instance;

        public void Play()
        {
            if (instance.state == null) instance = RuntimeManager.CreateInstance(string.IsNullOrEmpty(Event) ? EventReference.Path : Event);
            instance.start();
        }

        public void SetParameter(string name, float value) => instance.setParameterByName(name, value);
    }
}
