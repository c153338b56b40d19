/*
 * Plays an audio clip once on a temporary object that destroys itself when playback finishes.
 * PlayClipAtPoint builds the object, configures its AudioSource and starts PlayAndDestroyRoutine,
 * which polls the source each frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace Quarotor.Common.Audio
{
    #region NeedComponent
    [RequireComponent(typeof(AudioSource))]
    #endregion
    public class OneShotAudioEx : MonoBehaviour
    {
        private IEnumerator PlayAndDestroyRoutine()
        {
            var audio = GetComponent<AudioSource>();

            audio.Play();

            // Checked once per frame; when isPlaying turns false, the object is destroyed, and the
            // returned AudioSource with it.
            while (audio.isPlaying)
            { 
                yield return null;
            }

            Destroy(gameObject);
        }

        public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 playPoint, float volume, bool useDuckVolume = false)
        {
            // A null clip or a volume of zero or less creates nothing and returns null.
            if (clip == null || volume <= 0)
            {
                return null;
            }
            var oneShotAudio = new GameObject(clip.name, typeof(OneShotAudioEx)).GetComponent<OneShotAudioEx>();
            oneShotAudio.transform.position = playPoint;
            DontDestroyOnLoad(oneShotAudio);
            var audioSource = oneShotAudio.GetComponent<AudioSource>();
            audioSource.clip = clip;
            audioSource.volume = volume;
            audioSource.loop = false;

            if(useDuckVolume == true) {
                // Routes output to the first group matching SE in the mixer loaded from Resources.
                audioSource.outputAudioMixerGroup = Resources.Load<AudioMixerGroup>("Sounds/Mixer/SoundMixer").audioMixer.FindMatchingGroups("SE")[0];
            }
            oneShotAudio.StartCoroutine(oneShotAudio.PlayAndDestroyRoutine());
            return audioSource;
        }
    }
}
