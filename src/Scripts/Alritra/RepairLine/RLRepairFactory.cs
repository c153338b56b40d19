/*
 * Drives the four repair lines under this object, using the screen data that RepairLineView
 * provides through ReadWriteJSON. Start prepares child RepairLine1 to RepairLine4 from the
 * received line entries and hooks each line's fast-repair buttons to record that line in
 * targetLineIDX. AnimSetLine fills the chosen line's data from the clicked unit and the repair
 * response, then starts the line's animation. The update methods write any changed resources,
 * items, unit count and revive data back into the data returned by ReadWriteJSON.
 */
using System.Collections.Generic;
using Quarotor.Foundation;
using UnityEngine;

/// <summary>
/// 修理工場の見た目（各修理工場の機械アニメーション含む）を管理するクラス
/// 子供に修理ライン(RepairLine1~4)を持ち、通信結果をラインの情報と所持資源に反映させる
/// </summary>
public class RLRepairFactory : MonoBehaviour {

	/// <summary>
	/// Size of the cached child line array, so line indices must stay below it.
	/// </summary>
	private const int LineNum = 4;				// 修理ラインの数

	// ラインの状態
	private const int LineStateNotPurchased	= 0;	// 未解放
	private const int LineStateFree			= 1;	// 空き
	private const int LineStateRepairing	= 2;	// 修理中
	private const int LineStateReviving		= 3;	// 復活中

	// AnimSetLineで始める演出
	private const int AnimRepairStart		= 1;	// 修理開始
	private const int AnimFastRepair		= 4;	// 修理中のラインに高速修復材を使う
	private const int AnimFastRepairStart	= 6;	// 高速修復材を使って修理開始

	/// <summary>
	/// 各ラインの情報 (ライン番号-1)
	/// </summary>
	[HideInInspector] public List<Lines> lineInfoList;

	/// <summary>
	/// 操作対象のライン番号 (1~4)
	/// </summary>
	[HideInInspector] public int targetLineIDX = 0;

	private RepairLineView refLineView;
	private RLRepairLine[] refRepairLines;

	private RepairLineView LineView {
		get {
			// Found lazily on the main camera's object, so RepairLineView has to be there.
			if ( refLineView == null ) {
				refLineView = Camera.main.gameObject.GetComponent<RepairLineView>();
			}
			return refLineView;
		}
	}

	/// <summary>
	/// 指定したラインの参照 (ライン番号-1)
	/// </summary>
	private RLRepairLine RepairLine(int index) {
		// On first use the children are found by name, so they must be named RepairLine1 to
		// RepairLine4. Index 0 maps to RepairLine1.
		if ( refRepairLines == null ) {
			refRepairLines = new RLRepairLine[LineNum];
			for ( int i = 0; i < LineNum; i++ ) {
				refRepairLines[i] = transform.FindChild("RepairLine" + (i + 1)).GetComponent<RLRepairLine>();
			}
		}
		return refRepairLines[index];
	}

	/// <summary>
	/// 取得したライン情報でラインを作る
	/// </summary>
	void Start () {
		// The received list can hold at most LineNum entries, because each index also selects a
		// child line.
		lineInfoList = LineView.ReadWriteJSON().repair_info.lines;
		for ( int i = 0; i < lineInfoList.Count; i++ ) {
			RepairLine(i).PrepareLine(lineInfoList[i]);
			SetFastBtnTarget(i);
		}
	}

	/// <summary>
	/// ラインの高速修理ボタンが押されたら、そのラインを操作対象にする
	/// </summary>
	/// <param name="index">ライン番号-1</param>
	private void SetFastBtnTarget(int index) {
		foreach ( RepairFastBtn fastBtn in RepairLine(index).GetComponentsInChildren<RepairFastBtn>(true) ) {
			// The lambda captures this call's index, so each button stores its own one-based line
			// number. For example, index 2 sets targetLineIDX to 3.
			fastBtn.onClick += sender => targetLineIDX = index + 1;
		}
	}

