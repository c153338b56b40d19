/*
 * Shows one BattalionMember as a material slot and reports when the player asks to release it.
 * SetMaterialData stores the member and calls MakeMaterialDetail, which fills the level, banner,
 * kind icon, battalion icon and striker marker, then shows the "unit" child. ClearMaterialDetail
 * hides that child and drops the member. Update sets IsRelease when the release button is clicked,
 * and the owner is left to read it.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common;
using MasterDataTable;
using Quarotor.Common.Resource;
using Quarotor.Common.GUI;

//ユニット素材パネルクラス
public class MaterialPanel : MonoBehaviour {

	//----------------------------------------------------
	// member
	//----------------------------------------------------

	// Button
	[SerializeField]
	public UGUIMenuButton btnRelease;

	// ユニットバナー
	[SerializeField]
	private Image charaBanner;

	[SerializeField]
	private Image charaKind;

	// 表示系
	[SerializeField]
	private Text charaLevelVal;

	// 大隊No
	[SerializeField]
	private Image charaBattlationNo;

	// ストライカー
	[SerializeField]
	private Image imgStriker;

	/// <summary>
	/// A null value marks an empty slot, and MakeMaterialDetail then changes nothing.
	/// </summary>
	private BattalionMember unitData;


	// 解除フラグ
	private bool isRelease;
	public BattalionMember Data { get { return unitData; } }
	/// <summary>
	/// Once true, it stays true until SetMaterialData or ClearMaterialDetail resets it.
	/// </summary>
	public bool IsRelease { get { return isRelease; } }


	//----------------------------------------------------
	// 継承メソッド
	//----------------------------------------------------
	void Awake(){

		isRelease = false;
	}

	void OnDestroy(){

		// Lets Unity free assets loaded through Resources.Load, such as the kind and battalion
		// icons, once nothing references them.
		Resources.UnloadUnusedAssets ();
	}

	//----------------------------------------------------
	// メソッド
	//----------------------------------------------------
	public void SetMaterialData(BattalionMember data){

		isRelease	= false;
		unitData	= data;

		// パネルの中身に更新処理
		MakeMaterialDetail ();
	}

	//----------------------------------------------------
	// イベント系
	//----------------------------------------------------
	void Update(){

		// Polled every frame, and a click only raises the flag.
		if (btnRelease.ClickAction ()) {
			// 選抜解除
			isRelease = true;
			return;
		}
	}

	// ユニット素材表示
	public void MakeMaterialDetail(){

		if (unitData != null) {
			// レベル
			charaLevelVal.text = "Lv." + unitData.lv.ToString ();
			// バナー
			charaBanner.sprite = RemodelingResourceManager.Instance.GetBannerSprite(this);

			// キャラ種別
			string kind = UnitDef.GetCharacterKindImagePath (unitData.kind - 1, unitData.mrg);
			// The kind is passed minus one, so a kind of 1 reaches GetCharacterKindImagePath as 0.
			charaKind.sprite = Resources.Load<Sprite>(kind);

			// 大隊Noアイコン.
			if ((Data.unit_no > 0) &&
				(Data.unit_no <= 4)) {
				// unit_no 1 to 4 maps to icon indexes 0 to 3, so unit_no 3 loads
				// battalionNoIcon[2]; 0 or anything above 4 hides the icon instead.
				charaBattlationNo.sprite = Resources.Load<Sprite> (UODef.battalionNoIcon [Data.unit_no - 1]);
				charaBattlationNo.gameObject.SetActive (true);
			} else {
				charaBattlationNo.gameObject.SetActive (false);
			}

			// ストライカー判別
			if (imgStriker != null) {
				// A striker value of 0 hides the marker and any other value shows it; panels
				// without the image skip this.
				imgStriker.enabled = Data.striker == 0 ? false : true;
			}
			// A child named "unit" must exist, or reading gameObject on the null result throws.
			GameObject background = transform.FindChild ("unit").gameObject;
			background.SetActive (true);
		}
	}

	// ユニット素材削除
	public void ClearMaterialDetail(){

		isRelease = false;

		GameObject background = transform.FindChild ("unit").gameObject;
		background.SetActive (false);
		// Once this is cleared, MakeMaterialDetail does nothing until SetMaterialData is called
		// again.
		unitData = null;
	}
}
