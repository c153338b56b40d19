/*
 * Builds and runs the hex map screen for one prefecture inside the selected jurisdiction area,
 * reading all data through the AreaSelectView found on MainCamera. CreateHexMap instantiates the
 * map and loads its layout from CSV files or event strings. It then applies status, picks a
 * starting chip, sets scroll limits, creates the info panel and boss gauges, and fills in the
 * info. While the screen is open, Update forwards the first new touch to HexChipTouchAction. That
 * method changes the shared selection fields, which RenewMapInfo and CheckDispBossGauge then read
 * to refresh the panel, the boss gauges and the sortie condition. Close destroys every object this
 * screen created.
 */
using UnityEngine;
using Quarotor.Common.Debugs;
using CsvReader.Path;
using CsvReader.Emum;
using System;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
using GenMaster;

public class HexAreaSel : ASBaseView {
    /** 未選択 */
    public const int HEX_AREA_BTN_NONE = 0;
    /** コンファーム側 */
    public const int HEX_AREA_BTN_CONFIRM = 1;

    //マップを構成するためのCSVディレクトリ
    public const string MAP_DATA_PATH = "Data/PrefectureHexCSV/";


    // ************ プレハブ ************
    // ヘックスマップ
    public GameObject prfHexMapPrefab;
    // マップ情報
    public GameObject mapInfoPrefab;
    // ボスゲージ
    public GameObject bossGaugePrefab;
    // 選択中のマップのポイント
    public GameObject selectedMapPointPrefab;
    // マップを移動させるエリア
    public GameObject flickMoveAreaPrefab;
    // 決定ボタン
    public GameObject confirmMapBtnPrefab;
    // 出撃できる可能性のあるエフェクト
    public GameObject sallyQualificationPrefab;

    // 環境
    protected GameObject env;
    // メインのAreaSelectView
    private AreaSelectView main;
    /// <summary>
    /// Looks up the object named MainCamera only while the cached reference is null, so a failed
    /// lookup is retried on the next access. Most methods here dereference the result directly and
    /// so need that object to exist.
    /// </summary>
    private AreaSelectView Main {
        get {
            if (main == null) {
                env = GameObject.Find("MainCamera");
                if (env != null) {
                    main = env.GetComponent<AreaSelectView>();
                }
            }
            return main;
        }
    }

    // ヘックスマップのオブジェクト ここにヘックスを入れていく
    private GameObject prfHexMapObj;
    // マップの情報
    private GameObject mapInfoObj;
    // ボスのオブジェクト
    private GameObject[] bossGaugeObj = new GameObject[10];
    // 選択中のマップのポイント
    private GameObject selectedMapPointObj;
    // 選択中のマップのID
    private int selectedMapChipID = -1;
    // 選択中のマップの種類
    private int selectedMapChipType;
    // 選択中のマップの解放状況Type
    private int selectedMapChipLType = -1;
    // 初めにいる場所のマップポイント
    private Vector3 first_pos = new Vector3();
    // マップを移動させるエリア
    private GameObject flickMoveAreaObj;
    // 決定ボタン
    private GameObject confirmMapBtnObj;
    // 決定ボタンをおした
    public bool isPushConfBtn;
    // 出撃条件オブジェクト
    private GameObject sallyQualificationObj;
    // 出撃条件が出てるかどうか
    private bool isSallyQualification;
    
    public int SelectedMapChipID {
        get { return selectedMapChipID; }
        set { selectedMapChipID = value; }
    }
    public int SelectedMapChipType {
        get { return selectedMapChipType; }
    }
    
    public int SelectedMapChipLType {
        get { return selectedMapChipLType; }
    }
    
    void Start () {
    }
    /// <summary>
    /// コールされるたびに実行されていく処理
    /// </summary>
    private void Update () {
        // Once the confirm button has been pushed, touches are ignored until CreateHexMap clears
        // the flag.
        if (isPushConfBtn) {
            return;
        }
        // マルチタッチ禁止
        int touchCount = Input.touchCount;
        // Clamping the count to 1 means only the first touch is read, so extra fingers never
        // select anything.
        if (touchCount > 1) {
            touchCount = 1;
        }

        for (int i = 0; i < touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            // Only the Began phase is handled, so a finger held or dragged across chips does not
            // reselect on later frames.
            if (touch.phase == TouchPhase.Began)
            {
                HexChipTouchAction(touch.position);
            }
        }
    }
    
