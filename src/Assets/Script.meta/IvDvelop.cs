/*
 * Builds the equipment development tree panel under "Canvas" and keeps it in step with
 * InvestigationView on the main camera. A panel prefab shows which of five levels the tech level
 * reaches. One icon button is placed for each tree entry in a 5-level by 4-kind grid, and then
 * arrows are drawn between the icons of each kind row. ActionSelBtn records the chosen entry. Both
 * popup builders read that entry to show the required materials, disable the start button when
 * something is short, and show the products. Close destroys the panel and the icon buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Common.GUI;

///項目の表示のみする（開発パラメータなど）
    ///進行バーは武器種別に依って違うので
    /// 下記の変数名称は武器種別で違う
    /// fuel		燃料
    /// amm			弾薬
    /// steel		鋼材
    /// item		開発資材
    /// makeitem	保有開発資材

public class ArmsDevelop : IVBaseView {
    //選択したボタン種別なし（ボタンによって種別が違うのでそれらの場合の値）
    public const int IV_AR_DEV_BTN_NONE = 0;
    //選択したボタン種別　武器配置場所押下時(配置場所ボタン)
    public const int IV_AR_DEV_BTN_ARMS_SEL = 1;

    public GameObject arDevelopListPanelPrefab;	//常時配置パネルプレハブ
    public GameObject armsDevSelBtnPrefab;	//武器配置場所表示ボタンプレハブ
    public GameObject armsDevBetweenArrowPrefab;	//武器配置場所間矢印プレハブ

    public GameObject popupDevArmsInfoPrefab;
    public GameObject popupDevArmsDonePrefab;

    //調査本体スクリプト
    private InvestigationView main;
    private InvestigationView Main {
        get {
            if(main == null) {
                // Lazily taken from the main camera's InvestigationView and cached. Tech level,
                // tree data and held materials all come from it.
                main = Camera.main.gameObject.GetComponent<InvestigationView>();
            }
            return main;
        }
    }

    //Canvasのtransformを取得
    private Transform transCanvas;
    private Transform TransCanvas {
        get {
            if(transCanvas == null) {
                transCanvas = GameObject.Find("Canvas").transform;
            }
            return transCanvas;
        }
    }

    private GameObject arDevelopListPanelObj;	//常時配置パネルのGameObject

    //選択したボタンの情報描画で使用
    private int selectedIconIdx;	//選択したアイコンのList内での位置
    private int selectedIconID;		//選択したアイコンのID
    public int SelectedIconID {
        get {
            return this.selectedIconID;
        }
    }

    //武器アイコンボタン格納
    private GameObject[,] armsDevSelBtnObj = new GameObject[5, 4];

    //製造パネルの状態の見た目変更
    public void PreparePanelBack() {
        if(arDevelopListPanelObj != null) {
            //現在技術レベル常時配置パネルに反映
            int resTechLv = Main.techLevel;

            // Levels 1 to 5 at or below the tech level get the active sprite. For example, tech
            // level 3 activates lv1 to lv3 and leaves lv4 and lv5 on the other sprite.
            for(int i = 1; i <= 5; i++) {
                if(resTechLv >= i) {
                    arDevelopListPanelObj.transform.Find("panel/activeStatus/lv" + i).GetComponent<Image>().sprite =
                        Resources.Load<Sprite>("Images/InvestigationView/ArmsDevelop/heiki_kaihatsu_pop_active");
                }
                else {
                    arDevelopListPanelObj.transform.Find("panel/activeStatus/lv" + i).GetComponent<Image>().sprite =
                        Resources.Load<Sprite>("Images/InvestigationView/ArmsDevelop/giken_pop_tex_2");
                }
            }
        }
    }

    //製造パネルの描画（技術レベルとかのステータスを動的に）
    public void PrepareListPanel(bool isPlayAnime) {
        //Canvasのtransformが無い場合
        Transform transCanvas = TransCanvas;
        if(transCanvas == null) {
            return;
        }

        //パネルが有る場合は消す
        if(arDevelopListPanelObj != null) {
            // The old panel is destroyed before a new one is built, so repeated calls do not stack
            // panels.
            Destroy(arDevelopListPanelObj);
        }

        //常時配置パネルインスタンス生成
        this.arDevelopListPanelObj = GameObject.Instantiate(arDevelopListPanelPrefab);
        this.arDevelopListPanelObj.transform.SetParent(transCanvas);
        this.arDevelopListPanelObj.transform.localScale = Vector3.one;
        // Keeps the prefab's x and y but forces z to 0 after reparenting.
        this.arDevelopListPanelObj.transform.localPosition = new Vector3(this.arDevelopListPanelObj.transform.localPosition.x, this.arDevelopListPanelObj.transform.localPosition.y, 0);
        //戻ってきたときのパネルを動かさないフラグがfalseの時だけ表示
        if(!isPlayAnime) {
            // When isPlayAnime is false the "NoMove" clip is played instead of the prefab's
            // default animation.
            this.arDevelopListPanelObj.transform.GetComponent<Animation>().Play("ARDevelopPanel@NoMove");
        }

        //ステータスの描画
        PreparePanelBack();

        //開発メニュー選択ボタンの描画
        int idx = 0;
        int techTreeIdx = 0;

        //データ
        for(int i = 0; i < Main.arDevTreeData.lists.Length; i++) {
            // lv and kind are 1-based in the data and become grid indexes here. For example, lv 2
            // and kind 3 fill slot [1, 2]. Entries with lv above 5 or kind above 4 get no button.
            idx = Main.arDevTreeData.lists[i].lv - 1;
            techTreeIdx = Main.arDevTreeData.lists[i].kind - 1;
            //配置場所・種別範囲内
            if(idx < 5 && techTreeIdx < 4) {
                armsDevSelBtnObj[idx, techTreeIdx] = GameObject.Instantiate(armsDevSelBtnPrefab);
                armsDevSelBtnObj[idx, techTreeIdx].transform.SetParent(this.arDevelopListPanelObj.transform);
                armsDevSelBtnObj[idx, techTreeIdx].transform.localScale = Vector3.one;
                // Slot position comes from the ICON_POS tables, by level for x and by kind for y,
                // scaled by 100.
                armsDevSelBtnObj[idx, techTreeIdx].transform.localPosition = new Vector3(IVResDefine.ICON_POS_X[idx] * 100.0f, IVResDefine.ICON_POS_Y[techTreeIdx] * 100.0f, 0);

                //アイコンパネルタッチ時の処理で使うデータセット
                //リスト内位置・種別・状態
                armsDevSelBtnObj[idx, techTreeIdx].GetComponent<ArmsDevIconBtn>().SetInfo(i, Main.arDevTreeData.lists[i].kind, Main.arDevTreeData.lists[i].state);
            }
        }

        //配置場所間矢印描画(パネルやアイコンを生成したあと)
        PrepareListArrow();
    }

    //現在表示しているパネルのアイコン間矢印を描画
    public void PrepareListArrow() {
        //配置場所(arsenalPoint)の番号から左端を取得（初期値は-1）
        int beforeArrowPosIdx = -1;

        //ひとつ前のアイコンがあるかassumedStatusの確認に使う
        bool isOutBefore = false;

        //配置されてて、一つ前アイコンが可能状態(true:使用中　false:未使用)
        bool isIconAssumedStatus = false;

        //種別ごとに繰り返し
        for(int kindLoopCnt = 0; kindLoopCnt < this.armsDevSelBtnObj.GetLength(1); kindLoopCnt++) {
            //ライン切り替わるたびに初期化
            beforeArrowPosIdx = -1;

            // Each kind row is scanned from the highest level down to level index 1, since index 0
            // has nothing to its left. For example, with icons at indexes 0 and 3: index 4 is
            // empty with no chain, so nothing is drawn. Index 3 finds the icon at 0 and gets an
            // arrow at ARROW_POS_X[2]. Indexes 2 and 1 are empty, and each gets an arrow over its
            // slot plus one on its left, linking back to index 0.
            for(int lvLoopCnt = this.armsDevSelBtnObj.GetLength(0) - 1; lvLoopCnt >= 1; lvLoopCnt--) {
                //nullチェック
                if(this.armsDevSelBtnObj[lvLoopCnt, kindLoopCnt] != null) {
                    //有効状態の時だけ矢印をアニメーションする
                    if(this.armsDevSelBtnObj[lvLoopCnt, kindLoopCnt].GetComponent<ArmsDevIconBtn>().Status == 1) {
                        // An icon with Status 1 makes its arrows animate. The flag then carries
                        // over to the empty slots scanned after it in the same row.
                        isIconAssumedStatus = true;
                    }
                    else {
                        isIconAssumedStatus = false;
                    }

                    //一つ左を順に確認して矢印を仕込む
                    for(int lvBeforeLoopCnt = lvLoopCnt - 1; lvBeforeLoopCnt >= 0; lvBeforeLoopCnt--) {
                        //ひとつ左のアイコンobjがあれば
                        if(this.armsDevSelBtnObj[lvBeforeLoopCnt, kindLoopCnt] != null) {
                            isOutBefore = true;
                            break;
                        }
                    }
                    //左にアイコンがある
                    if(isOutBefore) {
                        // Starts a chain, so empty slots further left keep drawing arrows until
                        // the next icon is reached.
                        beforeArrowPosIdx = lvLoopCnt;

                        GameObject arArrowObj = GameObject.Instantiate(armsDevBetweenArrowPrefab);
                        arArrowObj.transform.SetParent(arDevelopListPanelObj.transform);
                        arArrowObj.transform.localScale = Vector3.one;
                        arArrowObj.transform.localPosition = new Vector3(IVResDefine.ARROW_POS_X[lvLoopCnt - 1] * 100.0f, IVResDefine.ICON_POS_Y[kindLoopCnt] * 100.0f, 0);

                        if(!isIconAssumedStatus) {
                            arArrowObj.GetComponent<Animator>().enabled = false;
                        }

                        isOutBefore = false;
                    }
                    else {
                        // No icon lies further left, so the empty slots to the left of this icon
                        // get no arrows.
                        beforeArrowPosIdx = -1;
                    }
                }
                else {
                    //アイコンの左の矢印
                    if(beforeArrowPosIdx >= 0) {
                        //配置場所アイコンに矢印を重ねる
                        GameObject arArrowSpriteObj = GameObject.Instantiate(armsDevBetweenArrowPrefab);
                        arArrowSpriteObj.transform.SetParent(arDevelopListPanelObj.transform);
                        arArrowSpriteObj.transform.localScale = Vector3.one;
                        // The empty slot is covered by an arrow at the icon position, and a second
                        // arrow is placed at the gap to its left.
                        arArrowSpriteObj.transform.localPosition = new Vector3(IVResDefine.ICON_POS_X[lvLoopCnt] * 100.0f, IVResDefine.ICON_POS_Y[kindLoopCnt] * 100.0f, 0);

                        //アイコンの左の矢印
                        GameObject arArrowObj = GameObject.Instantiate(armsDevBetweenArrowPrefab);
                        arArrowObj.transform.SetParent(arDevelopListPanelObj.transform);
                        arArrowObj.transform.localScale = Vector3.one;
                        arArrowObj.transform.localPosition = new Vector3(IVResDefine.ARROW_POS_X[lvLoopCnt - 1] * 100.0f, IVResDefine.ICON_POS_Y[kindLoopCnt] * 100.0f, 0);

                        // Arrows in empty slots follow the status of the nearest icon on their
                        // right.
                        if(!isIconAssumedStatus) {
                            arArrowSpriteObj.GetComponent<Animator>().enabled = false;
                            arArrowObj.GetComponent<Animator>().enabled = false;
                        }
                    }
                }
            }
        }
    }

    //製造リストパネルを削除
    public void DeleteListPanel() {
        //既に消えてたらスキップ
        if(arDevelopListPanelObj != null) {
            Destroy(arDevelopListPanelObj);
        }
    }

    //製造リストのボタンを削除
    public void DeleteIconBtn() {
        // Destroys every icon still held in the 5 by 4 grid. Unfilled slots are skipped.
        for(int depthLoopCnt = 0; depthLoopCnt < armsDevSelBtnObj.GetLength(0); depthLoopCnt++) {
            for(int widthLoopCnt = 0; widthLoopCnt < armsDevSelBtnObj.GetLength(1); widthLoopCnt++) {
                //既に消えてたらスキップ
                if(armsDevSelBtnObj[depthLoopCnt, widthLoopCnt] != null) {
                    Destroy(armsDevSelBtnObj[depthLoopCnt, widthLoopCnt]);
                }
            }
        }
    }

    //製造パネル配置場所・アイコン選択時のアクション
    public void ActionSelBtn(int selBtn, int selIconIdx) {
        // Records the chosen entry's list index and id. CreatePopupDevArmsInfo and
        // CreatePopupDevDone both read lists[selectedIconIdx], so this must run first.
        Main.ivstat = selBtn;

        //アイコンリストの場所をセット
        selectedIconIdx = selIconIdx;
        //アイコンIDの取得
        selectedIconID = Main.arDevTreeData.lists[selectedIconIdx].id;
    }

    //バック時のパネルスライドアニメーション
    public void DoBackViewAnimation() {
        if(arDevelopListPanelObj != null) {
            this.arDevelopListPanelObj.transform.GetComponent<Animation>().Play("ARDevelopPanel@SlideOut");
        }
    }

    //ポップアップ
    //アイテム開発ポップアップパネルのインスタンスを作って返す
    public GameObject CreatePopupDevArmsInfo() {
        // The popup is only instantiated and filled here. Parenting and showing it are left to the
        // caller.
        GameObject popupDevArmsInfoObj = GameObject.Instantiate(popupDevArmsInfoPrefab);

        //ポップアップ表示時のログ
        UAEventSender.SendViewCallEvent("IVPopupARDevConf");

        ///// 開発開始ポップアップパネル情報描画

        //開発可否フラグ（初期値は可）
        bool okFlag = true;

        //武器種名
        popupDevArmsInfoObj.transform.Find("popupPanel/msg").GetComponent<Text>().text += IVResDefine.ICON_TYPE_NAME[(Main.arDevTreeData.lists[selectedIconIdx].kind - 1)];
        //必要資源
        popupDevArmsInfoObj.transform.Find("popupPanel/materialPanel/fuel/need_num").GetComponent<Text>().text = Main.arDevTreeData.lists[selectedIconIdx].fuel.ToString();
        popupDevArmsInfoObj.transform.Find("popupPanel/materialPanel/ammunition/need_num").GetComponent<Text>().text = Main.arDevTreeData.lists[selectedIconIdx].amm.ToString();
        popupDevArmsInfoObj.transform.Find("popupPanel/materialPanel/steel/need_num").GetComponent<Text>().text = Main.arDevTreeData.lists[selectedIconIdx].steel.ToString();

        //保有資源が足りない場合は開発不可
        if(Main.arDevTreeData.lists[selectedIconIdx].fuel > Main.investBaseInfoData.mat.fuel ||
        Main.arDevTreeData.lists[selectedIconIdx].amm > Main.investBaseInfoData.mat.amm ||
        Main.arDevTreeData.lists[selectedIconIdx].steel > Main.investBaseInfoData.mat.steel) {
            // Development is refused if any one of fuel, ammunition or steel needed is more than
            // the amount held.
            okFlag = false;
        }

        //開発資材
        int itemHaveCnt = Main.arDevTreeData.item.makeitem;
        // Items left after development. For example, holding 3 and needing 5 gives -2, which is
        // clamped to 0. The text turns red, shows "3→0 [消費5]", and development is refused.
        int itemAfterHaveCnt = itemHaveCnt - Main.arDevTreeData.lists[selectedIconIdx].item;
        if(itemAfterHaveCnt < 0) {
            itemAfterHaveCnt = 0;
            popupDevArmsInfoObj.transform.Find("popupPanel/makeItem/Text").GetComponent<Text>().color = new Color(1.0f, 0.2f, 0.2f, 1.0f);
            okFlag = false;
        }

        popupDevArmsInfoObj.transform.Find("popupPanel/makeItem/Text").GetComponent<Text>().text = itemHaveCnt.ToString() + "→" + itemAfterHaveCnt.ToString() + " [消費" + Main.arDevTreeData.lists[selectedIconIdx].item.ToString() + "]";

        //開発物の描画
        //材料が１のときは強制的に中央配置
        if(Main.arDevTreeData.lists[selectedIconIdx].arms.Length > 0) {
            // The layout child is chosen by product count, and images image0 to image(N-1) are
            // filled. For example, 2 products use product2 with image0 and image1.
            popupDevArmsInfoObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length).gameObject.SetActive(true);
            for(int i = 0; i < Main.arDevTreeData.lists[selectedIconIdx].arms.Length; i++) {
                popupDevArmsInfoObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length).Find("image" + i).GetComponent<Image>().sprite = ARDevResManager.Instance.GetWeaponPlanSprite(Main.arDevTreeData.lists[selectedIconIdx].arms[i].id);
            }
        }

        //開発不可能な時は開始ボタンを無効にする
        if(!okFlag) {
            // The start button is both marked not usable and has its component disabled, so it
            // neither looks active nor reacts.
            popupDevArmsInfoObj.transform.Find("popupPanel/popupStartBtn").GetComponent<IVPopupStartBtn>().IsEnable = false;
            popupDevArmsInfoObj.transform.Find("popupPanel/popupStartBtn").GetComponent<IVPopupStartBtn>().enabled = false;
        }

        return popupDevArmsInfoObj;
    }


    //アイテム開発完了ポップアップパネルのインスタンスを作って返す
    public GameObject CreatePopupDevDone() {
        GameObject popupDevArmsDoneObj = GameObject.Instantiate(popupDevArmsDonePrefab);

        //ポップアップ表示時のログ
        UAEventSender.SendViewCallEvent("IVPopupARDevDone");

        //開発物の描画
        //材料が１のときは強制的に中央配置
        if(Main.arDevTreeData.lists[selectedIconIdx].arms.Length > 0) {
            // Same product layout rule as in CreatePopupDevArmsInfo, using the entry chosen by
            // ActionSelBtn.
            popupDevArmsDoneObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length).gameObject.SetActive(true);
            for(int i = 0; i < Main.arDevTreeData.lists[selectedIconIdx].arms.Length; i++) {
                popupDevArmsDoneObj.transform.Find("popupPanel/productImage/product" + Main.arDevTreeData.lists[selectedIconIdx].arms.Length).Find("image" + i).GetComponent<Image>().sprite = ARDevResManager.Instance.GetWeaponPlanSprite(Main.arDevTreeData.lists[selectedIconIdx].arms[i].id);
            }
        }

        return popupDevArmsDoneObj;
    }

    //アイテム開発完了ポップアップパネルの描画を生成から切り替え
    public void ChangePopupDevDone(GameObject popupDevArmsDoneObj) {
        ///描画
        popupDevArmsDoneObj.transform.Find("popupPanel/popupMsg").gameObject.SetActive(true);
        // ChangePopupDevDone turns on the message, products, notice and OK button of a popup made
        // by CreatePopupDevDone.
        popupDevArmsDoneObj.transform.Find("popupPanel/productImage").gameObject.SetActive(true);
        popupDevArmsDoneObj.transform.Find("popupPanel/popupNotice").gameObject.SetActive(true);
        popupDevArmsDoneObj.transform.Find("popupPanel/popupOKBtn").gameObject.SetActive(true);
    }

    /// <summary>
    /// After the base close, the panel is destroyed first and then each icon button stored in the
    /// grid.
    /// </summary>
    public override void Close() {
        base.Close();
        //ViewObj削除
        DeleteListPanel();
        //アイコンボタンもやるのはこっち
        DeleteIconBtn();
    }
}
