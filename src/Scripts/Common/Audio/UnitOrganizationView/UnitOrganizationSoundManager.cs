/*
 * Holds three Inspector-assigned lists of audio clips for the unit organization screen: background
 * music, sound effects and jingles. Each list is exposed through a read-only property.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarotor.Common.Audio{
	/// <summary>
	/// ユニットリスト用のサウンドマネージャー
	/// </summary>
	public class UnitOrganizationSoundManager : MonoBehaviour {
		//BGM
		[SerializeField]
		private List<AudioClip> bgmClips;
		//SE
		[SerializeField]
		private List<AudioClip> seClips;
		//ジングル
		[SerializeField]
		private List<AudioClip> jingleClips;

        /// <summary>
        /// BGMクリップを取得する
        /// </summary>
        public List<AudioClip> BGMClips {
            // Returns the serialized list itself, not a copy, so callers that add or remove clips
            // change what this component holds.
            get {
                return bgmClips;
            }
        }

        /// <summary>
        /// SEクリップを取得する
        /// </summary>
        public List<AudioClip> SEClips {
            get {
                return seClips;
            }
        }

        /// <summary>
        /// Jingleクリップを取得する
        /// </summary>
        public List<AudioClip> JingleClips {
            get {
                return jingleClips;
            }
        }
    }
}