    /// <summary>
    /// ヘックスマップを出す
    /// </summary>
    public void CreateHexMap(int prefectureID) {
        isPushConfBtn = false;
        // 抗争地域管轄エリアIDを取得
        int index_jrs = -1;
        // The search keeps the last match. If selJrsAreaID is missing from jrsData.area, the index
        // stays -1 and the next loop's array access throws.
        for (int i = 0; i < Main.jrsData.area.Length; i++) {
            if (Main.selJrsAreaID == Main.jrsData.area[i].id) {
                index_jrs = i;
            }
        }

        // 抗争地域IDを取得
        int index_prf = -1;
        // The prefecture must likewise exist in the chosen area; otherwise index_prf stays -1 and
        // the path lookups below throw.
        for (int i = 0; i < Main.jrsData.area[index_jrs].pref.Length; i++) {
            if (prefectureID == Main.jrsData.area[index_jrs].pref[i].id) {
                index_prf = i;
            }
        }
        
        // マップを出現させる
        prfHexMapObj = (GameObject)Instantiate(prfHexMapPrefab);
        prfHexMapObj.transform.SetParent(this.transform);
        // 通常抗争地域
        if (!Main.IsSelectEventArea) {
            string mapCvsHexDic = MAP_DATA_PATH + Main.jrsData.area[index_jrs].pref[index_prf].hex;
            string mapCsvIDsDic = MAP_DATA_PATH + Main.jrsData.area[index_jrs].pref[index_prf].ids;
            // Both branches load the ID layout before the hex layout and pass the prefecture ID
            // with the hex data.
            prfHexMapObj.GetComponent<PrfHexMap>().LoadHexMapIDWithCSV(mapCsvIDsDic);
            prfHexMapObj.GetComponent<PrfHexMap>().LoadHexMapWithCSV(mapCvsHexDic, Main.jrsData.area[index_jrs].pref[index_prf].id);
        // イベント抗争地域
        } else {
            prfHexMapObj.GetComponent<PrfHexMap>().LoadHexMapIDWithStr(Main.eventHexMapData.ids);
            prfHexMapObj.GetComponent<PrfHexMap>().LoadHexMapWithStr(Main.eventHexMapData.hex, Main.jrsData.area[index_jrs].pref[index_prf].id);
        }


        // Liberation status, sally status and sally effects are applied in this order, and
        // Debug_DoLiberate repeats the same sequence after changing grid state.
        prfHexMapObj.GetComponent<PrfHexMap>().SetMapLiberationStatus(Main.hexData);
        prfHexMapObj.GetComponent<PrfHexMap>().SetMapEnableSallyStatus();
        prfHexMapObj.GetComponent<PrfHexMap>().SetMapEnableSallyEffect();
        
        // 初期に位置する選択場所を設定
        first_pos = new Vector3();
        // This call runs after the status calls because it selects chips by their liberationType
        // and isInitPoint. It returns a position local to the map, which is used to center the
        // view.
        first_pos = SetFirstSelectedMapChip();

        // マップの移動を制限するエリアを設定
        flickMoveAreaObj = (GameObject)Instantiate(flickMoveAreaPrefab);
        flickMoveAreaObj.transform.SetParent(this.transform);
        // The flick area clamps scrolling to the loaded map's width and height, then centers on
        // the starting chip.
        flickMoveAreaObj.GetComponent<HexMapFlickMove>().CalcMoveLimit(prfHexMapObj.GetComponent<PrfHexMap>().mapWidth, prfHexMapObj.GetComponent<PrfHexMap>().mapHeight);
        flickMoveAreaObj.GetComponent<HexMapFlickMove>().SetMapCenter(first_pos);
        
        // マップ情報を出現させる
        GameObject objTemp = GameObject.Find("Canvas");
        if (objTemp != null) {
            mapInfoObj = (GameObject)Instantiate(mapInfoPrefab);
            mapInfoObj.transform.SetParent(objTemp.transform);
            mapInfoObj.transform.localScale = Vector3.one;
            // After the object is parented to the canvas, its prefab local x and y are divided by
            // 100 and z is forced to 0.
            mapInfoObj.transform.localPosition = new Vector3(mapInfoObj.transform.localPosition.x / 100, mapInfoObj.transform.localPosition.y / 100, 0);
            // The info panel exists only when a Canvas is found. RenewMapInfo later reads
            // mapInfoObj without a check, so it relies on this branch having run.
            SetMapAreaName(index_jrs, index_prf);
        }
        // ボスゲージを出現させる
        int bossSum = prfHexMapObj.GetComponent<PrfHexMap>().SetMapBoss(Main.hexData);
        CreateBossGauge(bossSum);
        
        // 出撃条件が出てるかどうか
        isSallyQualification = false;
        
        // マップ情報更新
        RenewMapInfo();
        
    }
    
