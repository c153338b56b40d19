/*
 * Drives the expedition part of the area select screen. CreateScrollView builds one ExpdNodeBtn
 * per entry of the main view's dispatchData, in list order. A node click returns through
 * SelectExpeditionNode, which records the id and updates each node's selected look. It then
 * creates the confirm button unless the expedition is running and rewrites the details on the info
 * object. CreateExpeditionInfoObj makes that info object, which survives scene loads; the Renew
 * methods write nothing until it exists. The confirm button reports through ActionSelBtn into the
 * main view's asstat, and Close destroys the scroll view, confirm button and info object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quarotor.Common.GUI;

public class ExpeditionAreaSel : ASBaseView
{
    /// <summary>
    /// Codes written into the main view's asstat by ActionSelBtn; ConfirmExpeditionBtn sends the
    /// CONFIRM value.
    /// </summary>
    public const int EXPD_AREA_BTN_NONE = 0;
    public const int EXPD_AREA_BTN_CONFIRM = 1;

    /// <summary>
    /// Holds whatever GameObject.Find returned on the latest lookup made for Main.
    /// </summary>
    protected GameObject env;

    //引数用prefab
    public GameObject expeditionInfoPrefab;
    public GameObject confirmExpeditionBtnPrefab;

    //スクロール用prefab
    public GameObject expdScrollViewPrefab;
    public GameObject expdScrollNodePrefab;

    AreaSelectView main;
    GameObject expdScrollViewObj;
    GameObject expeditionInfoObj;
    GameObject confirmExpeditionBtnObj;

    //選択中の遠征ID
    int selectedExpeditionID = -1;
    //１画面に何枚表示させるか
    public const int SCROLL_MOVE_NUM = 4;

    /// <summary>
    /// Found by object name on first access and cached. Callers here use the result without a null
    /// check, so the AreaSelectView must exist before any method that touches Main runs.
    /// </summary>
    AreaSelectView Main
    {
        get
        {
            if (main == null)
            {
                env = GameObject.Find("MainCamera");

                if (env != null)
                {
                    main = env.GetComponent<AreaSelectView>();
                }
            }
            return main;
        }
    }

    /// <summary>
    /// A plain accessor: setting it refreshes nothing. RenewExpeditionInfo and
    /// RenewExpeditionInfoMoveScene read the value only when called.
    /// </summary>
    public int SelectedExpeditionID
    {
        get
        {
            return selectedExpeditionID;
        }

        set
        {
            selectedExpeditionID = value;
        }
    }

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    //遠征スクロールビューを作る
    public void CreateScrollView()
    {
        // Nothing is built unless an object named Canvas exists.
        GameObject canvasObj = GameObject.Find("Canvas");

        if (canvasObj != null)
        {
            //スクロールビュー作成
            expdScrollViewObj = Instantiate(expdScrollViewPrefab);
            expdScrollViewObj.transform.SetParent(canvasObj.transform);
            expdScrollViewObj.transform.localScale = Vector3.one;
            
            // After parenting, x and y are divided by 100 and z is set to 0. A local position of
            // (300, -200, 5) becomes (3, -2, 0).
            expdScrollViewObj.transform.localPosition = new Vector3(expdScrollViewObj.transform.localPosition.x / 100, expdScrollViewObj.transform.localPosition.y / 100, 0);

            // Nodes are added under the first child only when that child is named Content.
            // SelectExpeditionNode reads the same child.
            Transform t = expdScrollViewObj.transform.GetChild(0);

            if (t.name.Equals("Content"))
            {
                // A value of 1 is the top of the vertical range, so the list opens at its first
                // entry.
                expdScrollViewObj.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

                // With four entries or fewer, clamped movement stops the list from being dragged
                // past its ends.
                if(Main.dispatchData.list_dispatch.Length <= SCROLL_MOVE_NUM)
                    expdScrollViewObj.GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;

                // Content child j is built from list_dispatch[j], and SelectExpeditionNode relies
                // on this one-to-one order.
                for (int j = 0; j < Main.dispatchData.list_dispatch.Length; j++)
                {
                    GameObject nodeObj = Instantiate(expdScrollNodePrefab);
                    nodeObj.transform.SetParent(t);
                    nodeObj.transform.localScale = Vector3.one;

                    // The ExpdNodeBtn sits on the prefab's first child. SetInfo stores the state
                    // that the node's countdown and SetEnable depend on.
                    Transform nodeTransform = nodeObj.transform.GetChild(0);
                    nodeTransform.gameObject.GetComponent<ExpdNodeBtn>().SetInfo(Main.dispatchData.list_dispatch[j].did, Main.dispatchData.list_dispatch[j].state);
                    
                    // The panel path is a shared prefix plus a suffix chosen by state. State 0
                    // gets no suffix and no sprite is loaded below, which keeps the prefab image.
                    // Any other state outside 1 to 3 loads the bare prefix path.
                    string image = ASResDefine.EXPD_NODE_PANEL_IMG_PATH;
                    switch (Main.dispatchData.list_dispatch[j].state)
                    {
                        //開放されている任務
                        case 1:
                            image += ASResDefine.EXPD_NODE_PANEL_IMG_LIBERATION;
                            break;
                        //クリア済
                        case 2:
                            image += ASResDefine.EXPD_NODE_PANEL_IMG_LIBERATION_CLEARED;
                            break;
                        //遠征中
                        case 3:
                            image += ASResDefine.EXPD_NODE_PANEL_IMG_RUNNING;
                            break;
                    }

                    if (Main.dispatchData.list_dispatch[j].state != 0)
                    {
                        nodeTransform.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(image);
                    }

                    // Children are matched by name, so a child renamed in the prefab is simply not
                    // updated.
                    for (int k = 0; k < nodeTransform.gameObject.transform.childCount; k++)
                    {
                        Transform nTrans = nodeTransform.gameObject.transform.GetChild(k);

                        if (Main.dispatchData.list_dispatch[j].state != 0)
                        {
                            // The overlay and selected images reuse the panel sprite, so highlight
                            // and selection match the node's state art.
                            if (nTrans.name.Equals("imgOverlay"))
                            {
                                nTrans.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(image);
                            }
                            if (nTrans.name.Equals("selected"))
                            {
                                nTrans.gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(image);
                            }
                        }

                        // The cleared icon is only switched on here and never off, so other states
                        // keep the prefab setting.
                        if (Main.dispatchData.list_dispatch[j].state == 2 && nTrans.name.Equals("clearedIcon"))
                        {
                            nTrans.gameObject.GetComponent<Image>().enabled = true;
                        }

                        // Open and cleared nodes show the mission name and running nodes hide it.
                        // State 0 leaves the prefab text.
                        if (nTrans.name.Equals("Text_MissionName"))
                        {
                            switch (Main.dispatchData.list_dispatch[j].state)
                            {
                                //開放されている任務
                                case 1:
                                //クリア済
                                case 2:
                                    nTrans.gameObject.GetComponent<Text>().text = Main.dispatchData.list_dispatch[j].name;
                                    break;
                                    //遠征中
                                case 3:
                                    nTrans.gameObject.GetComponent<Text>().enabled = false;
                                    break;
                            }
                        }

                        // Only running nodes show this label.
                        if (nTrans.name.Equals("Text_Running"))
                        {
                            switch (Main.dispatchData.list_dispatch[j].state)
                            {
                                //開放されている任務
                                case 1:
                                    nTrans.gameObject.GetComponent<Text>().enabled = false;
                                    break;
                                //クリア済
                                case 2:
                                    nTrans.gameObject.GetComponent<Text>().enabled = false;
                                    break;
                                //遠征中
                                case 3:
                                    nTrans.gameObject.GetComponent<Text>().enabled = true;
                                    break;
                            }
                        }

                        // Only running nodes get the remaining-time caption; other states keep the
                        // prefab text.
                        if (nTrans.name.Equals("Text_MissionTimeType"))
                        {
                            if (Main.dispatchData.list_dispatch[j].state == 3)
                            {
                                nTrans.gameObject.GetComponent<Text>().text = "残り時間";
                            }
                        }

                        // Open and cleared nodes show the required time. Running nodes show the
                        // time left and start their own countdown from the same value, so 3725
                        // shows as 01:02:05 and then counts down each frame.
                        if (nTrans.name.Equals("Text_MissionTime"))
                        {
                            switch (Main.dispatchData.list_dispatch[j].state)
                            {
                                //開放されている任務
                                case 1:
                                //クリア済
                                case 2:
                                    nTrans.gameObject.GetComponent<Text>().text = ConvertTimeSpanToString(Main.dispatchData.list_dispatch[j].time_need);
                                    break;
                                //遠征中
                                case 3:
                                    nTrans.gameObject.GetComponent<Text>().text = ConvertTimeSpanToString(Main.dispatchData.list_dispatch[j].time_left);
                                    nodeTransform.gameObject.GetComponent<ExpdNodeBtn>().SetLeftTime(Main.dispatchData.list_dispatch[j].time_left);
                                    break;
                            }

                        }
                    }
                }
            }
        }
    }

    //遠征スクロールビューを消す
    public void DeleteScrollView()
    {
        // Destroy takes effect at the end of the frame. The field keeps its reference, which
        // Unity's overloaded null check then reports as null.
        if (expdScrollViewObj != null)
        {
            Destroy(expdScrollViewObj);
        }
    }

    //遠征引数用のオブジェクトを作る
    public void CreateExpeditionInfoObj(int selJrsID)
    {
        // A linear search over the areas, where the last matching id wins. selJrsID must match an
        // area id, because the index found is used directly below.
        int selJrsIndex = -1;

        for (int i = 0; i < Main.jrsData.area.Length; i++)
        {
            if (selJrsID == Main.jrsData.area[i].id)
            {
                selJrsIndex = i;
            }
        }

        // Each call instantiates a new object and replaces the stored reference, so
        // DeleteExpeditionInfoObj and Close reach only the latest one.
        expeditionInfoObj = Instantiate(expeditionInfoPrefab);
        expeditionInfoObj.name = "expeditionInfo";
        //遷移を越えて使うので、DontDestroyOnLoadする
        DontDestroyOnLoad(expeditionInfoObj);

        // Only the selectJrs child is filled here: the icon comes from the area icon path plus the
        // area's icon name, and the name gets a fixed suffix. The detail and reward children are
        // filled by RenewExpeditionInfo.
        for (int i = 0; i < expeditionInfoObj.transform.childCount; i++)
        {
            Transform t = expeditionInfoObj.transform.GetChild(i);

            if (t.name.Equals("selectJrs"))
            {
                for (int j = 0; j < t.transform.childCount; j++)
                {
                    Transform jrs = t.transform.GetChild(j);

                    if (jrs.name.Equals("jrsIcon"))
                    {
                        jrs.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(ASResDefine.AREA_ICON_IMG_PATH + Main.jrsData.area[selJrsIndex].icon);
                    }

                    if (jrs.name.Equals("jrsName"))
                    {
                        jrs.gameObject.GetComponent<TextMesh>().text = Main.jrsData.area[selJrsIndex].name + "管轄エリア";
                    }
                }
            }
        }
    }

    //遠征引数データを更新する
    public void RenewExpeditionInfo()
    {
        // Starts from a blank entry and takes the first list entry whose did equals the selected
        // id.
        List_Dispatch selectList_Dispatch = new List_Dispatch();

        for (int i = 0; i < Main.dispatchData.list_dispatch.Length; i++)
        {
            if (selectedExpeditionID == Main.dispatchData.list_dispatch[i].did)
            {
                selectList_Dispatch = Main.dispatchData.list_dispatch[i];
                break;
            }
        }


        // Nothing is written until CreateExpeditionInfoObj has made the info object.
        if (selectList_Dispatch != null && expeditionInfoObj != null)
        {
            for (int i = 0; i < expeditionInfoObj.transform.childCount; i++)
            {
                Transform t = expeditionInfoObj.transform.GetChild(i);

                if (t.name.Equals("infoDetail"))
                {
                    for (int j = 0; j < t.transform.childCount; j++)
                    {
                        Transform infoTrans = t.transform.GetChild(j);

                        if (infoTrans.name.Equals("mission_name"))
                        {
                            infoTrans.gameObject.GetComponent<TextMesh>().text = "任務名：\n" + selectList_Dispatch.name;
                        }

                        if (infoTrans.name.Equals("mission_outline"))
                        {
                            string outline = selectList_Dispatch.outline;
                            // A single line break goes after the 15th character, so a 20-character
                            // outline becomes 15 characters, a newline, then 5. Longer text gets
                            // no further breaks.
                            if (outline.Length > 15)
                            {
                                outline = outline.Insert(15, "\n");
                            }
                            infoTrans.gameObject.GetComponent<TextMesh>().text = "任務概要：\n" + outline;
                        }

                        if (infoTrans.name.Equals("mission_condition"))
                        {
                            // Builds the condition text from the total member count line, then
                            // num_sol and num_amr. Each of these two prints the no-requirement
                            // label when zero, or the number with the at-least suffix otherwise.
                            string conditionText = "任務条件： ";

                            conditionText += "[隊員数]" + selectList_Dispatch.num_all + "人以上\n";

                            conditionText += "[駐屯地娘]";
                            if (selectList_Dispatch.num_sol > 0)
                            {
                                conditionText += selectList_Dispatch.num_sol + "人以上 ";
                            }
                            else
                            {
                                conditionText += "指定なし ";
                            }

                            conditionText += "[武器娘]";
                            if (selectList_Dispatch.num_amr > 0)
                            {
                                conditionText += selectList_Dispatch.num_amr + "人以上\n";
                            }
                            else
                            {
                                conditionText += "指定なし\n";
                            }

                            // need is split on commas, and each entry adds the tag. Only the first
                            // entry adds text: its part after the colon, when it splits into
                            // exactly two pieces. For example, "a:X,b:Y" adds the tag twice and X
                            // once.
                            if (selectList_Dispatch.need != string.Empty)
                            {
                                string[] tmpNeeds = selectList_Dispatch.need.Split(',');
                                for (int k = 0; k < tmpNeeds.Length; k++)
                                {
                                    conditionText += "[指定]";
                                    if (k == 0)
                                    {
                                        string[] specify = tmpNeeds[k].Split(':');
                                        if (specify.Length == 2)
                                        {
                                            conditionText += specify[1];
                                        }
                                    }
                                }
                            }

                            infoTrans.gameObject.GetComponent<TextMesh>().text = conditionText;
                        }
                    }
                }

                if (t.name.Equals("reward"))
                {
                    for (int j = 0; j < t.transform.childCount; j++)
                    {
                        Transform rwdTrans = t.transform.GetChild(j);

                        if (rwdTrans.name.Equals("mission_reward"))
                        {
                            // Clears each child named rewardIcon_N where N is its index plus one,
                            // so the icons must sit in that order in the prefab to be cleared.
                            int i_count = 0;

                            //一度すべて消す
                            for (int k = 0; k < rwdTrans.transform.childCount; k++)
                            {
                                i_count = k + 1;
                                Transform rwd = rwdTrans.transform.GetChild(k);
                                if (rwd.name.Equals("rewardIcon_" + i_count))
                                {
                                    rwd.GetComponent<SpriteRenderer>().sprite = null;
                                }
                            }

                            // Icons fill slots in a fixed order (fuel, ammunition, steel, coin,
                            // item) and skip zero rewards, so shown icons pack from slot 1. For
                            // example, rwd_ful 0, rwd_amn 50, rwd_coin 10 and no items put
                            // ammunition in rewardIcon_1 and coin in rewardIcon_2. rwd_exp gets no
                            // icon.
                            i_count = 0;
                            if (selectList_Dispatch.rwd_ful > 0)
                            {
                                i_count++;
                                for (int k = 0; k < rwdTrans.transform.childCount; k++)
                                {
                                    Transform rwd = rwdTrans.transform.GetChild(k);

                                    if (rwd.name.Equals("rewardIcon_" + i_count))
                                    {
                                        rwd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_FUEL);
                                    }
                                }
                            }

                            if (selectList_Dispatch.rwd_amn > 0)
                            {
                                i_count++;
                                for (int k = 0; k < rwdTrans.transform.childCount; k++)
                                {
                                    Transform rwd = rwdTrans.transform.GetChild(k);

                                    if (rwd.name.Equals("rewardIcon_" + i_count))
                                    {
                                        rwd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_AMMUNITION);
                                    }
                                }
                            }

                            if (selectList_Dispatch.rwd_stl > 0)
                            {
                                i_count++;
                                for (int k = 0; k < rwdTrans.transform.childCount; k++)
                                {
                                    Transform rwd = rwdTrans.transform.GetChild(k);

                                    if (rwd.name.Equals("rewardIcon_" + i_count))
                                    {
                                        rwd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_STEEL);
                                    }
                                }
                            }

                            if (selectList_Dispatch.rwd_coin > 0)
                            {
                                i_count++;
                                for (int k = 0; k < rwdTrans.transform.childCount; k++)
                                {
                                    Transform rwd = rwdTrans.transform.GetChild(k);

                                    if (rwd.name.Equals("rewardIcon_" + i_count))
                                    {
                                        rwd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_COIN);
                                    }
                                }
                            }

                            // A single item icon stands for the whole rwd_item array, whatever its
                            // length.
                            if (selectList_Dispatch.rwd_item.Length > 0)
                            {
                                i_count++;
                                for (int k = 0; k < rwdTrans.transform.childCount; k++)
                                {
                                    Transform rwd = rwdTrans.transform.GetChild(k);

                                    if (rwd.name.Equals("rewardIcon_" + i_count))
                                    {
                                        rwd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(ASResDefine.EXPD_NODE_PANEL_IMG_PATH + ASResDefine.EXPD_RWD_ICON_IMG_ITEM);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //シーン遷移時に更新する項目
    public void RenewExpeditionInfoMoveScene()
    {
        // Uses the same lookup as RenewExpeditionInfo but rewrites only the outline line,
        // replacing it with the expected time from time_need.
        List_Dispatch selectList_Dispatch = new List_Dispatch();

        for (int i = 0; i < Main.dispatchData.list_dispatch.Length; i++)
        {
            if (selectedExpeditionID == Main.dispatchData.list_dispatch[i].did)
            {
                selectList_Dispatch = Main.dispatchData.list_dispatch[i];
                break;
            }
        }


        if (selectList_Dispatch != null && expeditionInfoObj != null)
        {
            for (int i = 0; i < expeditionInfoObj.transform.childCount; i++)
            {
                Transform t = expeditionInfoObj.transform.GetChild(i);

                if (t.name.Equals("infoDetail"))
                {
                    for (int j = 0; j < t.transform.childCount; j++)
                    {
                        Transform infoTrans = t.transform.GetChild(j);

                        if (infoTrans.name.Equals("mission_outline"))
                        {
                            infoTrans.gameObject.GetComponent<TextMesh>().text = "任務想定時間：\n" + ConvertTimeSpanToString(selectList_Dispatch.time_need);
                        }

                    }
                }

            }
        }
    }

    //遠征引数用のオブジェクトを消す
    public void DeleteExpeditionInfoObj()
    {
        if (expeditionInfoObj != null)
        {
            Destroy(expeditionInfoObj);
        }
    }

    //遠征ノードが押された時の処理
    public void SelectExpeditionNode(int selExpdID)
    {
        // The id is stored before the scroll view check, so the selection is kept even when no
        // list exists.
        this.selectedExpeditionID = selExpdID;

        if (expdScrollViewObj != null)
        {
            // The last matching index wins. The id must be in the list, since the index is used
            // below to read the state.
            int selExpdIndex = -1;
            
            for (int i = 0; i < Main.dispatchData.list_dispatch.Length; i++)
            {
                if (selExpdID == Main.dispatchData.list_dispatch[i].did)
                {
                    selExpdIndex = i;
                }
            }

            Transform t = expdScrollViewObj.transform.GetChild(0);

            if (t.name.Equals("Content"))
            {
                for (int j = 0; j < Main.dispatchData.list_dispatch.Length; j++)
                {
                    // Expects Content to hold a child for every list entry in list order, as
                    // CreateScrollView builds it.
                    Transform nodeTransform = t.transform.GetChild(j);
                    Transform nodeBtn = nodeTransform.transform.GetChild(0);

                    // false marks the chosen node, which is disabled with its selected image
                    // shown; every other node gets true and is re-prepared.
                    if (selExpdIndex == j)
                    {
                        nodeBtn.gameObject.GetComponent<ExpdNodeBtn>().SetEnable(false);
                    }
                    else
                    {
                        nodeBtn.gameObject.GetComponent<ExpdNodeBtn>().SetEnable(true);
                    }
                }
            }

            // A running expedition (state 3) has its confirm button removed. Any other state
            // creates the button if it is absent.
            if (Main.dispatchData.list_dispatch[selExpdIndex].state == 3)
            {
                DeleteConfirmExpeditionBtn();
            }
            else
            {
                CreateConfirmExpeditionBtn();
            }

            //遠征引数情報を更新する
            RenewExpeditionInfo();
        }
    }

    //親画面で出すボタンを作る
    public void CreateConfirmExpeditionBtn()
    {
        // At most one confirm button exists at a time, and it is parented to this view.
        if (this.confirmExpeditionBtnObj == null)
        {
            this.confirmExpeditionBtnObj = Instantiate(confirmExpeditionBtnPrefab);
            this.confirmExpeditionBtnObj.transform.SetParent(this.transform);
        }
    }

    //引き数渡しを使わない親画面で出すボタンを消す
    public void DeleteConfirmExpeditionBtn()
    {
        if (this.confirmExpeditionBtnObj != null)
        {
            Destroy(confirmExpeditionBtnObj);
        }
    }

    //スクロール速度を返す
    public Vector2 GetScrollViewVelocity()
    {
        // Returns zero when no scroll view exists, which ExpdNodeBtn reads as not dragging.
        Vector2 velocity = new Vector2();

        if (expdScrollViewObj != null)
        {
            velocity = expdScrollViewObj.GetComponent<ScrollRect>().velocity;
        }

        return velocity;
    }

    //選択したボタン情報を送る
    public void ActionSelBtn(int selBtn)
    {
        // Only forwards the code to the main view; ConfirmExpeditionBtn sends
        // EXPD_AREA_BTN_CONFIRM.
        Main.asstat = selBtn;
    }

    //時間(秒)を文字列に変換
    public string ConvertTimeSpanToString(int ts)
    {
        // Splits seconds into hours, minutes and seconds, each padded to two digits. For 3725:
        // h=1, m=(3725-3600)/60=2, s=3725-3720=5, giving 01:02:05. Hours are not capped, so 360000
        // gives 100:00:00.
        int h = (int)ts / 3600; ;
        int m = (int)(ts - h * 60 * 60) / 60;
        int s = (int)ts - (h * 60 * 60 + m * 60);

        string hh = h + "";
        string mm = m + "";
        string ss = s + "";

        if (h <= 9)
        {
            hh = "0" + hh;
        }

        if (m <= 9)
        {
            mm = "0" + mm;
        }

        if (s <= 9)
        {
            ss = "0" + ss;
        }

        return hh + ":" + mm + ":" + ss;
    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        // The base close runs first. Then the scroll view, the confirm button and the info object
        // kept across scenes are destroyed.
        base.Close();

        DeleteScrollView();
        DeleteConfirmExpeditionBtn();
        DeleteExpeditionInfoObj();
    }
}
