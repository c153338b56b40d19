/*
 * Plays background music, voice lines and one-shot sound effects from a single persistent
 * component. Music and voice each use one AudioSource, created on first access and routed to the
 * matching group of the SoundMixer resource. Effects and jingles go through OneShotAudioEx at the
 * stored SE volume. Calls that take an enum pick a clip from a serialized list by the enum's
 * ordinal, so each list must be in the same order as its GenAudioRes enum. Volumes are clamped and
 * kept in fields; a fade-out lowers only the BGM source's volume, and later calls restore it from
 * the stored value.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;

namespace Quarotor.Common.Audio
{

    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        #region Serialized members

        /// <summary>
        /// Indexed by (int)GenAudioRes.BGMClips, so Battle is element 5; a list shorter than the
        /// enum makes that lookup throw.
        /// </summary>
        [SerializeField] private List<AudioClip> bgmClips;
        [SerializeField] private List<AudioClip> seClips;
        /// <summary>
        /// Indexed by (int)GenAudioRes.JingleClip; jingles play as one-shots, not on the BGM
        /// source.
        /// </summary>
        [SerializeField] private List<AudioClip> jingleClips;

        #endregion

        // Private members

        private AudioSource bgmSource;
        private AudioSource voiceSource;
        private float volumeSE;
        private float volumeBGM;
        private float volumeVoice;
        /// <summary>
        /// Holds the fade started by FadeOutBGM, so that PlayBGM can stop it before a new track
        /// starts.
        /// </summary>
        private Coroutine fadeOutCoroutine;


        // Public Properties =======================================
        public List<AudioClip> BGMClips { get { return bgmClips; } }
        public List<AudioClip> SEClips { get { return seClips; } }
        public List<AudioClip> JingleClips { get { return jingleClips; } }
        /// <summary>
        /// Created on first use, so the first access (SetBgmVolume in Awake) adds the component;
        /// its output goes to the first mixer group that matches BGM.
        /// </summary>
        public AudioSource SourceBGM { get {
                if (bgmSource == null) {
                    this.bgmSource = gameObject.AddComponent<AudioSource>() as AudioSource;
                    bgmSource.outputAudioMixerGroup = Resources.Load<AudioMixerGroup>("Sounds/Mixer/SoundMixer").audioMixer.FindMatchingGroups("BGM")[0];
                }
                return bgmSource;
            } }
        public AudioSource SourceVoice { get {
                if (voiceSource == null) {
                    this.voiceSource = gameObject.AddComponent<AudioSource>() as AudioSource;
                    voiceSource.outputAudioMixerGroup = Resources.Load<AudioMixerGroup>("Sounds/Mixer/SoundMixer").audioMixer.FindMatchingGroups("Voice")[0];
                }
                return voiceSource;
            } }
        //=======
        public float VolumeSE { get { return this.volumeSE; } }
        public float VolumeBGM { get { return this.volumeBGM; } }
        public float VolumeVoice { get { return this.volumeVoice; } }

        // Method =======================================

        void Awake ()
        {
            // A second instance removes its own component, so only the first manager survives
            // scene loads.
            if (this != SoundManager.Instance)
            {
                Destroy(this);
                return;
            }
            DontDestroyOnLoad(gameObject);

            //ボリューム初期化
            SetBgmVolume(0.15f);
            SetSeVolume(0.3f);
            SetVoiceVolume(0.5f);
        }

        /// <summary>
        /// SE volume is only stored here; it is passed to each one-shot when that one starts.
        /// </summary>
        public void SetSeVolume(float vol)
        {
            if(vol <= 0f) { vol = 0f; }
            if(vol >= 0.6f) { vol = 0.6f; }
            this.volumeSE = vol;
        }

        /// <summary>
        /// Clamped to 0–0.3, so 0.5 becomes 0.3, and written straight to the BGM source, which also
        /// replaces any volume lowered by a fade.
        /// </summary>
        public void SetBgmVolume(float vol)
        {
            if(vol <= 0f) { vol = 0f; }
            if(vol >= 0.3f) { vol = 0.3f; }
            this.volumeBGM = vol;
            SourceBGM.volume = this.volumeBGM;
        }
        public void SetVoiceVolume(float vol)
        {
            if(vol <= 0f) { vol = 0f; }
            if(vol >= 1f) { vol = 1f; }
            this.volumeVoice = vol;
            SourceVoice.volume = this.volumeVoice;
        }
        public void PlayBGM(GenAudioRes.BGMClips clip, bool isLoop)
        {
            this.PlayBGM(bgmClips[(int)clip], isLoop);
        }
        public void PlayBGM(GenAudioRes.BGMClips clip)
        {
            this.PlayBGM(clip, true);
        }

        /// <summary>
        /// Asking for the clip that is already playing returns early, so the track does not
        /// restart. Otherwise a pending fade is stopped and the volume restored, the new clip
        /// plays, and the other BGM clips are unloaded.
        /// </summary>
        public void PlayBGM(AudioClip clip, bool isLoop)
        {
            // 指定されたファイルが再生済みの場合は何もしない
            if (SourceBGM.isPlaying == true && SourceBGM.clip == clip)
            {
                return;
            }

            if (fadeOutCoroutine != null)
            {
                StopCoroutine(fadeOutCoroutine);
                fadeOutCoroutine = null;
                SourceBGM.volume = this.volumeBGM;
            }

            SourceBGM.clip = clip;
            SourceBGM.loop = isLoop;
            SourceBGM.Play();
            //①BGM 再生
            //②不要なBGM 解放処理
            UnloadAudioClips (clip);
        }

        public void PlayBGM(AudioClip clip)
        {
            this.PlayBGM(clip, true);
        }

        public void StopBGM()
        {
            SourceBGM.Stop();
        }

        public void FadeOutBGM(){
            FadeOutBGM(GenAudioRes.DefaultFadeOutBGMTime);
        }

        public void FadeOutBGM(float sec){
            fadeOutCoroutine = StartCoroutine(FadeOutRoutin(sec));
        }

        /// <summary>
        /// Lowers the volume linearly from the stored BGM volume: with sec 2 and volume 0.3, after
        /// 0.5 s rate is 0.25 and volume 0.225. Once the elapsed time passes sec, the source stops
        /// and the stored volume is put back so the next track starts at full level.
        /// </summary>
        IEnumerator FadeOutRoutin(float sec){
            var pastTime = 0.0f;
            while (SourceBGM.isPlaying) {
                pastTime += Time.deltaTime;
                if (pastTime > sec) {
                    SourceBGM.Stop();
                    this.SetBgmVolume(this.volumeBGM);
                    yield break;
                }

                var rate = pastTime / sec;
                if(rate >= 1) { rate = 1.0f; }
                var nextVol = (1.0f - rate) * this.volumeBGM;

                SourceBGM.volume = nextVol;

                yield return null;
            }
        }

        public void PlayVoice(AudioClip voiceClip)
        {
            SourceVoice.clip = voiceClip;
            SourceVoice.loop = false;
            SourceVoice.Play();
        }

        public void StopVoice()
        {
            SourceVoice.Stop();
        }

        public AudioSource PlaySE(GenAudioRes.SEClips clip)
        {
            return this.PlaySE(seClips[(int)clip]);
        }

        public AudioSource PlaySE(GenAudioRes.SEClips clip, Vector3 playPoint)
        {
            return this.PlaySE(seClips[(int)clip], playPoint);
        }

        /// <summary>
        /// Jingles go through PlaySE, so they use the SE volume and return the one-shot's
        /// AudioSource.
        /// </summary>
        public AudioSource PlayJingle(GenAudioRes.JingleClip clip)
        {
            return this.PlaySE(jingleClips[(int)clip]);
        }

        public AudioSource PlayJingle(GenAudioRes.JingleClip clip, Vector3 playPoint)
        {
            return this.PlaySE(jingleClips[(int)clip], playPoint);
        }

        /// <summary>
        /// Without a point, the sound is placed at this manager's position.
        /// </summary>
        public AudioSource PlaySE(AudioClip clip)
        {
            return this.PlaySE(clip, this.transform.position);
        }

        public AudioSource PlaySEWithDuckVol(AudioClip clip)
        {
            return this.PlaySEWithDuckVol(clip, this.transform.position);
        }

        /// <summary>
        /// Same as PlaySE, except that it passes true as the extra argument of
        /// OneShotAudioEx.PlayClipAtPoint.
        /// </summary>
        public AudioSource PlaySEWithDuckVol(AudioClip clip, Vector3 playPoint)
        {
            return OneShotAudioEx.PlayClipAtPoint(clip, playPoint, this.volumeSE, true);
        }
        public AudioSource PlaySE(AudioClip clip, Vector3 playPoint)
        {
            return OneShotAudioEx.PlayClipAtPoint(clip, playPoint, this.volumeSE);
        }

        /// <summary>
        /// 不要になったAudioClipをUnloadする
        /// </summary>
        public bool UnloadAudioClips(AudioClip playingClip)
        {
            // Clips are matched by name, not by reference, so any clip with the playing clip's
            // name stays loaded.
            foreach (var clip in BGMClips)
            {
                if(clip.name == playingClip.name) {
                    DebugEx.Log("BGM解放: " + clip.name);
                    continue;
                }
                // Only DecompressOnLoad clips have their audio data unloaded; clips with other
                // load types are left as they are.
                if (clip.loadType == AudioClipLoadType.DecompressOnLoad ) {
                    clip.UnloadAudioData();
                }
            }
            DebugEx.Log("Release AudioClips");
            return true;
        }
        
    }
}