    /// <summary>
    /// 決定ボタン出現
    /// </summary>
    public void CreateConfirmMapBtn() {
        // Every call instantiates a new button. HexChipTouchAction calls this only when no button
        // exists, while SetFirstSelectedMapChip calls it whenever it finds a start chip.
        confirmMapBtnObj = (GameObject)Instantiate(confirmMapBtnPrefab);
        confirmMapBtnObj.transform.SetParent(this.transform);
    }
    
    /// <summary>
    /// 初期位置する場所を設定
    /// </summary>
    public Vector3 SetFirstSelectedMapChip() {
        // 選択中のMapChipIDが入っていたら
        if (selectedMapChipID != -1) {
            // First choice: the preset selection, if a chip with that ID exists. In that case only
            // its type and liberation type are read from the chip.
            for (int i = 0; i < prfHexMapObj.transform.childCount; i++) {
                Transform chipTransform = prfHexMapObj.transform.GetChild(i);
                if (chipTransform.gameObject.GetComponent<PrfHexChipObj>().mapChipID == selectedMapChipID) {
                    selectedMapChipType = (int)(chipTransform.gameObject.GetComponent<PrfHexChipObj>().Type);
                    selectedMapChipLType = chipTransform.gameObject.GetComponent<PrfHexChipObj>().liberationType;
                    RenewSelectedPoint(chipTransform.position);
                    CreateConfirmMapBtn();
                    return chipTransform.localPosition;
                }
            }
        }
        // 選択中のMapChipIDが入っていなかった場合は、
        // 選択可能な解放済みの場所を設定。
        for (int i = 0; i < prfHexMapObj.transform.childCount; i++) {
            Transform chipTransform = prfHexMapObj.transform.GetChild(i);
            if (chipTransform.gameObject.GetComponent<PrfHexChipObj>().liberationType == 2) {
                //　解放のみで、決戦解放不可の場所を探す。 
                selectedMapChipID = chipTransform.gameObject.GetComponent<PrfHexChipObj>().MapChipID;
                selectedMapChipType = (int)(chipTransform.gameObject.GetComponent<PrfHexChipObj>().Type);
                selectedMapChipLType = chipTransform.gameObject.GetComponent<PrfHexChipObj>().liberationType;
                RenewSelectedPoint(chipTransform.position);
                CreateConfirmMapBtn();
                return chipTransform.localPosition;
            }
        }
        // 解放のみの場所がなければ初期位置に置く場所を設定。
        for (int i = 0; i < prfHexMapObj.transform.childCount; i++) {
            Transform chipTransform = prfHexMapObj.transform.GetChild(i);
            if (chipTransform.gameObject.GetComponent<PrfHexChipObj>().isInitPoint) {
                selectedMapChipID = chipTransform.gameObject.GetComponent<PrfHexChipObj>().MapChipID;
                selectedMapChipType = (int)(chipTransform.gameObject.GetComponent<PrfHexChipObj>().Type);
                selectedMapChipLType = chipTransform.gameObject.GetComponent<PrfHexChipObj>().liberationType;
                RenewSelectedPoint(chipTransform.position);
                CreateConfirmMapBtn();
                return chipTransform.localPosition;
            }
        }
        // No chip qualified, so the selection fields stay unchanged, no marker or confirm button
        // is created, and the map centers on the origin.
        return Vector3.zero;
    }
    
