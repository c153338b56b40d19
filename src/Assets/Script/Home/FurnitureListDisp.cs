/*
 * A furniture catalogue panel. SetList filters RearrangeInfo.furniture by the current kind tab,
 * sizes the pager and fills the fixed row objects for the current page; ShowSelected then fills
 * the detail area and enables buy or place according to the selected row's status. The selection
 * is an index into the filtered list, and the tab, row and page handlers set or reset it before
 * refreshing. ActionSelBtn passes a button code on by writing rrstat on the RearrangeRoomView
 * found on the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 模様替えの家具一覧.
/// 種類のタブで家具を絞り込んでページごとに行へ並べ、選んだ家具の名前・説明・サムネイルを出す.
/// 購入・設置ボタンは選んだ家具に合わせて押せるようにし、押されたら画面(RearrangeRoomView)に通知する.
/// </summary>
public class FurnitureListDisp : MonoBehaviour
{
	public const int RR_LIST_BTN_BUY = 1;		// 購入
	public const int RR_LIST_BTN_CHANGE = 2;	// 設置

	// 行の状態(RRDataRow.status)
	private const int StatNormal = 0;			// 購入できる
	private const int StatOwn = 3;				// 購入済み(設置できる)

	// 種類のタブ(家具の種類の順: 壁・床・机・窓・飾り・棚)
	[SerializeField]
	private List<RRFurnitureKindBtn> kindBtnList = null;
	[SerializeField]
	private List<RRDataRow> rowList = null;
	[SerializeField]
	private UGUIPager pager = null;
	[SerializeField]
	private FurnitureBuyBtn btnBuy = null;
	[SerializeField]
	private FurnitureChangeBtn btnChange = null;
	[SerializeField]
	private Image imgThumb = null;
	[SerializeField]
	private Text txtName = null;
	[SerializeField]
	private Text txtInfo = null;

	private RearrangeRoomView main;
	/// <summary>
	/// Found on the main camera's object on first use and then cached.
	/// </summary>
	private RearrangeRoomView Main {
		get {
			if (main == null) {
				main = Camera.main.gameObject.GetComponent<RearrangeRoomView>();
			}
			return main;
		}
	}

	private int kindIndex = 0;
	private List<RRFurniture> kindList = new List<RRFurniture>();
	/// <summary>
	/// -1 means nothing is selected; any other value is an index into kindList across all pages,
	/// not a row number.
	/// </summary>
	private int selectIndex = -1;

	/// <summary>選んでいる家具</summary>
	public RRFurniture SelectedFurniture {
		// Valid only while selectIndex is below kindList.Count.
		get { return selectIndex < 0 ? null : kindList[selectIndex]; }
	}

	void Start() {
		for (int i = 0; i < kindBtnList.Count; i++) {
			// Copying the loop variable gives each lambda its own index.
			int kind = i;
			kindBtnList[i].onClick = sender => OnClickKind(kind);
		}
		for (int i = 0; i < rowList.Count; i++) {
			int row = i;
			rowList[i].GetComponent<UGUIMenuButton>().onClick = sender => OnClickRow(row);
		}
		pager.onChangePage = OnChangePage;
		ShowSelected();
	}

	/// <summary>
	/// 家具一覧を表示中の種類で並べ直す(選んでいる家具はそのまま)
	/// </summary>
	public void SetList() {
		// Kinds in the data start at 1, so tab 0 matches kind 1.
		kindList = Main.RearrangeInfo.furniture.FindAll(fur => fur.kind == kindIndex + 1);
		for (int i = 0; i < kindBtnList.Count; i++) {
			kindBtnList[i].SetFocus(i == kindIndex);
		}
		// Ceiling division with at least one page: for example, 11 items in 5 rows gives (11 + 4)
		// / 5 = 3 pages, and 0 items gives 1.
		pager.MaxPage = Mathf.Max(1, (kindList.Count + rowList.Count - 1) / rowList.Count);
		// A shorter list can leave the current page past the end, so it is pulled back; setting
		// the property fires no onChangePage.
		if (pager.CurrentPage > pager.MaxPage) {
			pager.CurrentPage = pager.MaxPage;
		}
		ShowPage(pager.CurrentPage);
		ShowSelected();
	}

	private void ShowPage(int page) {
		for (int i = 0; i < rowList.Count; i++) {
			// For example, page 2 with 5 rows shows items 5 to 9; rows past the end of the list
			// are cleared.
			int idx = (page - 1) * rowList.Count + i;
			if (idx < kindList.Count) {
				rowList[i].SetValue(kindList[idx]);
			} else {
				rowList[i].Clear();
			}
		}
	}

	// 選んでいる家具の説明と、購入・設置ボタンの状態
	private void ShowSelected() {
		// The row on the current page that holds the selection: selectIndex 7 on page 2 with 5
		// rows gives row 2. A selection on another page is cleared.
		int row = selectIndex - (pager.CurrentPage - 1) * rowList.Count;
		RRFurniture fur = SelectedFurniture;
		if (fur == null || row < 0 || row >= rowList.Count) {
			selectIndex = -1;
			txtName.text = "";
			txtInfo.text = "";
			imgThumb.enabled = false;
			btnBuy.IsEnable = false;
			btnChange.IsEnable = false;
			return;
		}
		txtName.text = fur.name;
		txtInfo.text = fur.info;
		imgThumb.sprite = Main.ResourceManager.GetThumbSprite(fur.img);
		imgThumb.enabled = true;
		// The status is read from the row object that SetValue filled. Status 0 enables buy,
		// status 3 enables place, and any other value enables neither.
		btnBuy.IsEnable = rowList[row].status == StatNormal;
		btnChange.IsEnable = rowList[row].status == StatOwn;
	}

	private void OnClickKind(int kind) {
		// Prepare re-arms the tab button so it can be clicked again.
		kindBtnList[kind].Prepare();
		kindIndex = kind;
		// Changing the kind drops the selection and returns to page 1 before the list is rebuilt.
		selectIndex = -1;
		pager.CurrentPage = 1;
		SetList();
	}

	private void OnClickRow(int row) {
		rowList[row].GetComponent<UGUIMenuButton>().Prepare();
		// For example, row 1 on page 2 with 5 rows gives index 6.
		selectIndex = (pager.CurrentPage - 1) * rowList.Count + row;
		ShowSelected();
	}

	private void OnChangePage(UGUIPager sender, int pageNew, int pageOld) {
		// Paging clears the selection, because the selection must be on the shown page.
		selectIndex = -1;
		ShowPage(pageNew);
		ShowSelected();
	}

	/// <summary>
	/// 購入・設置ボタンが押された
	/// </summary>
	public void ActionSelBtn(int selBtn) {
		// Passes the code, such as RR_LIST_BTN_BUY or RR_LIST_BTN_CHANGE, to the room view through
		// its rrstat field.
		Main.rrstat = selBtn;
	}
}
