/*
 * Swaps full-screen windows for the unit organization scene under the scene's "Canvas" object, one
 * window per phase. Start plays the main-menu BGM, opens the organization window and ensures a
 * "SortData" object exists. SwitchView destroys the outgoing window, records the new phase,
 * instantiates the incoming prefab through a Create method, then InitView calls Init on its
 * component. PvPOrganization reuses the unit list prefab and field.
 */
using UnityEngine;
using Quarotor.Common.Utility;
using Quarotor.Common.GUI;
using PolyServer;

/// <summary>
/// 編成管轄のビュー
/// </summary>
public class UnitOrganizationView : BaseView {
	//画面フェーズ
	public enum ViewPhase {
		None = -1,
		Organization = 0,
		UnitList,
		PvPOrganization,
		AbilityList,
	}

	[SerializeField]
	//編成用のUIプレハブ。
	private GameObject winOrganization;
	[SerializeField]
	//ユニットリストのUIプレハブ。
	private GameObject winUnitList;
	[SerializeField]
	//対人戦編成
	private GameObject winPvPOrganization;
	[SerializeField]
	//能力リスト
	private GameObject winAbilityList;

	//編成UIオブジェクト
	private GameObject winOrganizationObj;
	//ユニットリストUIオブジェクト
	private GameObject winUnitListObj;
	//レイド募集中UIオブジェクト。
	private GameObject winPvPListObj;
	//レイド編成UIオブジェクト
	private GameObject winPvPUnitListObj;
	//能力リストUIオブジェクト。
	private GameObject winAbilityListObj;

	//現在のフェーズ
	private ViewPhase currentViewPhase;


	/// <summary>
	/// 起動時最初に実行されます
	/// </summary>
	protected override void Awake () {
		base.Awake();
	}

	/// <summary>
	/// 破棄時に実行されます
	/// </summary>
	void OnDestroy () {
		// Frees assets that are no longer referenced once this view is torn down.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 最初に実行されます
	/// </summary>
	private void Start () {
		currentViewPhase = ViewPhase.Organization;
		soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);

		SwitchView(currentViewPhase);

		// ソート用のインスタンスが無ければ生成
		GameObject ss = GameObject.Find("SortData");
		// Because the lookup is by name, a SortData object left in the scene earlier is reused
		// instead of a second one being added.
		if (ss == null)
		{
			ss = new GameObject("SortData");
			ss.AddComponent<SortData>();
		}
	}

	/// <summary>
	/// 任意のフェーズへ切り替えます。
	/// </summary>
	/// <param name="nextViewPhase">次に切り替えたいフェーズを指定します。</param>
	public void SwitchView (ViewPhase nextViewPhase) {
		//遷移先の各画面オブジェクトを生成し、遷移元の画面オブジェクトを削除する。
		switch (nextViewPhase) {
		case ViewPhase.Organization:
			Destroy(winUnitListObj);
			// The phase must be stored before InitView, which is passed the stored value.
			currentViewPhase = nextViewPhase;
			CreateOrganization();
			InitView(currentViewPhase);
			break;
		case ViewPhase.UnitList:
			Destroy(winOrganizationObj);
			currentViewPhase = nextViewPhase;
			CreateUnitList();
			InitView(currentViewPhase);
			break;
		// This phase builds the same unit list window as UnitList, so both phases share
		// winUnitListObj and its UnitList component.
		case ViewPhase.PvPOrganization:
			Destroy(winOrganizationObj);
			currentViewPhase = nextViewPhase;
			CreateUnitList();
			InitView(currentViewPhase);
			break;
		case ViewPhase.AbilityList:
			Destroy(winOrganizationObj);
			currentViewPhase = nextViewPhase;
			CreateAbilityList();
			InitView(currentViewPhase);
			break;
		}
	}

	/// <summary>
	/// 任意のフェーズの画面を初期化します。
	/// </summary>
	/// <param name="initViewPhase">初期化したいフェーズを指定します。</param>
	private void InitView (ViewPhase initViewPhase) {
		switch (initViewPhase) {
		case ViewPhase.Organization:
			// GetComponent returns null when the prefab lacks the component, so Init would then
			// throw.
			winOrganizationObj.gameObject.GetComponent<Organization>().Init();
			break;
		case ViewPhase.UnitList:
			winUnitListObj.gameObject.GetComponent<UnitList>().Init();
			break;
		case ViewPhase.PvPOrganization:
			winUnitListObj.gameObject.GetComponent<UnitList>().Init();
			break;
		}
	}

	/// <summary>
	/// 編成UIオブジェクトを生成し、オブジェクトの位置を変更する。
	/// </summary>
	public void CreateOrganization () {
		winOrganizationObj = GameObject.Instantiate(winOrganization);
		// GameObject.Find returns null when no active object is named "Canvas", and the SetParent
		// call on the next line would then throw.
		GameObject parentObj = GameObject.Find("Canvas");
		winOrganizationObj.transform.SetParent(parentObj.transform);
		// SetParent keeps the world transform by default, so local scale and position are reset to
		// fill the canvas at its origin.
		winOrganizationObj.transform.localScale = new Vector3(1f,1f,1f);
		winOrganizationObj.transform.localPosition = new Vector3(0f,0f,0f);
	}

	/// <summary>
	/// ユニットリストオブジェクトを生成し、オブジェクトの位置を変更する。
	/// </summary>
	public void CreateUnitList () {
		winUnitListObj = GameObject.Instantiate(winUnitList);
		GameObject parentObj = GameObject.Find("Canvas");
		winUnitListObj.transform.SetParent(parentObj.transform);
		winUnitListObj.transform.localScale = new Vector3(1f,1f,1f);
		winUnitListObj.transform.localPosition = new Vector3(0f,0f,0f);
	}
	public void CreateAbilityList () {
		winAbilityListObj = GameObject.Instantiate(winAbilityList);
		GameObject parentObj = GameObject.Find("Canvas");
		winAbilityListObj.transform.SetParent(parentObj.transform);
		winAbilityListObj.transform.localScale = new Vector3 (1f, 1f, 1f);
		winAbilityListObj.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}
	/// <summary>
	/// ロード用のＵＩを表示します。
	/// </summary>
	public void ShowLoadCircle () {
		// The null check lets the view run without a load panel; Show and Hide both pass 0.1f.
		if (loadPanel != null) {
			loadPanel.ShowUp(0.1f);
		}
	}

	/// <summary>
	/// ロード用のＵＩを隠します。
	/// </summary>
	public void HideLoadCircle () {
		if (loadPanel != null) {
			loadPanel.Hide(0.1f);
		}
	}
}