    /// <summary>
    /// 管轄名などを設定
    /// </summary>
    public void SetMapAreaName(int index_jrs, int index_prf) {
        // イベントエリアなら
        if (Main.IsSelectEventArea) {
            // For an event area, the jurisdiction block is hidden and the event block is shown
            // instead, with each "<br>" in the area name replaced by a space.
            mapInfoObj.transform.FindChild("selectJrs").gameObject.SetActive(false);
            mapInfoObj.transform.FindChild("eventDisp").gameObject.SetActive(true);
            mapInfoObj.transform.FindChild("eventDisp").FindChild("eventName").gameObject.GetComponent<UnityEngine.UI.Text>().text = Main.jrsData.area[index_jrs].name.Replace("<br>", " ");
        // 通常エリアなら
        } else {
            mapInfoObj.transform.FindChild("selectJrs").FindChild("jrsIcon").GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(ASResDefine.AREA_ICON_IMG_PATH + Main.jrsData.area[index_jrs].icon);
            // A normal area shows its icon, loaded from Resources, and its name followed by the
            // jurisdiction suffix.
            mapInfoObj.transform.FindChild("selectJrs").FindChild("jrsName").gameObject.GetComponent<UnityEngine.UI.Text>().text = Main.jrsData.area[index_jrs].name + "管轄エリア";
        }
        mapInfoObj.transform.FindChild("info_prfName").gameObject.GetComponent<UnityEngine.UI.Text>().text = Main.jrsData.area[index_jrs].pref[index_prf].name;

    }

    /// <summary>
    /// マップ情報を更新する
    /// </summary>
    public void RenewMapInfo() {
        Grid selGridData = null;
        // Finds the grid record whose id equals the current selection and stops at the first
        // match.
        for (int i = 0; i < Main.hexData.grid.Length; i++) {
            if (selectedMapChipID == Main.hexData.grid [i].id) {
                selGridData = Main.hexData.grid [i];
                break;
            }
        }
        
        // 初めにマスを移動させている時にはないため
        if (selGridData != null) {
            // Each child is matched by name, so a child with any other name is left untouched.
            for (int i = 0; i < mapInfoObj.transform.childCount; i++) {
                Transform childTr = mapInfoObj.transform.GetChild(i);
                if (childTr.name.Equals("info_sortieName")) {
                    childTr.gameObject.GetComponent<UnityEngine.UI.Text>().text = selGridData.name;
                }
                if (childTr.name.Equals("info_operationName")) {
                    // A line break is inserted after every colon, so "A:B" is shown as "A:" and
                    // "B" on two lines.
                    childTr.gameObject.GetComponent<UnityEngine.UI.Text>().text = selGridData.operation.Replace(":",":\n");
                }
                if (childTr.name.Equals("info_difficult")) {
                    childTr.gameObject.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
                    //ミッション難易度　★表示
                    string star =null;
                    for(int grd = 0; grd < selGridData.grade; grd++){
                        star += "★";
                    }
                    childTr.gameObject.GetComponent<UnityEngine.UI.Text>().text += star;
                }
                if (childTr.name.Equals("info_enemyLv")) {
                    childTr.gameObject.GetComponent<UnityEngine.UI.Text>().text = "敵平均Lv:" + selGridData.average.ToString();
                }
                if (childTr.name.Equals("info_captureLv")) {
                    childTr.gameObject.GetComponent<UnityEngine.UI.Text>().text = "敵鹵獲Lv:" + selGridData.capture.ToString();
                }
				// 防衛戦表示用
				if (childTr.name.Equals("defensiveBattleFlag")) {
					// The defensive battle flag is visible only when the selected chip's
					// liberation type is 3.
					if (SelectedMapChipLType == 3) {
						childTr.gameObject.SetActive(true);
					} else{
						childTr.gameObject.SetActive(false);
					}
				}
            }
            // ボスの情報を更新
            CheckDispBossGauge();

            // 出撃条件更新
            CheckDispSallyQualification(selGridData.lmt);
        }
    }
    
