/*
 * Builds a sort-selection popup for unit or equipment sorts, chosen by Init. Init fills the id and
 * label lists from UODef enums and string arrays, creates one button per id and highlights the
 * button that matches SortType. Update runs the phase machine and asks a lock manager to check
 * blinking on each frame. Select, SortType and IsClose become final once the close animation's end
 * callback moves the phase to FinishWait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.GUI;

public class UnitSortPopup : MonoBehaviour {
	// 画面フェーズ
	public enum ViewPhase {
		None = -1,
		PopupIn,
		UnitSortPopup,
		Finish,
		FinishWait,
	}
	[SerializeField]
	private UGUIMenuButton unitSortPopupYes;

	[SerializeField]
	private UGUIMenuButton unitSortPopupNo;

	private UnitOrganizationBtnLockManager btnLockManager;
	private UnitOrganizationBtnLockManager BtnLockManager {
		get {
			if (btnLockManager == null) {
				// The manager is looked up on first access and cached, so the component must be on
				// this popup's GameObject.
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}

	// 現在のフェーズ
	private ViewPhase currentViewPhase;

	// 選択された要素
	// 「はい」か「いいえ」
	private UODef.SelectedPopUpBtn select;

	// ポップアップを閉じるか
	private bool isClose;

	// ポップアップのアニメーション
	private Animator animator;

	private int sortType;

	// ソート・メニューで使われる文字の種類を格納する配列
	// ソートが行われる種別を入れるリスト。
	private List<string> sortMenuStr = new List<string>();

	// ソートの種類を格納するリスト
	// どのStatusでソートするか
	private List<int> sortMenuId = new List<int>();

	// ソート用の情報を格納するリスト
	private List<SortBtn> sortBtnList = new List<SortBtn>();

	/// <summary>
	/// 現在のフェーズを返します。
	/// </summary>
	public ViewPhase CurrentViewPhase {
		get { return currentViewPhase; }
	}

	/// <summary>
	/// 選択されたボタンを返します。
	/// </summary>
	public UODef.SelectedPopUpBtn Select {
		get { return select; }
	}

	/// <summary>
	/// ポップアップを閉じるときtrue
	/// </summary>
	public bool IsClose {
		get {
			return isClose;
		}
		set {
			isClose = value;
		}
	}

	/// <summary>
	/// ソートメニューの文字列を返します。
	/// </summary>
	/// <param name="id">ソートメニューの番号</param>
	/// <returns>ソートメニューの文字列</returns>
	public string GetSortMenuStr(int id) {
		// Indexes the labels filled by Init; before Init the list is empty, and any id throws
		// ArgumentOutOfRangeException.
		return sortMenuStr[id];
	}

	public int SortType {
		get {
			return sortType;
		}
		set {
			sortType = value;
		}
	}

	/// <summary>
	/// launch
	/// </summary>
	private void Start () {
		currentViewPhase = ViewPhase.PopupIn;
		animator = GetComponent<Animator>();

		IsClose = false;
	}

	/// <summary>
	/// 破棄時に実行されます
	/// </summary>
	void OnDestroy () {
		Resources.UnloadUnusedAssets();
	}

	public void Init(UODef.SortKind type) {
		// For equipment sorts, a sub type of 0 falls to the default case, which enables every
		// button.
		Init(type, 0);
	}

	/// <summary>
	/// 初期設定 ソート出来る奴を作る
	/// </summary>
	/// <param name="type">Type.</param>
	public void Init(UODef.SortKind type, int subType) {
		// Init appends to the lists and to sortBtnList instead of replacing them, so each call
		// adds another full set of buttons.
		switch (type) {
			case UODef.SortKind.Unit:
			UAEventSender.SendViewCallEvent("UnitSortPopup");
			// Ids are the enum's numeric values in declaration order, and labels are paired with
			// them by position.
			foreach (var enumType in Enum.GetValues(typeof(UODef.SortMenuList)))
			{
				sortMenuId.Add((int)enumType);
			}
			foreach (var name in UODef.SortMenuListStr)
			{
				sortMenuStr.Add(name);
			}
			MakeSortBtn();
			break;
			case UODef.SortKind.Equipment:
				UAEventSender.SendViewCallEvent("EquipmentSortPopup");
				
				foreach (var enumType in Enum.GetValues(typeof(UODef.EquipmentSortMenuList)))
				{
					sortMenuId.Add((int)enumType);
				}
				foreach (var name in UODef.EquipmentSortMenuListStr)
				{
					sortMenuStr.Add(name);
				}
				var active = new List<int>();
				var actList = new int[]{};
				switch(subType) {
					case 1:
					// Each entry maps by position to an equipment sort button: 1 keeps it usable
					// and 0 disables it. For sub type 2, positions 0, 1, 10, 11 and 12 stay
					// enabled.
					actList = new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0,0,0};
					break;
					case 2:
					actList = new int[]{1, 1, 0, 0,0,0,0,0,0,0, 1,1,1};
					break;
					case 3:
					actList = new int[]{1, 1, 0, 0,0,0,0,0,0,0, 0,1,1};
					break;
					case 4:
					actList = new int[]{1, 1, 0,0,0,0,0,0,0,0, 0,1,1};
					break;
					default:
					actList = new int[]{1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,1,1};
					break;
				}

				foreach (var act in actList)
				{
					active.Add(act);
				}
				// The array must hold at least one entry per EquipmentSortMenuList value, because
				// MakeSortBtn reads open[index] for each id.
				MakeSortBtn(active);
			break;
		}

		// This runs after the buttons exist, so the button matching SortType (0 unless set
		// earlier) is highlighted.
		ReloadSortBtn();
	}

	private void Update () {
		switch (currentViewPhase) {
		case ViewPhase.None:
			break;
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.UnitSortPopup;
			break;
		case ViewPhase.UnitSortPopup:
			// ロック判定をかける
			BtnLockManager.CheckIsBlink();

			// ソートの種類決めてる
			foreach (SortBtn sBtn in sortBtnList) {
				if (sBtn.ClickAction()) {
					PushUnitSortPopupSort(sBtn.SortType);
				}
			}
			if (unitSortPopupYes.ClickAction()) {
				PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn.Yes);
			} else if (unitSortPopupNo.ClickAction()) {
				PushUnitSortPopupYesNo(UODef.SelectedPopUpBtn.No);
			}
			break;
		case ViewPhase.Finish:
			animator.Play("UnitSortPopupOut");
			break;
		case ViewPhase.FinishWait:
			IsClose = true;
			break;
		}
	}

	/// <summary>
	/// ソートボタンを作る
	/// </summary>
	private void MakeSortBtn () {
		// Marking every entry 1 leaves all unit sort buttons enabled.
		var openList = new List<int>();
		for (int i = 0; i < sortMenuId.Count; i++) {
			openList.Add(1);
		}
		MakeSortBtn(openList);
	}

	/// <summary>
	/// ソートボタンを作る Active化済み
	/// </summary>
	private void MakeSortBtn (List<int> open) {
		var posX = -378.1f;
		var posY = 105f;   // ソートボタン位置設定
		var stepX = 230.6f;
		var stepY = -87.4f;

		var StepCountX = 4;
		// Four or more rows (13 or more ids) move the grid up. With 13 ids, (13 - 1) / 4 = 3, so
		// posY becomes 149 and the fourth row sits at 149 - 3 × 87.4 = -113.2.
		if ((sortMenuId.Count - 1) / StepCountX >= 3) {
			posY = 149f;
		}

		var index = 0;
		foreach (int id in sortMenuId) {
			SortBtn bObj = GameObject.Instantiate(Resources.Load<SortBtn>("Prefabs/UnitOrganizationView/Common/sortBtn"));
			GameObject oPos = gameObject.transform.FindChild("popup").gameObject;
			bObj.transform.SetParent(oPos.transform);
			// SetParent keeps world scale by default, so the local scale is reset to match the
			// popup's units.
			bObj.transform.localScale = Vector3.one;
			bObj.transform.localPosition = new Vector3(posX + (stepX * (index % StepCountX)), posY + (stepY * (index / StepCountX)), 0);
			bObj.GetComponent<SortBtn>().BtnName = sortMenuStr[index];
			bObj.GetComponent<SortBtn>().SortType = id;
			bObj.gameObject.SetActive(true);

			// A zero or negative entry leaves the button shown but sets IsEnable to false and
			// IsUsed to true.
			if (open[index] <= 0) {
				bObj.GetComponent<SortBtn>().IsEnable = false;
				bObj.GetComponent<SortBtn>().IsUsed = true;
			}

			sortBtnList.Add(bObj);

			index++;
		}
	}
	
	/// <summary>
	/// ユニットソートポップアップでYesNo部分が押された時の処理
	/// </summary>
	/// <param name="sel">押されたボタン（YesかNo）</param>
	public void PushUnitSortPopupYesNo (UODef.SelectedPopUpBtn sel) {
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}

	/// <summary>
	/// ユニットソートポップアップでソートが変更された時の処理
	/// </summary>
	/// <param name="type">選択されたソートの種類</param>
	public void PushUnitSortPopupSort (int type) {
		SortType = type;
		ReloadSortBtn();
	}

	/// <summary>
	/// ソートの押されたボタンの再定義
	/// </summary>
	void ReloadSortBtn () {
		foreach (SortBtn sBtn in sortBtnList) {
			sBtn.IsDone = false;
			if (sBtn.SortType == SortType) {
				sBtn.IsUsedSortBtn = true;
			} else {
				sBtn.IsUsedSortBtn = false;
			}
		}
	}

	/// <summary>
	/// ユニットソートポップアップのアニメ終了
	/// </summary>
	public void UnitSortPopupAnimationEnd () {
		// Once this is called, the next Update sets IsClose to true.
		currentViewPhase = ViewPhase.FinishWait;
	}
}
