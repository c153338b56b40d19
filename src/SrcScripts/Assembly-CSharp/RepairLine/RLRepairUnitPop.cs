/*
 * Fills the repair or revive confirmation popup for the unit picked in the unit list, and keeps
 * its rapid-repair display in step with the fast-repair checkbox. Start runs once. It reads the
 * repair data from the RepairLineView on the MainCamera and picks the injured or lost record by
 * the current tab and the clicked index. It then writes the name, times, needed resources and item
 * counts, and enables or disables the Yes button. After that, Update reacts only when the checkbox
 * flips: it rewrites the fast-repair time and item count and passes the checkbox value back to the
 * view. Every child lookup is cached lazily by the properties below, so the path strings must
 * match the popup hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.CSV;

public class RLRepairUnitPop : MonoBehaviour {

    private Text refNameText;                                   // 艦名のテキスト参照を保存する
    private Text refRepairUnitTimeText;                         // 入渠時間テキストを保存する
    private Image refRepairUnitFaceImage;                       // 艦の顔画像を保存する
    private Text refHoldItemNumText;                            // 所持している修復材の数のテキストを保存する
    private Text refRepairItemTimeText;                         // 修復材使用時の時間テキストを保存する
    private Text refFastRepairItemTimeText;                     // 修復材高速使用時の時間テキストを保存する
    private Text refResourceAmmNum;                             // 弾薬の数のテキストを保存する
    private Text refResourceFuelNum;                            // 燃料の数のテキストを保存する
    private Text refResourceSteelNum;                           // 鋼材の数のテキストを保存する
    private RLCheckBoxBtn refCheckBtn;                          // 高速修復チェックボックス参照を保存する
    private Text refCautionText;                                // 注意喚起のテキストを保存する
    private RLPopupYesBtn refYesBtn;                            // はいボタンの参照を保存する
    private RLPopupNoBtn refNoBtn;                              // いいえボタンの参照を保存する
    private Image refItemImg;                                   // 修復材画像を保存する
    private Text refMainMsg;                                    // メインメッセージを保存する
    private Text refTimeLabel;                                  // 時間ラベルを保存する
    private RepairLineView refLineView;                         // 艦コマンドを保存する
    private Text refReviveNum;                                  // 復活材の数のテキストを保存する
    private Image refReviveIcon;                                // 復活材画像を保存する

    /// <summary>
    /// Last checkbox value seen by Update. Start seeds it from the checkbox, so no frame reacts
    /// until the player actually toggles the box.
    /// </summary>
    private bool isChack;                                       // 前回の値を保持する
    /// <summary>
    /// Held rapid-repair items as shown left of the arrow, clamped by Start to the range 0 to 9999.
    /// </summary>
    private int itemNum;                                        // 修復材の残数を保存する
    /// <summary>
    /// Count after use: the held count minus 1 for repair, or minus rev.need for revival. It is
    /// clamped at 0 and capped at 9999 together with itemNum.
    /// </summary>
    private int usedItemNum;                                    // 修復材を使用した際の残数を保存する

	public Text NameText {
		get {
            // Each accessor finds its child by path on first read and reuses the cached component
            // afterwards.
            if (refNameText == null) {
                refNameText = transform.FindChild("popupInside/UnitInfo/UnitName").GetComponent<Text>();
            }
            return refNameText;
		}
	}
    public Text RepairTimeUnitText {
        get {
            if (refRepairUnitTimeText == null) {
                refRepairUnitTimeText = transform.FindChild("popupInside/UnitInfo/RepairTime").GetComponent<Text>();
            }
            return refRepairUnitTimeText;
        }
    }
    public Image RepairUnitFaceImage {
        get {
            if (refRepairUnitFaceImage == null) {
                refRepairUnitFaceImage = transform.FindChild("popupInside/UnitInfo/UnitFace").GetComponent<Image>();
            }
            return refRepairUnitFaceImage;
        }
    }
    public Text ItemNumText {
        get {
            if (refHoldItemNumText == null) {
                refHoldItemNumText = transform.FindChild("popupInside/UseItemInfo/HoldItemNum").GetComponent<Text>();
            }
            return refHoldItemNumText;
        }
    }
    public Text RepairTimeItemText {
        get {
            if (refRepairItemTimeText == null) {
                refRepairItemTimeText = transform.FindChild("popupInside/UseItemInfo/RepairTime").GetComponent<Text>();
            }
            return refRepairItemTimeText;
        }
    }
    public Text FastRepairTimeItemText {
        get {
            if (refFastRepairItemTimeText == null) {
                refFastRepairItemTimeText = transform.FindChild("popupInside/UseItemInfo/FastRepairTime").GetComponent<Text>();
            }
            return refFastRepairItemTimeText;
        }
    }
    public Text ResourceAmmNumText {
        get {
            if (refResourceAmmNum == null) {
                refResourceAmmNum = transform.FindChild("popupInside/ResorceInfo/UseAmmunitionIconNum").GetComponent<Text>();
            }
            return refResourceAmmNum;
        }
    }
    public Text ResourceFuelNumText {
        get {
            if (refResourceFuelNum == null) {
                refResourceFuelNum = transform.FindChild("popupInside/ResorceInfo/UseFuelNum").GetComponent<Text>();
            }
            return refResourceFuelNum;
        }
    }
    public Text ResourceSteelNumText {
        get {
            if (refResourceSteelNum == null) {
                refResourceSteelNum = transform.FindChild("popupInside/ResorceInfo/UseSteelNum").GetComponent<Text>();
            }
            return refResourceSteelNum;
        }
    }
    public RLCheckBoxBtn CheckBtn {
        get {
            if (refCheckBtn == null) {
                refCheckBtn = transform.FindChild("popupInside/UseItemInfo/CheckBox").gameObject.GetComponent<RLCheckBoxBtn>();
            }
            return refCheckBtn;
        }
    }
    public Text CautionText {
        get {
            if (refCautionText == null) {
                refCautionText = transform.FindChild("popupInside/UseItemInfo/CautionMsg").gameObject.GetComponent<Text>();
            }
            return refCautionText;
        }
    }
    public RLPopupYesBtn YesBtn {
        get {
            if (refYesBtn == null) {
                refYesBtn = transform.FindChild("popupYesBtn").gameObject.GetComponent<RLPopupYesBtn>();
            }
            return refYesBtn;
        }
    }
    public RLPopupNoBtn NoBtn {
        get {
            if (refNoBtn == null) {
                refNoBtn = transform.FindChild("popupNoBtn").gameObject.GetComponent<RLPopupNoBtn>();
            }
            return refNoBtn;
        }
    }
    public Image ItemImg {
        get {
            if (refItemImg == null) {
                refItemImg = transform.FindChild("popupInside/UseItemInfo/ItemIcon").GetComponent<Image>();
            }
            return refItemImg;
        }
    }
    public Text MainMsg {
        get {
            if (refMainMsg == null) {
                refMainMsg = transform.FindChild("popupMsg").GetComponent<Text>();
            }
            return refMainMsg;
        }
    }
    public Text TimeLabel {
        get {
            if (refTimeLabel == null) {
                refTimeLabel = transform.FindChild("popupInside/UnitInfo/UnitInfoTime").GetComponent<Text>();
            }
            return refTimeLabel;
        }
    }
    private RepairLineView LineView {
        get {
            if (refLineView == null) {
                // Found by scene object name rather than under the popup. The fast-repair flag and
                // tutorial step written by this popup live on this shared view.
                refLineView = GameObject.Find("MainCamera").gameObject.GetComponent<RepairLineView>();
            }
            return refLineView;
        }
    }
    public Text ReviveNum {
        get {
            if (refReviveNum == null) {
                refReviveNum = transform.FindChild("popupInside/UseItemInfo/ReviveItem/Num").GetComponent<Text>();
            }
            return refReviveNum;
        }
    }
    public Image ReviveIcon {
        get {
            if (refReviveIcon == null) {
                refReviveIcon = transform.FindChild("popupInside/UseItemInfo/ReviveItem/Icon").GetComponent<Image>();
            }
            return refReviveIcon;
        }
    }


	/// <summary>
	/// Runs once when the popup appears, so names, times, counts and the Yes state are a snapshot
	/// of the JSON at that moment.
	/// </summary>
	void Start () {
        UAEventSender.SendViewCallEvent (this.GetType ().FullName);
        // The selected record is indexed by clickUnitNum from RLUnitSet. That index must point
        // into injured on the repair tab and into lost on the heal tab.
        RLJSON JSON = LineView.ReadWriteJSON();
        int currentTabNo = LineView.currentTabNo;
        Injured injuredData;
        Lost lostData;
        //保有資源(情報取得用)
        HoldMaterials orignResource = JSON.repair_info.mat;
        //保有資源(表示用)
        HoldMaterials afterResource = new HoldMaterials();
        // Seeding the previous value here makes Update do nothing until the checkbox changes.
        isChack = CheckBtn.isCheck; 
        switch (currentTabNo) {
        case RLDefine.RLTabNo.repairTab:
            injuredData = JSON.repair_info.injured[GameObject.Find("UnitList").GetComponent<RLUnitSet>().clickUnitNum];
            NameText.text = injuredData.nickname;
            RepairTimeUnitText.text = RepairLineView.ConvertTimeSpanToString(injuredData.need_tim);
            // The banner comes from the sprites preloaded by RLResourceManager and is chosen by
            // the HP-derived state. It is null if the cid was never preloaded.
            RepairUnitFaceImage.sprite = RLResourceManager.Instance.GetBannerSprite(injuredData.cid, injuredData.hp, injuredData.hp_max);
            // The normal-use time is the unit's own time. Only the fast-repair line changes when
            // the box is ticked.
            RepairTimeItemText.text = RepairLineView.ConvertTimeSpanToString(injuredData.need_tim);
            afterResource.fuel = injuredData.need_fel;
            afterResource.amm = injuredData.need_amn;
            afterResource.steel = injuredData.need_stl;
            itemNum = JSON.repair_info.items.rapidrepair;
            //修理の場合のみ、メインメッセージを変化する
            MainMsg.text = "修理/治療を開始します";
            TimeLabel.text = "修理時間：";
            // Repair consumes one item: holding 3 shows 3 → 2 once the box is ticked.
            usedItemNum = itemNum - 1;
            break;
        case RLDefine.RLTabNo.healTab:
            lostData = JSON.repair_info.lost[GameObject.Find("UnitList").GetComponent<RLUnitSet>().clickUnitNum];
            NameText.text = lostData.nickname;
            RepairTimeUnitText.text = RepairLineView.ConvertTimeSpanToString(lostData.need_tim);
            RepairUnitFaceImage.sprite = RLResourceManager.Instance.GetBannerSprite(lostData.cid, lostData.hp, lostData.hp_max);
            RepairTimeItemText.text = RepairLineView.ConvertTimeSpanToString(lostData.need_tim);
            afterResource.fuel = lostData.need_fel;
            afterResource.amm = lostData.need_amn;
            afterResource.steel = lostData.need_stl;
            itemNum = JSON.repair_info.items.rapidrepair;
            //大破艦の場合のみ、メインメッセージを変化する
            MainMsg.text = "復活を開始します";
            TimeLabel.text = "復活時間：";
            //復活に使用(消費)する数を算出する
            usedItemNum = itemNum - JSON.rev.need;
            break;
        }
        //修復材使用時の値が0以下になった場合
        if (itemNum < 0) {
            itemNum = 0;
        }
        // A negative post-use count shows as 0 rather than a negative number.
        if (usedItemNum < 0) {
            usedItemNum = 0;
        }
        // The cap sets both counts whenever the post-use value exceeds 9999. For example, holding
        // 10050 on the repair tab gives 10049, so both show 9999.
        if(usedItemNum > 9999) {
            itemNum = 9999;
            usedItemNum = 9999;
        }
        //高速修復使用時の時間に、通常使用時の時間を設定する
        FastRepairTimeItemText.text = RepairTimeItemText.text;
        //所持している修復材の数を生成する
        ItemNumText.text = itemNum.ToString() + " → " + itemNum.ToString();
        // isResourceShortage returns true when every holding covers the need, so true here hides
        // the warning and enables Yes. The call also writes the three needed amounts and colours
        // any short ones.
        if (isResourceShortage(afterResource, orignResource)) {
            CautionText.enabled = false;
            YesBtn.ChangeEnable(true);
        } else {
            CautionText.enabled = true;
            YesBtn.ChangeEnable(false);
        }
        //選択しているタブが 復活の場合のみ
        if (LineView.currentTabNo == RLDefine.RLTabNo.healTab) {
            //アイコンとテキストを表示する
            ReviveIcon.enabled = true;
            ReviveNum.enabled = true;
            //復活材の所持数を入れる
            ReviveNum.text = JSON.repair_info.items.revive.ToString ();
            //もし復活材がなかった場合
            if (JSON.repair_info.items.revive <= 0) {
                //復活開始ボタンを使用不能にする
                YesBtn.ChangeEnable (false);
                //警告を発生する
                CautionText.enabled = true;
                // Only this branch replaces the warning text. In the resource-shortage case
                // CautionText keeps the text it already had.
                CautionText.text = "復活材が足りません！";
            }
        }
        // The tutorial locks Yes, No and the checkbox here. Update unlocks Yes when the checkbox
        // turns on during the tutorial.
        if (LineView.tutorialFlag) {
            YesBtn.ChangeEnable (false);
            NoBtn.ChangeEnable (false);
            CheckBtn.CheckBtn.IsEnable = false;
        }
    }

    // 高速修復チェックボックスの値を監視し、使用修復材の数を更新する
    void Update () {
        // Returns every frame until the checkbox differs from isChack. Flipping isChack keeps the
        // two equal for the next frame.
        if(isChack == CheckBtn.isCheck) {
             return;
        }
        isChack = !isChack;
        if (CheckBtn.isCheck) {
            // The first tick in the tutorial while Yes is still locked does four things: it moves
            // the tutorial to waiting for the start press, moves the arrow, locks the checkbox,
            // and unlocks Yes.
            if (LineView.tutorialFlag && !YesBtn.IsEnable) {
                LineView.rlTutorialStep = RLDefine.RLTutorialStep.popupStartWait;
                LineView.tutorialArrowObj.transform.localPosition = RLDefine.tutorialStartArrowPos;
                CheckBtn.CheckBtn.IsEnable = false;
                YesBtn.IsEnable = true;
                YesBtn.IsUsed = false;
            }
            //高速修復時の所要時間に0分0秒を入れる
            FastRepairTimeItemText.text = RepairLineView.ConvertTimeSpanToString (0);
            //高速修復チェックボックスの値をRLRepairLineViewに送る
            LineView.isUnitFastRepairChack = CheckBtn.isCheck;
            //修復材の表示変更
            ItemNumText.text = itemNum.ToString () + " → " + usedItemNum.ToString ();
        } else {
            //高速修復時の所要時間に通常修理/治療時間を入れる
            FastRepairTimeItemText.text = RepairTimeItemText.text;
            //高速修復チェックボックスの値をRLRepairLineViewに送る
            LineView.isUnitFastRepairChack = CheckBtn.isCheck;
            //修復材の表示変更
            ItemNumText.text = itemNum.ToString () + " → " + itemNum.ToString ();
        }
    }

    /// <summary>
    /// 入渠する際の資源を確認する
    /// </summary>
    /// <param name="needMat">入渠に必要な資源</param>
    /// <param name="mat">保有資源</param>
    /// <returns>入渠可能：true, 資源不足：false</returns>
    private bool isResourceShortage(HoldMaterials needMat, HoldMaterials mat) {

        // Starts true and any shortfall clears it, so all three resources are still shown and
        // checked after the first shortfall.
        bool ret = true;

        // Needed amounts are shown whatever the outcome. The held amounts are only compared
        // against them.
        ResourceFuelNumText.text = needMat.fuel.ToString();
        ResourceAmmNumText.text = needMat.amm.ToString();
        ResourceSteelNumText.text = needMat.steel.ToString();
        // 燃料
        if (mat.fuel < needMat.fuel)
        {
            // Only a shortfall changes the colour. For example, needing 30 fuel with 20 held sets
            // the caution colour and makes the result false.
            ResourceFuelNumText.color = RLDefine.CautionColor;
            
            // エラー
            ret = false;
        }
        // 弾薬
        if (mat.amm < needMat.amm)
        {
            ResourceAmmNumText.color = RLDefine.CautionColor;
            
            // エラー
            ret = false;
        }
        // 鋼材
        if (mat.steel < needMat.steel )
        {
            ResourceSteelNumText.color = RLDefine.CautionColor;
            
            // エラー
            ret = false;
        }

        return ret;
    }

}