    /// <summary>
    /// ボスゲージを出す
    /// </summary>
    public void CreateBossGauge(int bossSum) {
        // bossNo advances for every boss grid even when its slot already holds a gauge, so slot n
        // always pairs with the n-th boss grid in hexData order. Existing gauges are not
        // re-initialized.
        int bossNo = 0;
        for (int i = 0; i < Main.hexData.grid.Length; i++) {
            if (Main.hexData.grid[i].boss_life > 0) {
                if (bossGaugeObj[bossNo] == null) {
                    bossGaugeObj[bossNo] = (GameObject)Instantiate(bossGaugePrefab);
                    GameObject objTemp = GameObject.Find("Canvas");
                    // When no Canvas is found, the gauge is still instantiated and stored but is
                    // never parented or given its boss data.
                    if (objTemp != null) {
                        bossGaugeObj[bossNo].transform.SetParent(objTemp.transform);
                        bossGaugeObj[bossNo].transform.localScale = Vector3.one;
                        bossGaugeObj[bossNo].GetComponent<BossInfoDisp>().SetInfo(Main.hexData.grid[i].id, Main.hexData.grid[i].boss_life);
                        // A countdown starts only for a positive boss_time. Otherwise the gauge
                        // just shows boss_life with no timer text.
                        if (Main.hexData.grid[i].boss_time > 0) {
                            bossGaugeObj[bossNo].GetComponent<BossInfoDisp>().SetLeftTime(Main.hexData.grid[i].boss_time);
                        }
                    }
                }
                bossNo++;
            }
        }
    }
    
    /// <summary>
    /// ボスを表示するかどうか判定
    /// </summary>
    public bool CheckDispBossGauge() {
        return CheckDispBossGauge(false);
    }
    
    /// <summary>
    /// ボスを表示するか
    /// </summary>
    /// <param name="checkOnly">表示を切り替えず判定のみ行う</param>
    public bool CheckDispBossGauge(bool checkOnly) {
        // Every stored gauge is compared with the current selection. The matching one is shown,
        // the others are hidden, and the result is true if any gauge matched. When checkOnly is
        // true, visibility is left alone and only the result is computed.
        bool isDisp = false;
        for (int i = 0;i < 10; i++) {
            if (bossGaugeObj[i] != null) {
                if (SelectedMapChipID == bossGaugeObj[i].GetComponent<BossInfoDisp>().bossHexID) {
                    if (!checkOnly) {
                        bossGaugeObj[i].GetComponent<BossInfoDisp>().DispInfoEnable(true);
                    }
                    isDisp = true;
                } else if(!checkOnly){
                    bossGaugeObj[i].GetComponent<BossInfoDisp>().DispInfoEnable(false);
                }
            }
        }
        return isDisp;
    }
    
    /// <summary>
    /// ボスゲージを削除する
    /// </summary>
    public void DeleteBossGauge() {
        // The slots are destroyed but not set to null. Unity's overloaded equality treats
        // destroyed objects as null once destruction completes, so a later CreateBossGauge can
        // fill the slots again.
        for (int i = 0;i < 10; i++) {
            if (bossGaugeObj[i] != null) {
                Destroy(bossGaugeObj[i]);
            }
        }
    }
    
    /// <summary>
    /// 選択された場所にポイントを出す
    /// </summary>
    public void RenewSelectedPoint(Vector3 pos) {
        // The marker is created on first use and parented under the map, so destroying the map
        // also destroys it. After that it compares as null and is recreated on the next selection.
        if (selectedMapPointObj == null) {
            selectedMapPointObj = (GameObject)Instantiate(selectedMapPointPrefab);
            if (prfHexMapObj != null) {
                selectedMapPointObj.transform.SetParent(prfHexMapObj.transform);
            }
        }
        // 位置を少しずらす。ズーム表示でポイントを隠してしまうため
        selectedMapPointObj.transform.position = new Vector3(pos.x, pos.y + 0.2f, pos.z);
    }
    
