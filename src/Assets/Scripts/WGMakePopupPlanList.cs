/*
 * Shows the popup list of makeable characters fifteen per page in slots chara1 to chara15, with
 * nine pager buttons and previous/next buttons. PreparePlanData stores the list and draws page 0,
 * SwitchDispPage clamps a requested page and redraws, and CreateListView fills the slots and then
 * calls RenewPager to lay out the pager. Sprites come from WGMakeListResManager.Instance, so its
 * preload must be done before a page is drawn. nowPage holds the page shown and planNum the array
 * length.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;

/// <summary>
/// 武器ちゃん製造画面　ポップアップ表示用の進化先リストを管理・表示するクラス
/// </summary>
public class WGMakePopupPlanList : MonoBehaviour
{
	
	public const int IV_WG_MAKE_POPUP_BTN_PAGE_PREV = 0;
	public const int IV_WG_MAKE_POPUP_BTN_PAGE_NEXT = 1;
	
	private int planNum;	// 表示する情報の数
	
	private int nowPage;	// 表示するページ（ページは0からスタート）
	
	private WGMakeCharaList charaList = new WGMakeCharaList();
	
	/// <summary>
	/// リストの情報を更新する処理
	/// </summary>
	/// <param name="wgMakeCharaListData">Wg make chara list data.</param>
	public void PreparePlanData(WGMakeCharaList wgMakeCharaListData){
		planNum = 0;
		//リストの更新
		charaList = wgMakeCharaListData;
		// With a null chara array planNum stays 0, so CreateListView hides every slot without
		// touching the array.
		if(wgMakeCharaListData.chara!=null){
			planNum = charaList.chara.Length;
		}
		//ページを最初のページに戻す
		nowPage = 0;
		CreateListView (nowPage);
	}
	
	/// <summary>
	/// リストを作成
	/// </summary>
	public void CreateListView(int page)
	{
		// Slot num runs 1 to 15 while i covers this page's indices; page 2 maps entries 30 to 44
		// onto chara1 to chara15. Indices past planNum and null entries hide their slot. page is
		// not clamped here.
		int num = 1;
		// 1ページで15個分の情報がある
		for (int i = (page*15); i < ((page*15)+15); i++) {
			//データがあれば
			if(i < planNum && charaList.chara[i] != null){
				transform.Find("popupPanel/listDispArea/chara"+num.ToString()).gameObject.SetActive(true);

				// SD（その名のとおりなんだよ～）
				transform.Find("popupPanel/listDispArea/chara"+num.ToString()+"/SDimg").GetComponent<Image>().sprite = WGMakeListResManager.Instance.GetSDCharaSprite (charaList.chara [i].img);
				
				// キャラ名
				transform.Find("popupPanel/listDispArea/chara"+num.ToString()+"/name").GetComponent<Text>().text = charaList.chara[i].name;
				
				// 製造確率
				transform.Find("popupPanel/listDispArea/chara"+num.ToString()+"/probabilityNum").GetComponent<Text>().text = "製造確率："+charaList.chara[i].rate.ToString()+ "％";
				
			}else{
				//データがなければ非表示
				transform.Find("popupPanel/listDispArea/chara"+num.ToString()).gameObject.SetActive(false);
			}
			
			num++;
		}
		RenewPager(page);
	}
	
	/// <summary>
	/// 表示ページ切り替え（0から始まる）
	/// </summary>
	public void SwitchDispPage(int selPage){
		//0より小さければ0にする
		nowPage = selPage;
		if (nowPage < 0) {
			nowPage = 0;
		}
		
		// Index of the last page: planNum 31 gives 31/15 = 2; planNum 30 gives 2, lowered to 1
		// because page 2 would be empty; planNum 0 stays 0.
		int lastPage = planNum/15;
		//ページが15で割り切れるとき、あまりが0になるから…
		if (planNum%15 == 0) {
			if (lastPage>0) {
				lastPage--;
			}
		}
		
		//最終ページより大きければ最終ページにする
		if (nowPage > lastPage) {
			nowPage = lastPage;
		}
		
		CreateListView (nowPage);
	}
	
	/// <summary>
	/// 最大9つの表示されているページャーのボタンの名前やボタンの番号を変更する
	/// </summary>
	public void RenewPager(int selPage){
		//0から15件ずつなのに見やすいように1をたすのはいい習慣じゃないな
		int plusNum = 1;
		//最終ページの数をとっておく
		int pagerLastNum = planNum/15;
		//ページが15で割り切れるとき、あまりが0になるから…
		if (planNum%15 == 0) {
			if (pagerLastNum>0) {
				pagerLastNum--;
			}
		}
		
		//ページの数が8以下もしくは現在表示されているページが4ページ目以前で、全体表示ページ数-4ページ目程度が表示ページより大きければ	最初のページ（0ページ）から、全部で9ページ分（0～8ページ）のページャーボタンの表示を変更
		if((selPage<=4 && selPage<(pagerLastNum-3)) || pagerLastNum<8){
			for (int i = 0; i < 9; i++) {
				if(i>pagerLastNum){
					//総ページを超えてしまった表示は消す
					transform.FindChild("popupPanel/pagerArea/pager"+plusNum.ToString()).gameObject.SetActive(false);
				}else{
					//表示させるページャー
					transform.FindChild("popupPanel/pagerArea/pager"+plusNum.ToString()).gameObject.SetActive(true);
					transform.FindChild("popupPanel/pagerArea/pager"+plusNum.ToString()).GetComponent<WGMakePopupPagerBtn>().SetInfo(i);
				}
				plusNum++;
			}
		}
		//ページが表示ページャーよりも後ろなら全体の最後のページから9ページ分を表示
		else if(selPage>=(pagerLastNum-3)){
			for (int i = pagerLastNum-8; i < (pagerLastNum-8+9); i++) {
				transform.FindChild ("popupPanel/pagerArea/pager" + plusNum.ToString ()).GetComponent<WGMakePopupPagerBtn> ().SetInfo (i);
				plusNum++;
			}
		}
		//折衷案は最初のページから4ページ目のボタン（3ページ目のボタン）が表示する現在のページから前後4ページずつ表示
		else{
			for (int i = selPage-4; i < (selPage-4+9); i++) {
				transform.FindChild ("popupPanel/pagerArea/pager" + plusNum.ToString ()).GetComponent<WGMakePopupPagerBtn> ().SetInfo (i);
				plusNum++;
			}
		}
		
		//色を変更
		int tmpPageNum = 0;
		plusNum = 1;
		// The button whose PageNum equals selPage is disabled and drawn in the disabled color,
		// marking the current page; every other button is enabled.
		for (int i = 0; i < 9; i++) {
			tmpPageNum = transform.FindChild ("popupPanel/pagerArea/pager" + plusNum.ToString ()).GetComponent<WGMakePopupPagerBtn> ().PageNum;
			transform.FindChild("popupPanel/pagerArea/pager"+plusNum.ToString()).GetComponent<WGMakePopupPagerBtn>().enabled = selPage==tmpPageNum?false:true;
			transform.FindChild("popupPanel/pagerArea/pager"+plusNum.ToString()).GetComponent<WGMakePopupPagerBtn>().SetEnableColor(selPage==tmpPageNum?false:true);
			
			plusNum++;
		}
		
		//前ページボタンも変更
		if(selPage<=0)
		{
			// Prev is disabled on page 0 and Next on the last page, matching the range
			// SwitchDispPage clamps to.
			transform.FindChild("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().IsEnable = false;
			transform.FindChild("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().enabled = false;
		}
		else{
			transform.FindChild("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().IsEnable = true;
			transform.FindChild("popupPanel/wgMakePopupPrevPageBtn").GetComponent<WGMakePopupPrevPageBtn>().enabled = true;
		}
		
		//次ページボタンも変更
		if(selPage>=pagerLastNum)
		{
			transform.FindChild("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().IsEnable = false;
			transform.FindChild("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().enabled = false;
		}
		else{
			transform.FindChild("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().IsEnable = true;
			transform.FindChild("popupPanel/wgMakePopupNextPageBtn").GetComponent<WGMakePopupNextPageBtn>().enabled = true;
		}
		
	}
	
	/// <summary>
	/// 前ページ送りボタン、次ページ送りボタンの処理
	/// </summary>
	public void ActionPageBtn(int selBtn){
		// Both directions go through SwitchDispPage, so Prev on page 0 or Next on the last page
		// just redraws the same page.
		if (selBtn == IV_WG_MAKE_POPUP_BTN_PAGE_PREV) {
			SwitchDispPage(nowPage-1);
		}
		
		if (selBtn == IV_WG_MAKE_POPUP_BTN_PAGE_NEXT) {
			SwitchDispPage(nowPage+1);
		}
	}
}
