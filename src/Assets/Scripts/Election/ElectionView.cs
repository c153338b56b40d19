/*
 * On start, plays the menu BGM and shows the menu and player info. It then instantiates the
 * election window prefab under the canvas with a back reference to this view, and polls every
 * frame until the scene loader is closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quarotor.Election {
	/// <summary>
	/// 総選挙のビュー. 選挙のウィンドウを貼り、選挙名を出す
	/// </summary>
	public class ElectionView : BaseView {
		[SerializeField]
		private Transform transCanvas;		// ウィンドウを貼り付けるCanvas
		[SerializeField]
		private Text lblTitle;				// 選挙名

		private void Start() {
			soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
			mainFunction.DispMenuList();
			mainFunction.DispPlayerInfo();

			ElectionWindow electionWindow = Instantiate(Resources.Load<ElectionWindow>("Prefabs/ElectionView/ElectionWindow"));
			electionWindow.SetTransform(transCanvas);
			electionWindow.electionView = this;

			StartCoroutine(WaitCaptureClose());
		}

		private IEnumerator WaitCaptureClose() {
			do {
				yield return null;
			} while (!UpdatePrepareScene());
		}

		private bool UpdatePrepareScene() {
			// Short-circuit: CloseLoader is called only while the loader is active, and the
			// coroutine keeps waiting until that call returns true.
			return sceneLoader.IsLoaderActive() && sceneLoader.CloseLoader();
		}

		/// <summary>
		/// 選挙名を出す
		/// </summary>
		public void SetTitle(string title) {
			lblTitle.text = title;
		}
	}
}
