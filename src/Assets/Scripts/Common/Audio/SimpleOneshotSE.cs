/*
 * Plays a configured SE through SoundManager when the object starts or is re-enabled. It
 * deactivates the object once the source it got back compares equal to null, and forceStopFlag
 * stops that source while it plays.
 */
using UnityEngine;
using Quarotor.Foundation;

namespace Quarotor.Common.Audio
{
    /// <summary>
    /// 機能：SEクリップを配置したオブジェクトと共に存在するなら、活性化に応じて再生する
    /// </summary>
    public class SimpleOneshotSE : MonoBehaviour
    {		
        [SerializeField] private AudioClip seClip;
        [SerializeField] private bool forceStopFlag;
        [SerializeField] private bool isPlayOnAwake = true;

        private AudioSource playSource;
        private bool isPlaying;
        private bool isReady;

        // Use this for initialization
        void Start () {
            if(isPlayOnAwake) {
                PlayStart();
            }
            this.isReady = true;
        }
        //オブジェクトが活性化されたときに呼ばれる
        void OnEnable()
        {
            // isReady is set only at the end of Start, and OnEnable runs before Start on first
            // activation, so the first enable does not play the clip twice.
            if(isReady && isPlayOnAwake) {
                PlayStart();
            }
        }
        public void PlayStart()
        {
            this.playSource = SoundManager.Instance.PlaySE(this.seClip);
            this.isPlaying = true;
        }
        // Update is called once per frame
        void Update () {
            if(this.isPlaying && this.playSource == null) {
                this.isPlaying = false;
                this.forceStopFlag = false;
                // forceStopFlag is cleared here, so a later re-enable is not stopped at once.
                this.gameObject.SetActive(false);
            } else if(this.isPlaying && this.forceStopFlag && this.playSource != null) {
                this.playSource.Stop();
            }
        }
    }
}
