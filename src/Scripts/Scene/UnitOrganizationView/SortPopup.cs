/*
 * Runs a sort-selection popup as a per-frame phase machine. Start enters PopupIn, builds the sort
 * buttons and highlights the current sort, and Update then polls for clicks. A click on a sort
 * button changes SortType and refreshes which button shows as used. Yes or No records the choice
 * and moves to Finish, which plays the close animation. The animation's end callback sets
 * FinishWait, after which IsClose turns true so the owner can read Select and SortType.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.GUI;

public class SortPopup : MonoBehaviour {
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

	// 現在のフェーズ
	private ViewPhase currentViewPhase;

	// 選択された要素
	// 「はい」か「いいえ」
	private UODef.SelectedPopUpBtn select;

	// ポップアップを閉じるか
	private bool isClose;

	// ポップアップのアニメーション
	private Animator animator;

	// ソート・メニューで使われる文字の種類を格納する配列
	private List<string> sortMenuStr;

	private int sortType;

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

		// The buttons must exist before ReloadSortBtn runs, because it only marks buttons that are
		// already in sortBtnList.
		MakeSortBtn();
		ReloadSortBtn();

		IsClose = false;
	}

	/// <summary>
	/// 破棄時に実行されます
	/// </summary>
	void OnDestroy () {
		Resources.UnloadUnusedAssets();
	}

	private void Update () {
		switch (currentViewPhase) {
		case ViewPhase.None:
			break;
		case ViewPhase.PopupIn:
			// PopupIn lasts a single frame before the buttons start being polled.
			currentViewPhase = ViewPhase.UnitSortPopup;
			break;
		case ViewPhase.UnitSortPopup:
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
			// The phase stays Finish until UnitSortPopupAnimationEnd is called, so Play is issued
			// on each frame until then.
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
		var posX = -3.781f;
		var posY = 1.05f;   // ソートボタン位置設定
		var stepX = 2.306f;
		var stepY = -0.874f;

		var StepCountX = 4;
		var index = 0;
		foreach (int id in sortMenuId) {
			SortBtn bObj = GameObject.Instantiate(Resources.Load<SortBtn>("Prefabs/UnitOrganizationView/Common/sortBtn"));
			GameObject oPos = gameObject.transform.FindChild("popup").gameObject;
			bObj.transform.SetParent(oPos.transform);
			// Buttons fill a grid four wide, left to right and then downward. For index 5, the
			// column is 5 % 4 = 1 and the row is 5 / 4 = 1, which gives x = -3.781 + 2.306 =
			// -1.475 and y = 1.05 - 0.874 = 0.176.
			bObj.transform.localPosition = new Vector3(posX + (stepX * (index % StepCountX)), posY + (stepY * (index / StepCountX)), 0);
			// Labels are taken by position, so UODef.SortMenuListStr needs at least as many
			// entries as sortMenuId.
			bObj.GetComponent<SortBtn>().BtnName = UODef.SortMenuListStr[index];
			bObj.GetComponent<SortBtn>().SortType = id;
			bObj.gameObject.SetActive(true);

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
			// Buttons whose id equals SortType are flagged as used and all others are cleared;
			// IsDone is reset on each button.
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
		currentViewPhase = ViewPhase.FinishWait;
	}
}
