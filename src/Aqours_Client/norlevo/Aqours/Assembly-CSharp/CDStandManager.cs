/*
 * Shows one character's stand images as pages, with previous, next, pager and close buttons. Start
 * sets up the pagers and the first page. Update first runs a load state machine: it locks touch,
 * asks the resource manager to load the stand bundles, polls until they finish, then takes the
 * sprites. Only after that does it handle clicks. Every page change goes through pageUpdate and
 * then ReloadButton, and both bound pages by DictionaryView.stateNum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;
using Quarotor.Foundation;


public class CDStandManager : MonoBehaviour
{

	readonly Color defaultBtnColor = new Color(1f, 1f, 1f, 1f);

	readonly Color selecteBtnColor = new Color(1f, 1f, 1f, 0.406f);

	/// <summary>
	/// Current page. It indexes standImageList, pagerImage and pagerBtn, so it must stay between 0
	/// and DictionaryView.stateNum.
	/// </summary>
	int pageIndex = 0;

	[SerializeField]
	private List<Sprite> standImageList;

	private CharaDictionaryView refDictionaryView;
	/// <summary>
	/// Looked up on first use and then cached, as are the other lazy references below.
	/// </summary>
	public CharaDictionaryView DictionaryView{
		get{
			if (refDictionaryView == null) {
				refDictionaryView = GameObject.Find ("MainCamera").GetComponent<CharaDictionaryView>();
			}				
			return refDictionaryView;
		}
	}

	private Transform zoomCameraTransform;

	private CDCameraController cameraCnt;

	//壁紙表示
	private Image refStandImage;

	//戻るボタン
	private Quarotor.Common.GUI.UGUIMenuButton refBtnPrev;

	//進むボタン
	private Quarotor.Common.GUI.UGUIMenuButton refBtnNext;

	//閉じるボタン
	private Quarotor.Common.GUI.UGUIMenuButton refCloseBtn;

	//画像を表示するパネルマネージャ
	private CDInfoManager refInfoManager;

	//ページャ オブジェクト
	[SerializeField]
	private List<GameObject> pagerObj;
	//ページャ 画像
	[SerializeField]
	private List<Image> pagerImage;
	//ページャ ボタン
	[SerializeField]
	private List<Quarotor.Common.GUI.UGUIMenuButton> pagerBtn;

	/// <summary>
	/// Load step that Update runs while isResourceLoading is true; it moves through initData,
	/// getData, waitResponce and receiveData, at most one step per frame.
	/// </summary>
	private CDDefine.CDResourceLoadStep rdlStep = CDDefine.CDResourceLoadStep.initData;


	//ページャ 丸画像
	Sprite pager1Image;
	Sprite pager2Image;
	Sprite pager3Image;

	//ロード完了判定
	bool isResourceLoading = false;

	//スタート判定
	bool isStart = false;


	public CDCameraController CameraCnt {
		get {
			if (cameraCnt == null) {
				cameraCnt = GameObject.Find ("MainCamera/StandZoom/StandCameraArea").GetComponent<CDCameraController> ();
			}
			return cameraCnt;
		}
	}

	public Image StandImage{
		get{
			if (refStandImage == null) {
				refStandImage = this.transform.FindChild ("StandUnit").GetComponent<Image> ();
			}				
			return refStandImage;
		}			
	}

	private Quarotor.Common.GUI.UGUIMenuButton BtnPrev{
		get{
			if (refBtnPrev == null) {
				refBtnPrev = this.transform.FindChild ("PrevtBtn").GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
			}				
			return refBtnPrev;
		}			
	}

	private Quarotor.Common.GUI.UGUIMenuButton BtnNext{
		get{
			if (refBtnNext == null) {
				refBtnNext = this.transform.FindChild ("NextBtn").GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
			}				
			return refBtnNext;
		}			
	}

	private Quarotor.Common.GUI.UGUIMenuButton CloseBtn{
		get{
			if (refCloseBtn == null) {
				refCloseBtn = this.transform.FindChild ("CloseBtn").GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
			}				
			return refCloseBtn;
		}			
	}


	public CDInfoManager InfoManager{
		get{ 
			if (refInfoManager == null) {
				refInfoManager = DictionaryView.popupObj.GetComponent<CDInfoManager> ();
			}
			return refInfoManager;
		}
	}

	void Start(){

		UAEventSender.SendViewCallEvent (this.GetType ().FullName);

		//ページャの画像設定を取得しておく
		pager1Image = Resources.Load<Sprite>("Images/CharaDictionaryView/stand/pager01");
		pager2Image = Resources.Load<Sprite>("Images/CharaDictionaryView/stand/pager02");
		pager3Image = Resources.Load<Sprite>("Images/CharaDictionaryView/stand/pager03");

		// Pager 0 is left alone. Each pager above stateNum gets the third sprite and is marked
		// used and disabled, and pageUpdate never resets these.
		for (int i = 1; i < pagerObj.Count; i++) {

			if (DictionaryView.stateNum < i) {
				 
				pagerImage [i].sprite = pager3Image;
				pagerBtn[i].IsUsed = true;
				pagerBtn[i].IsEnable = false;
			}
		}
		rdlStep = CDDefine.CDResourceLoadStep.initData;

		isStart = true;
		isResourceLoading = true;
		// The first page is the one picked in the info popup; it is drawn only once loading ends.
		pageIndex = InfoManager.clickPageIndex;

	}

	void Update(){

		if (!isStart) {
			
			return;
		}

		if (isResourceLoading) {
			switch (rdlStep) {
			case CDDefine.CDResourceLoadStep.initData:
				
				//タッチをロックする
				DictionaryView.SetIsLockClickableObj(true);
				//ローディング表示 
				DictionaryView.ShowLoadCircle ();

				rdlStep = CDDefine.CDResourceLoadStep.getData;
				break;
			// Starts loading state+1 stand bundles for the shown character.
			case CDDefine.CDResourceLoadStep.getData:

				DictionaryView.ResourceManager.LoadBundleStand(DictionaryView.resCDDetail.detail);
				rdlStep = CDDefine.CDResourceLoadStep.waitResponce;
				break;
			case CDDefine.CDResourceLoadStep.waitResponce:
				// Polled each frame; stays in this step until the bundle manager reports success.
				if (DictionaryView.ResourceManager.IsStandLoadFinished(DictionaryView.resCDDetail.detail))
				{
					rdlStep = CDDefine.CDResourceLoadStep.receiveData;
				}
				break;
			case CDDefine.CDResourceLoadStep.receiveData:

				// Takes the resource manager's own list, with one sprite per state from 0 up to
				// detail.state.
				standImageList = CDResourceManager.Instance.GetStandSprites();

				isResourceLoading = false;

				pageUpdate ();
				ReloadButton ();

				//タッチのロックを解除する
				DictionaryView.SetIsLockClickableObj(false);
				//ローディング非表示 
				DictionaryView.HideLoadCircle ();

				break;
			}

		} else {

			//閉じるボタン
			if (CloseBtn.ClickAction ()) {

				// Sets the view's cdStand to 10, the value CharaDictionaryDisp names
				// CD_DICT_BTN_CLOSE.
				DictionaryView.cdStand = 10;

				//戻る時は、画像表示領域を表示する
				InfoManager.OverrayImage.enabled = false;
					
			}

			//進むボタン
			if (BtnNext.ClickAction ()) {

				// Has no bound check of its own; it relies on ReloadButton having disabled Next at
				// stateNum, and Prev at 0 for the step below.
				pageIndex++;
					 
				pageUpdate ();
				ReloadButton ();
			}

			//戻るボタン
			if (BtnPrev.ClickAction ()) {

				pageIndex--;

				pageUpdate ();
				ReloadButton ();

			}


			//ページャーボタン
			foreach (var btn in pagerBtn) {

				//ボタン押下
				if (btn.ClickAction ()) {

					// Finds the clicked button's position; this assumes pagerBtn has at least as
					// many entries as pagerObj.
					for (int i = 0; i < pagerObj.Count; i++) {

						if (btn == pagerBtn[i]) {

							pageIndex = i;
							pageUpdate ();
							ReloadButton ();
						}

					}
				}
			}
		}

	}

	/// <summary>
	/// pageの更新.
	/// </summary>
	private void pageUpdate(){
		
		//クリックしたpagerだけ緑に
		//他のpagerは白に

		//クリックしたページの画像は左寄せにして表示する。
		//他のページは画像が見えない設定に。

		pagerImage [pageIndex].sprite = pager1Image;
		// The selected pager is marked used and disabled, and tinted with additive blending at
		// alpha 0.406 so the image below shows through.
		pagerBtn [pageIndex].IsUsed = true;
		pagerBtn [pageIndex].IsEnable = false;

		//加算を使って下の画像を透過
		pagerImage [pageIndex].material = Resources.Load<UnityEngine.Material> ("Materials/Common/AdditiveSynthesis");
		pagerImage [pageIndex].color = selecteBtnColor;

		StandImage.sprite = standImageList[pageIndex];
		StandImage.enabled = true;

		//押していないボタンを押せる白状態に戻す
		for (int i = 0; i < pagerObj.Count; i++) {

			// Pagers above stateNum keep the locked look that Start gave them.
			if (i > DictionaryView.stateNum) {

				break;
			}

			// Every other reachable pager is reset to the second sprite, no material, full white
			// and clickable, which undoes an earlier selection.
			if (pageIndex != i) {
				
				pagerImage [i].sprite = pager2Image; 
				pagerImage [i].material = null;
				pagerImage [i].color = defaultBtnColor;
				pagerBtn [i].IsUsed = false;
				pagerBtn [i].IsEnable = true;

			}
		}
	}

	/// <summary>
	/// ボタンのpage表示への対応.
	/// </summary>
	private void ReloadButton(){

			//page1の時は戻るボタンはない
			if (pageIndex == 0) {

				//戻るボタンの色と表示制御
				BtnPrev.IsEnable = false;
				BtnPrev.IsUsed = true;
			} else {

				BtnPrev.IsEnable = true;
				BtnPrev.IsUsed = false;

			}

			// pageは3まで
			if (pageIndex == DictionaryView.stateNum) {
				// Example: with stateNum 2, page 0 disables Prev, page 2 disables Next, and page 1
				// enables both.
				BtnNext.IsEnable = false;
				BtnNext.IsUsed = true;
			} else {
				BtnNext.IsEnable = true;
				BtnNext.IsUsed = false;
			}
	}



}
