using LB_Utility.Singletons;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// Maps normalized volumes onto the mixer. Each group's volume is the exposed mixer parameter
    /// named after the group plus "Volume", e.g. "MusicVolume".
    /// </summary>
    public class AudioManager : MonoBehaviourSingleton<AudioManager>
    {
        [SerializeField] private Vector2 m_v2VolumeRangeDb = new Vector2(-80f, 0f);
        [SerializeField] private Vector2 m_v2MasterVolumeRangeDb = new Vector2(-80f, 10f);

        /// <summary>
        /// The mixer level of each group before the settings first changed it.
        /// </summary>
        private Dictionary<AudioMixerGroup, float> m_dictStartVolumesDb = new Dictionary<AudioMixerGroup, float>();

        public void SetNormalizedVolume(AudioMixerGroup _mixerGroup, float _fNormalizedVolume, bool _bUseMasterVolumeRange)
        {
            fGetStartVolumeDb(_mixerGroup);

            Vector2 v2RangeDb = v2GetRangeDb(_bUseMasterVolumeRange);
            _mixerGroup.audioMixer.SetFloat(strGetVolumeParameter(_mixerGroup), Mathf.Lerp(v2RangeDb.x, v2RangeDb.y, _fNormalizedVolume));
        }

        public float fGetDefaultVolumeLevelNormalized(AudioMixerGroup _mixerGroup, bool _bUseMasterVolumeRange)
        {
            Vector2 v2RangeDb = v2GetRangeDb(_bUseMasterVolumeRange);
            return Mathf.InverseLerp(v2RangeDb.x, v2RangeDb.y, fGetStartVolumeDb(_mixerGroup));
        }

        private float fGetStartVolumeDb(AudioMixerGroup _mixerGroup)
        {
            if (!m_dictStartVolumesDb.TryGetValue(_mixerGroup, out float fVolumeDb))
            {
                _mixerGroup.audioMixer.GetFloat(strGetVolumeParameter(_mixerGroup), out fVolumeDb);
                m_dictStartVolumesDb[_mixerGroup] = fVolumeDb;
            }

            return fVolumeDb;
        }

        private Vector2 v2GetRangeDb(bool _bUseMasterVolumeRange) => _bUseMasterVolumeRange ? m_v2MasterVolumeRangeDb : m_v2VolumeRangeDb;

        private static string strGetVolumeParameter(AudioMixerGroup _mixerGroup) => _mixerGroup.name + "Volume";
    }
}
