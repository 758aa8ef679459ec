using LB_Utility.Singletons;
using UnityEngine;

namespace ELLEDEX.Audio
{
    /// <summary>
    /// Plays the UI sounds, looked up by clip name, through one AudioSource.
    /// </summary>
    public class UIAudio : MonoBehaviourSingleton<UIAudio>
    {
        [SerializeField] private AudioSource m_audioSource;
        [SerializeField] private AudioClip[] m_arClips;

        public static void PlayOneShot(string _strClipName)
        {
            AudioClip clip = System.Array.Find(Instance.m_arClips, _clip => _clip.name == _strClipName);
            if (clip == null)
            {
                Debug.LogWarning($"UI sound {_strClipName} not found");
                return;
            }

            Instance.m_audioSource.PlayOneShot(clip);
        }
    }
}