    /// <summary>
    ///  ヘックスマップを削除する
    /// </summary>
    public void DeleteHexMap() {
        if (prfHexMapObj != null) {
            Destroy(prfHexMapObj);
        }
    }
    
    /// <summary>
    /// マップの移動エリアを消す
    /// </summary>
    public void DeleteFlickMoveAreaObj() {
        if (flickMoveAreaObj != null) {
            Destroy(flickMoveAreaObj);
        }   
    }
    
    /// <summary>
    /// マップ情報を消す
    /// </summary>
    public void DeleteMapInfoObj() {
        if (mapInfoObj != null) {
            Destroy(mapInfoObj);
        } 
    }
    
    /// <summary>
    /// 出撃条件が違うのであれば表示する
    /// </summary>
    private void CheckDispSallyQualification(SallyQualification limit) {
        // Flag 1 shows the panel with limit.info as its text; any other flag value removes the
        // panel.
        if (limit.flg == 1) {
            CreateSallyQualificationEff(limit.info);
        } else {
            DeleteSallyQualificationEff();
        }
    }
    
    /// <summary>
    /// 出撃できない場所の表示を出現させる
    /// </summary>
    public void CreateSallyQualificationEff(string str) {
        GameObject objTemp = GameObject.Find("Canvas");
        // Nothing happens without a Canvas. Otherwise the panel is instantiated only once per flag
        // cycle, while its text is rewritten on every call.
        if (objTemp != null) {
            if (!isSallyQualification) {
                isSallyQualification = true;
                sallyQualificationObj = (GameObject)Instantiate(sallyQualificationPrefab);
                sallyQualificationObj.transform.SetParent(objTemp.transform);
                sallyQualificationObj.transform.localScale = Vector3.one;
                sallyQualificationObj.transform.localPosition = new Vector3(sallyQualificationObj.transform.localPosition.x / 100, sallyQualificationObj.transform.localPosition.y / 100, 0);
            }
            sallyQualificationObj.transform.FindChild("str").GetComponent<UnityEngine.UI.Text>().text = "出撃条件：\n" + str;
        }
    }
    
    /// <summary>
    /// 出撃条件を削除する
    /// </summary>
    public void DeleteSallyQualificationEff() {
        if (sallyQualificationObj != null) {
            Destroy(sallyQualificationObj);
        }
        // Clearing the flag makes the next CreateSallyQualificationEff instantiate a new panel.
        isSallyQualification = false;
    }
    
