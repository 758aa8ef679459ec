// Stand-in for Unity audio: AudioMixer with exposed parameters, AudioMixerGroup.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    // Setting a parameter exposes it; GetFloat is false for one never set.
    public sealed class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_dictParameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_dictParameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_dictParameters.TryGetValue(name, out value);
        }
    }

    public sealed class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
