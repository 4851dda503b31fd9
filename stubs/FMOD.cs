// Stand-in for FMOD Studio's Unity integration: an event keeps its parameter values and its
// volume and makes no sound.
using System;
using System.Collections.Generic;

namespace FMODUnity
{
    public class EventRefAttribute : Attribute { }

    public static class RuntimeManager
    {
        /// <summary>Every event created and not released, so a host can read what the speaker would play.</summary>
        public static readonly List<FMOD.Studio.EventInstance> created = new List<FMOD.Studio.EventInstance>();

        /// <summary>
        /// Any path gives an event in this stub, unlike FMOD, which throws for an unknown path.
        /// </summary>
        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            var instance = new FMOD.Studio.EventInstance();
            created.Add(instance);
            return instance;
        }
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { IMMEDIATE }

    public enum PLAYBACK_STATE { PLAYING, STOPPED }

    public class EventInstance
    {
        readonly Dictionary<string, ParameterInstance> parameters = new Dictionary<string, ParameterInstance>();
        float volume = 1;
        PLAYBACK_STATE state = PLAYBACK_STATE.STOPPED;

        /// <summary>
        /// An unknown name makes a new parameter here, unlike FMOD, which returns an error.
        /// </summary>
        public void getParameter(string name, out ParameterInstance instance)
        {
            if (!parameters.TryGetValue(name, out instance)) parameters[name] = instance = new ParameterInstance();
        }

        public void start() => state = PLAYBACK_STATE.PLAYING;
        public void stop(STOP_MODE mode) => state = PLAYBACK_STATE.STOPPED;
        public void release() => FMODUnity.RuntimeManager.created.Remove(this);
        public void getPlaybackState(out PLAYBACK_STATE value) => value = state;
        public void setVolume(float value) => volume = value;
        public void getVolume(out float value) => value = volume;
    }

    public class ParameterInstance
    {
        float current;
        public void setValue(float value) => current = value;
        public void getValue(out float value) => value = current;
    }
}
