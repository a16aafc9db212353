// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity can't run here): a mixer keeps the exposed parameter values set on it, with defaults from data; a group is a name.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        [Serializable]
        internal class ExposedParameter
        {
            public string name;
            public float value;
        }

        // The exposed parameters with their default values; data may list them as [{"name", "value"}].
        [SerializeField] private List<ExposedParameter> m_ExposedParameters = new List<ExposedParameter>();

        // Run-time values, by parameter name.
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        internal AudioMixer() { }

        // Sets an exposed parameter. A mixer whose data lists parameters knows only those; a blank one takes any name.
        public bool SetFloat(string name, float value)
        {
            if (m_ExposedParameters.Count > 0 && Find(name) == null)
                return false;
            m_Values[name] = value;
            return true;
        }

        // False (and 0) for a parameter that was neither set nor given a default in the data.
        public bool GetFloat(string name, out float value)
        {
            if (m_Values.TryGetValue(name, out value))
                return true;
            ExposedParameter p = Find(name);
            value = p != null ? p.value : 0f;
            return p != null;
        }

        private ExposedParameter Find(string in_Name)
        {
            foreach (ExposedParameter p in m_ExposedParameters)
            {
                if (p != null && p.name == in_Name)
                    return p;
            }
            return null;
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
    }
}