	/// <summary>
	/// ラインの演出を開始する
	/// </summary>
	/// <param name="animType">1:修理開始 4:修理中のラインを高速修復 6:高速修復材を使って修理開始</param>
	/// <param name="repairDo">修理通信の結果</param>
	/// <param name="lineIDX">修理を始めたライン番号 (1~4)</param>
	public void AnimSetLine(int animType, ResRepairDo repairDo, int lineIDX) {
		// Types 1 and 6 share the line setup, and type 4 speeds up the line from the last
		// fast-button press. Any other value does nothing.
		switch ( animType ) {
			case AnimRepairStart:
			case AnimFastRepairStart:
				// 入渠したユニットをラインに乗せる
				Lines line = lineInfoList[lineIDX - 1];
				RepairMem mem = new RepairMem();
				// The current tab picks the source: repairTab reads the injured unit at
				// clickUnitNum and marks the line as repairing. Any other tab reads the lost unit
				// and marks the line as reviving.
				if ( LineView.currentTabNo == RLDefine.RLTabNo.repairTab ) {
					Injured injured = LineView.UnitSet.injuredUnitList[LineView.UnitSet.clickUnitNum];
					mem.uid = injured.uid;
					mem.cid = injured.cid;
					mem.nickname = injured.nickname;
					mem.hp = injured.hp;
					mem.hp_max = injured.hp_max;
					line.state = LineStateRepairing;
				}else{
					Lost lost = LineView.UnitSet.lostUnitList[LineView.UnitSet.clickUnitNum];
					mem.uid = lost.uid;
					mem.cid = lost.cid;
					mem.nickname = lost.nickname;
					mem.hp = lost.hp;
					mem.hp_max = lost.hp_max;
					line.state = LineStateReviving;
				}
				line.repair_mem = mem;
				line.time = repairDo.time;
				// HP restored per second, with zero for a zero time. For example, hp 40 of 100
				// over 120 seconds gives (100-40)/120 = 0.5.
				line.rate = ( line.time > 0 ) ? (float)(mem.hp_max - mem.hp) / line.time : 0.0f;

				if ( animType == AnimRepairStart ) {
					RepairLine(lineIDX - 1).SetStart(lineIDX - 1);
				}else{
					RepairLine(lineIDX - 1).isFastRepair = true;
					RepairLine(lineIDX - 1).isOnce = false;
					RepairLine(lineIDX - 1).SetFastStart(lineIDX - 1);
				}
				break;

			case AnimFastRepair:
				// Ignores lineIDX and uses targetLineIDX, which a fast button must already have
				// set.
				RepairLine(targetLineIDX - 1).isFastRepair = true;
				RepairLine(targetLineIDX - 1).isOnce = false;
				RepairLine(targetLineIDX - 1).SetFast();
				break;
		}
	}

	/// <summary>
	/// 所持資源を更新し、資源表示に反映する
	/// </summary>
	public void UserHoldMaterialsUpdate(HoldMaterials mat) {
		// Null leaves the stored and displayed resources unchanged. Otherwise the fuel, ammo and
		// steel strings are refreshed from mat.
		if ( mat == null ) {
			return;
		}
		LineView.ReadWriteJSON().repair_info.mat = mat;

		MainFunction mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
		mainFunction.PlayerFuel = mat.fuel.ToString();
		mainFunction.PlayerAmmo = mat.amm.ToString();
		mainFunction.PlayerSteel = mat.steel.ToString();
	}

	/// <summary>
	/// 所持アイテムを更新する (アイテムが変わった時だけ返ってくる)
	/// </summary>
	public void UserHoldItemsUpdate(Items items) {
		if ( items == null ) {
			return;
		}
		LineView.ReadWriteJSON().repair_info.items = items;
	}

	/// <summary>
	/// ユニット所持数を更新する (所持数が変わった時だけ返ってくる)
	/// </summary>
	public void UserHoldUnitUpdate(int unitNum) {
		// A count of zero or less is treated as no update.
		if ( unitNum <= 0 ) {
			return;
		}
		LineView.ReadWriteJSON().c_num = unitNum;
	}

	/// <summary>
	/// 復活情報を更新する
	/// </summary>
	public void ReviveDataUpdate(ReviveData rev) {
		if ( rev == null ) {
			return;
		}
		LineView.ReadWriteJSON().rev = rev;
	}

	/// <summary>
	/// 購入した追加ライン(未解放の先頭のライン)を解放する
	/// </summary>
	public void ChangeLine() {
		// Opens only the first line still in the not-purchased state and hooks its fast buttons.
		// When no line is in that state, nothing happens.
		for ( int i = 0; i < lineInfoList.Count; i++ ) {
			if ( lineInfoList[i].state == LineStateNotPurchased ) {
				RepairLine(i).SetAddLine();
				SetFastBtnTarget(i);
				return;
			}
		}
	}

	/// <summary>
	/// 修理・復活が終わったユニットがラインを離れた
	/// </summary>
	/// <param name="index">ライン番号-1</param>
	public void LineUnitLeftUpdate(int index) {
		lineInfoList[index].state = LineStateFree;

		// チュートリアルの修理が終わった
		if ( LineView.tutorialFlag && LineView.rlTutorialStep == RLDefine.RLTutorialStep.repairWait ) {
			LineView.rlTutorialStep = RLDefine.RLTutorialStep.repairEnd;
			LineView.tutorialPanel.Show(4);
		}
	}
}