    /// <summary>
    /// マップMapChipタッチ時のアクション
    /// </summary>
    public void HexChipTouchAction(Vector3 touch) {
        Vector3 touchInWorld = Camera.main.ScreenToWorldPoint (touch);
        Collider2D[] hits = Physics2D.OverlapPointAll (touchInWorld); 

        // The first pass accepts a touch only if it lands on the instantiated flick area. Unity
        // names that object "FlickMoveArea(Clone)", so touches outside the scrollable region are
        // ignored.
        bool isInFlickArea = false;
        if (hits.Length > 0) {
            for (int i = 0; i < hits.Length; i++) {
                GameObject touchObj = hits[i].transform.gameObject;
                if (touchObj != null && touchObj.name == "FlickMoveArea(Clone)") {
                    isInFlickArea = true;
                }
            }
        }

        if (!isInFlickArea) {
            return;
        }

        // The second pass takes the first hit whose parent is the instantiated map and whose chip
        // type is at least Normal and allows a sortie.
        if (hits.Length > 0) {
            for (int i = 0; i < hits.Length; i++) {
                GameObject touchObj = hits[i].transform.gameObject;
                if (touchObj != null && touchObj.transform.parent.name == "PrfHexMap(Clone)") {
                    if (touchObj.GetComponent<PrfHexChipObj>().Type >= PrfHexChipObj.ChipType.Normal && touchObj.GetComponent<PrfHexChipObj>().isEnableSally) {
                        // Touching the chip that is already selected does nothing: no sound plays
                        // and the panel is not refreshed. A new chip updates the selection fields,
                        // plays a sound, moves the marker, refreshes the info and adds a confirm
                        // button if none exists.
                        if (selectedMapChipID != touchObj.GetComponent<PrfHexChipObj>().MapChipID) {
                            selectedMapChipID = touchObj.GetComponent<PrfHexChipObj>().MapChipID;
                            selectedMapChipType = (int)(touchObj.GetComponent<PrfHexChipObj>().Type);
                            selectedMapChipLType = touchObj.GetComponent<PrfHexChipObj>().liberationType;
                            SoundManager.Instance.PlaySE(GenAudioRes.SEClips.DecideNormal);
                            RenewSelectedPoint(touchObj.transform.position);
                            RenewMapInfo();
                            if (confirmMapBtnObj == null) {
                                CreateConfirmMapBtn();
                            }
                            return;
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// 選択したボタンの再度のアクション
    /// </summary>
    public void ActionSelBtn(int selBtn) {
        // Stores the pressed button code on the main view. In the combat tutorial, confirming also
        // removes the focus arrow that Open created under that name.
        Main.asstat = selBtn;

        if (selBtn == HEX_AREA_BTN_CONFIRM && AppData.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
            GameObject objTemp = GameObject.Find("Canvas_Popup");
            if (objTemp != null) {
                Destroy(objTemp.transform.FindChild("tutorialFocusAroow").gameObject);
            }
        }

    }
    
    // 動作中
    public void DB_SetLiberationArea(int leberationHexMapID) {
        // Every grid with the given ID is set to state 1, since the loop does not stop at the
        // first match.
        for (int i = 0; i < Main.hexData.grid.Length; i++) {
            if (Main.hexData.grid[i].id == leberationHexMapID) {
                Main.hexData.grid[i].state = 1;
            }
        }
    }
    
    /// <summary>
    /// Marks the selected grid as liberated, then reapplies the same three status steps that
    /// CreateHexMap uses so the chips reflect the change.
    /// </summary>
    public void Debug_DoLiberate() {
        DB_SetLiberationArea(selectedMapChipID);
        prfHexMapObj.GetComponent<PrfHexMap>().SetMapLiberationStatus(Main.hexData);
        prfHexMapObj.GetComponent<PrfHexMap>().SetMapEnableSallyStatus();
        prfHexMapObj.GetComponent<PrfHexMap>().SetMapEnableSallyEffect();
    }

    /// <summary>
    /// Opens the view.
    /// </summary>
    public override void Open() {
        base.Open();

        // The focus arrow is added to Canvas_Popup only in the combat tutorial, at a fixed local
        // position. It is given the name that ActionSelBtn searches for.
        if (AppData.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat) {
            GameObject objTemp = GameObject.Find("Canvas_Popup");
            if (objTemp != null) {
                var focusArrow = Instantiate(Resources.Load<GameObject>("Prefabs/Tutorial/FocusArrow"));
                focusArrow.name = "tutorialFocusAroow";
                focusArrow.transform.SetParent(objTemp.transform);
                focusArrow.transform.localScale = Vector3.one;
                focusArrow.transform.localPosition = new Vector3(470, -240, 0);
            }
        }
    }

    /// <summary>
    /// Close this instance.
    /// </summary>
    public override void Close() {
        // After the base close, every object this screen created is destroyed. The confirm button
        // field is not cleared, but Unity's null comparison treats it as null once it has been
        // destroyed.
        base.Close();

        DeleteHexMap();
        DeleteFlickMoveAreaObj();
        DeleteMapInfoObj();
        DeleteBossGauge();
        DeleteSallyQualificationEff();
        if (confirmMapBtnObj != null) {
            Destroy(confirmMapBtnObj);
        }
    }
}
