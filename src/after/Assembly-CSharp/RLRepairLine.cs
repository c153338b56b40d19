/*
 * Builds and drives the display of one repair line. PrepareLine creates an unpurchased or
 * purchased line prefab based on the line's state (0 not purchased, 1 purchased, 2 repairing, 3
 * reviving). FactorySet then adds the wall sprite and, for purchased lines, the robot-arm prefab.
 * Child widgets are found lazily by fixed paths under the created line object, so they work only
 * after PrepareLine has run. Update counts repairLeftTime down each frame while isReparingLine is
 * set and refreshes the time text and HP gauge; at the end it plays a voice or jingle and a
 * finishing line animation. SetStart, SetFastStart and SetAddLine reload this line's entry from
 * the shared JSON data held by RepairLineView.
 */
using UnityEngine;
using UnityEngine.UI;
public class RLRepairLine : MonoBehaviour
{
    const float FastRepairLeftTime = (float)3.0;            // 高速修復時の緑バーの時間
    const float ReviveMaxTime = (float)(60.0 * 60.0 * 24.0);   // 復活は24h

    /// <summary>
    /// Offset added to the revive progress fraction in ChangeSDColor. At the start of a full 24 h
    /// revive the grey level is 0.32549, and it reaches 1.0 once about 28,122 s (0.32549 × 86,400)
    /// remain.
    /// </summary>
    const float SDColorGap = 0.32549f;

    const float FaceColorStart = (float)0.05; // (255*0.05)

    // 初期盤ロードされたデータを元にライン作ります
    [SerializeField]
    private GameObject notPurchasedPrefab;
    [SerializeField]
    private GameObject purchasedPrefab;

    private GameObject lineObj;
    /// <summary>
    /// Unit data for this line, taken from lineInfo.repair_mem in PrepareLine or from the JSON line
    /// entry in SetStart and SetFastStart. The face, name and SD setters read it, so it must be
    /// assigned before RepairingUnitSet runs.
    /// </summary>
    private RepairMem repairingUnit;

   [HideInInspector]public Lines lineInfo;
    
    // ライン作成完了したのかどうか
   [HideInInspector] public bool isPrepare = false;

    // 演出開始前にtrue、演出の開始時を待ちます。遅延実行対応
   [HideInInspector] public bool isStartRepairing = false;

    // 高速修復フラグ
    [HideInInspector] public bool isFastRepair = false;

    // 一定間隔でupdateの時に更新をかける
    private bool isReparingLine = false;
    /// <summary>
    /// Seconds left on the current repair or revive. TimeSet loads it from lineInfo.time, and
    /// Update lowers it until it drops below 1.
    /// </summary>
    private float repairLeftTime;
    #region Property
    public float RepairLeftTime{ get{ return repairLeftTime;} }

    /// <summary>
    /// Each getter below finds its child by a fixed path under lineObj on first use and caches it,
    /// so lineObj must already exist from PrepareLine or the lookup throws. Unity's == treats
    /// destroyed objects as null, so a cached reference is looked up again once its object has
    /// actually been destroyed.
    /// </summary>
    private Text refTimeText;
    public Text RepairTimeText{
        get{
            if (refTimeText == null) {
                refTimeText = lineObj.transform.FindChild ("RepairInfomation/CharacterInfo/RepairTime").GetComponent<Text> ();
            }
            return refTimeText;
        }
    }

    private Image refFace;
    public Image UnitFaceImage{
        get{
            if (refFace == null) {
                refFace = lineObj.transform.FindChild ("RepairInfomation/CharacterInfo/Face").gameObject.GetComponent<Image> ();
            }
            return refFace;
        }
    }

    private Text refUnitName;
    public Text UnitNameText{
        get{
            if (refUnitName == null) {
                refUnitName = lineObj.transform.FindChild ("RepairInfomation/CharacterInfo/Name").gameObject.GetComponent<Text> ();
            }
            return refUnitName;
        }
    }
   
    private GameObject refCharacterInfo;
    public GameObject CharacterInfoObj{
        get{
            if (refCharacterInfo == null) {
                refCharacterInfo = lineObj.transform.FindChild ("RepairInfomation/CharacterInfo").gameObject;
            }
            return refCharacterInfo;
        }
    }

    private GameObject refBorderRight;
    public GameObject BorderRightObj{
        get{
            if (refBorderRight == null) {
                refBorderRight = lineObj.transform.FindChild ("RepairInfomation/BorderLeft/BorderRight").gameObject;
            }
            return refBorderRight;
        }
    }
   
    private GameObject refSDChara;
    public GameObject SDCharaObj{
        get{
            if (refSDChara == null) {
                refSDChara = lineObj.transform.FindChild ("RepairInfomation/RepairCharaSD").gameObject;
            }

            return refSDChara;
        }
    }

    private Image refSDCharaImage;
    public Image SDCharaImage{
        get{
            if (refSDCharaImage == null) {
                refSDCharaImage = SDCharaObj.GetComponent<Image> ();
            }
            return refSDCharaImage;
        }
    }

    private RLRepairHPGuege refSDCharaHP;
    public RLRepairHPGuege SDCharaHP{
        get{
            if (refSDCharaHP == null) {
                refSDCharaHP = SDCharaObj.transform.FindChild ("HpBar").GetComponent<RLRepairHPGuege>();
            }
            return refSDCharaHP;
        }
    }

    private Image refWall;
    public Image WallImage{
        get{
            if (refWall == null) {
                refWall = lineObj.transform.FindChild ("Factory/Wall").gameObject.GetComponent<Image> ();
            }  
            return refWall;
        }
    }
   
    private RLLineMove refLineMove;
    public RLLineMove LineMove{
        get{
            // The component is cached only when lineObj has one; otherwise null is returned, which
            // SetStart and SetFastStart check before starting animations.
            if (refLineMove == null && lineObj.GetComponent<RLLineMove> () != null) {
                refLineMove = lineObj.GetComponent<RLLineMove> ();
            }

            return refLineMove;
        }
    }
   
    private RepairLineView refLineView;
    public RepairLineView LineView{
        get{
            if (refLineView == null) {
                // Found by scene object name, so an object named MainCamera that carries
                // RepairLineView must exist.
                refLineView = GameObject.Find ("MainCamera").gameObject.GetComponent<RepairLineView> ();
            }

            return refLineView;
        }
    }
 
    private RLRepairFactory refRepairFactory;
    public RLRepairFactory RepairFactory{
        get{
            if (refRepairFactory == null) {
                // The factory component sits on this line's parent, so the line must be parented
                // under it.
                refRepairFactory = this.transform.parent.gameObject.GetComponent<RLRepairFactory> ();
            }

            return refRepairFactory;
        }
    }
    #endregion

    #region ロボット関連 
    private Image refDummySDChara1Image;
    public Image DummySDChara1Image{
        get{
            // Guarded on robotArmsObj because the arms exist only after FactorySet has run for a
            // purchased line; before that, null is returned.
            if (refDummySDChara1Image == null && robotArmsObj != null) {
                refDummySDChara1Image = robotArmsObj.transform.FindChild ("RobotArm1/DummyCharaRefrect").GetComponent<Image> ();
            }
            return refDummySDChara1Image;
        }
    }

    private Image refDummySDChara2Image;
    public Image DummySDChara2Image{
        get{
            if (refDummySDChara2Image == null && robotArmsObj != null) {
                refDummySDChara2Image = robotArmsObj.transform.FindChild ("RobotArm2/DummyCharaRefrect").GetComponent<Image> ();
            }
            return refDummySDChara2Image;
        }
    }


    // ロボットアーム.1関連

    private Image refHeadRefrect1;
    /// <summary>
    /// These arm getters need robotArmsObj to be set. LaserColorChange, where this class reads
    /// them, is called only after SDUnitSet has checked that robotArmsObj is not null.
    /// </summary>
    public Image HeadRefrect1{
        get{
            if (refHeadRefrect1 == null) {
                refHeadRefrect1 = robotArmsObj.transform.FindChild ("RobotArm1/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/robotarm_head_active_reflectedlight").GetComponent<Image>();
            }
            return refHeadRefrect1;
        }
    } 



    private Image refArm1Laser1;
    public Image Arm1Laser1{
        get{
            if(refArm1Laser1 == null){
                refArm1Laser1 = robotArmsObj.transform.FindChild ("RobotArm1/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/shuri_anim_parts_1").GetComponent<Image>();
            }
            return refArm1Laser1;
        }
    } 

    private Image refArm1Laser2;
    public Image Arm1Laser2{
        get{
            if(refArm1Laser2 == null){
                refArm1Laser2 = robotArmsObj.transform.FindChild ("RobotArm1/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/shuri_anim_parts_2").GetComponent<Image>();
            }
            return refArm1Laser2;
        }
    }

    private Image refArm1Laser3;
    public Image Arm1Laser3{
        get{
            if(refArm1Laser3 == null){
                refArm1Laser3 = robotArmsObj.transform.FindChild ("RobotArm1/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/shuri_anim_parts_3").GetComponent<Image>();
            }
            return refArm1Laser3;
        }
    }


    // ロボットアーム.2関連

    private Image refHeadRefrect2;
    public Image HeadRefrect2{
        get{
            if (refHeadRefrect2 == null) {
                refHeadRefrect2 = robotArmsObj.transform.FindChild ("RobotArm2/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/robotarm_head_active_reflectedlight").GetComponent<Image>();
            }
            return refHeadRefrect2;
        }
    }


    private Image refArm2Laser1;
    public Image Arm2Laser1{
        get{
            if (refArm2Laser1 == null) {
                refArm2Laser1 = robotArmsObj.transform.FindChild ("RobotArm2/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/shuri_anim_parts_1").GetComponent<Image> ();
            }
            return refArm2Laser1;
        }
    }

    private Image refArm2Laser2;
    public Image Arm2Laser2{
        get{
            if (refArm2Laser2 == null) {
                refArm2Laser2 = robotArmsObj.transform.FindChild ("RobotArm2/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/shuri_anim_parts_2").GetComponent<Image> ();
            }
            return refArm2Laser2;
        }
    }

    private Image refArm2Laser3;
    public Image Arm2Laser3{
        get{
            if (refArm2Laser3 == null) {
                refArm2Laser3 = robotArmsObj.transform.FindChild ("RobotArm2/RobotArm_Arm2/RobotArm_Arm1/RobotArm_Head/shuri_anim_parts_3").GetComponent<Image> ();
            }
            return refArm2Laser3;
        }
    }
 
   [HideInInspector] public GameObject robotArmsObj;
   [HideInInspector] public Animator robotArm1Anim;
   [HideInInspector] public Animator robotArm2Anim;
    #endregion

    /// <summary>
    /// Holds the 1-based idx from the line data; ReleaceLine converts it to a 0-based index for the
    /// factory.
    /// </summary>
    [HideInInspector]public int myLineIDX = 0;

    // 高速修復テンポアップ演出時に何度も処理しないようにする
    [HideInInspector] public bool isOnce = false;
    /// <summary>
    /// Multiplier applied to deltaTime during a fast repair, computed once when isOnce is false.
    /// </summary>
    float adjustTIme = 0.0f;

   /// <summary>
   /// The state switch picks the prefab. States 2 and 3 also load the unit and start the countdown
   /// at once. isPrepare is raised only after FactorySet has added the wall and arms.
   /// </summary>
   public void PrepareLine (Lines lineInfomation)
    {
        lineInfo = lineInfomation;

        switch (lineInfomation.state) {
            case 0:
                #region ライン未解放
                lineObj = Instantiate (notPurchasedPrefab) as GameObject;
                lineObj.transform.SetParent (this.transform, false);

                if (lineInfomation.idx == 4 && LineView.ReadWriteJSON ().repair_info.lines [2].state == 0) {
                    // line3が未解放の状態であれば、
                    // Line3解放可能までlockさせる
                    lineObj.transform.FindChild ("AddLinedButtun").GetComponent<RLAddLineBtn> ().SetLockBtn (false);
                }

                break;
                #endregion
            case 1:
                #region ライン解放済み
                lineObj = Instantiate (purchasedPrefab) as GameObject;
                lineObj.transform.SetParent (this.transform, false);
                break;
                #endregion
            case 2:
                #region 修復中
                lineObj = Instantiate (purchasedPrefab) as GameObject;
                lineObj.transform.SetParent (this.transform, false);

                // RepairingUnitSet runs before FactorySet, so on a fresh line its SDUnitSet call
                // finds no robot arms and skips the laser colours. FactorySet later calls
                // SDUnitSet with the real state once the arms exist.
                LineMove.StartLineAnim (2);
                repairingUnit = lineInfomation.repair_mem;

                isReparingLine = true;
                isStartRepairing = true;

                RepairingUnitSet ();
                break;
                #endregion
            case 3:
                #region 復活中
                lineObj = Instantiate (purchasedPrefab) as GameObject;
                lineObj.transform.SetParent (this.transform, false);

                LineMove.StartLineAnim (2);
                repairingUnit = lineInfomation.repair_mem;
 
                isReparingLine = true;
                isStartRepairing = true;

                RepairingUnitSet ();
                break;
                #endregion
            default:
                break;
        }

        myLineIDX = lineInfo.idx;

        FactorySet (lineInfo);
        isPrepare = true;
    }

    void FactorySet (Lines lineInfomation)
    {
        // LineWallPath and RobotArmPrefab are indexed by idx - 1, so idx must start at 1; idx 1
        // uses entry 0.
        WallImage.sprite = Resources.Load<Sprite>(RLDefine.LineWallPath[lineInfomation.idx - 1]);

        // Unpurchased lines get only the wall and no arms, so robotArmsObj stays null for them.
        if (lineInfomation.state == 0) {
            return;
        }

        GameObject robotArmsObjPrefab = (GameObject)Resources.Load (RLDefine.RobotArmPrefab [lineInfomation.idx - 1]);
        robotArmsObj = Instantiate (robotArmsObjPrefab) as GameObject;
        robotArmsObj.transform.SetParent (lineObj.transform, false);

        robotArm1Anim = robotArmsObj.transform.FindChild ("RobotArm1").gameObject.GetComponent<Animator>();
        robotArm2Anim = robotArmsObj.transform.FindChild ("RobotArm2").gameObject.GetComponent<Animator>();

        // Reads the field lineInfo, which PrepareLine assigned from the same argument just before
        // calling this.
        switch (lineInfo.state) {
            case 2:
            case 3:
                SDUnitSet (lineInfo.state);
                break;
        }
    }

    void UnitFaceSet ()
    {
        UnitFaceImage.sprite = RLResourceManager.Instance.GetBannerSprite (repairingUnit.cid , repairingUnit.hp , repairingUnit.hp_max);
    }

    void UnitNameSet ()
    {
        UnitNameText.text = repairingUnit.nickname;
    }

    void SDUnitSet (int lineState = 0)
    {
        SDCharaImage.sprite = RLResourceManager.Instance.GetSDSprite (repairingUnit.cid);
        SDCharaImage.color = new Color (255, 255, 255);
        if (robotArmsObj != null) {
            DummySDChara1Image.sprite = SDCharaImage.sprite;
            DummySDChara2Image.sprite = SDCharaImage.sprite;

            LaserColorChange (lineState);
        }
    }

    void TimeSet ()
    {
        repairLeftTime = lineInfo.time;
    }

    public void DispTime(float time)
    {
        if (RepairTimeText != null) {
            // The cast truncates, so 59.9 s is shown as 59 s.
            RepairTimeText.text = RepairLineView.ConvertTimeSpanToString ((int)time);
        }
    }
   
    /// <summary>
    /// 演出を開始させる
    /// </summary>
    public void SetStart (int lineNum)
    {
        // lineNum is a 0-based index into repair_info.lines. RepairingUnitSet resets
        // repairLeftTime from the reloaded entry's time, and setting isReparingLine lets the next
        // Update start counting down alongside animation 1.
        if (LineMove != null) {

            isPrepare = false;
            isReparingLine = true;

            lineInfo = LineView.ReadWriteJSON ().repair_info.lines [lineNum];
            repairingUnit = LineView.ReadWriteJSON().repair_info.lines[lineNum].repair_mem;

            RepairingUnitSet();
            LineMove.StartLineAnim(1);
        }
    }

    public void SetFastStart(int lineNum)
    {
        if (LineMove != null)
        {

            // Same setup as SetStart, but it ends with the fast animation 4; isFastRepair is not
            // set here.
            isPrepare = false;
            isReparingLine = true;

            lineInfo = LineView.ReadWriteJSON().repair_info.lines[lineNum];
            repairingUnit = LineView.ReadWriteJSON().repair_info.lines[lineNum].repair_mem;

            RepairingUnitSet();
            SetFast();
        }
    }

    public void SetFast()
    {
        LineMove.StartLineAnim(4);
    }

    void RepairingUnitSet ()
    {
        UnitFaceSet ();
        UnitNameSet ();
        SDUnitSet ();
        TimeSet ();

        // The HP gauge gets the unit's hp, the line rate, the remaining time and hp_max; Update
        // then passes it the remaining time each frame through SetTime.
        SDCharaHP.SetHP (lineInfo.repair_mem.hp,  lineInfo.rate, lineInfo.time,lineInfo.repair_mem.hp_max);

    }

    #region 更新
    void Update(){
        if (isReparingLine) {
            // Completion triggers below 1 s, where the truncated display would already read 0 (0.8
            // s shows 0). Clearing isReparingLine makes this branch run once. isFastRepair selects
            // finishing animation 5 instead of 3 and is then cleared.
            if (repairLeftTime < 1.0f) {
                DispTime (0.0f);
                SDCharaHP.SetTime (0.0f);
                isReparingLine = false;
                switch (lineInfo.state) {
                case 2:
                    LineView.DoVoice (RLResourceManager.Instance.GetUnitVoice (lineInfo.repair_mem.cid, VoiceDef.VoiceType._repair_fast));
                    break;
                case 3:
                    LineView.DoJingle ();
                    break;
                }

                if (isFastRepair) {
                    LineMove.StartLineAnim (5);
                } else {
                    LineMove.StartLineAnim (3);
                }

                isFastRepair = false;
            } else {

                if (isFastRepair) {
                    if (!isOnce) {
                        // The scale drains the remaining time in FastRepairLeftTime seconds. With
                        // 600 s left it is 200, so each real second removes 200 and the line ends
                        // after about 3 s. This class never clears isOnce, so the first scale
                        // stays until other code resets it.
                        adjustTIme = repairLeftTime / RLRepairLine.FastRepairLeftTime;
                        isOnce = true;
                    }
                    repairLeftTime -= (Time.deltaTime  % 60) * adjustTIme;
                } else {
                    // For any frame shorter than 60 s, the modulo leaves deltaTime unchanged.
                    repairLeftTime -= Time.deltaTime  % 60;
                }

                switch (lineInfo.state) {
                    case 3:
						// Only reviving lines (state 3) brighten their SD and face images over
						// time.
						ChangeSDColor ();

                        break;

                    default:
                        break;
                }

                SDCharaHP.SetTime (repairLeftTime);

                DispTime (repairLeftTime);
            }
        }
    }
    #endregion
    #region 発注系

    public void SetAddLine ()
    {

        // Detaching first takes the old line object out from under this transform while
        // PrepareLine builds the new one; the old object is destroyed afterwards.
        this.transform.DetachChildren ();
        if (lineInfo.idx == 3) {
            //line3を配置したらline4の追加ボタンのロックを解除させる
            this.transform.parent.FindChild ("RepairLine4/NotPurchasedLine(Clone)/AddLinedButtun").GetComponent<RLAddLineBtn> ().SetLockBtn (true);
        }
        Destroy (lineObj);
        // Marks the line as purchased (state 1) in the shared JSON before lineInfo is reloaded, so
        // PrepareLine builds the purchased prefab and FactorySet adds the robot arms.
        LineView.ReadWriteJSON ().repair_info.lines [lineInfo.idx - 1].state = 1;
        int idx = lineInfo.idx;
        lineInfo = LineView.ReadWriteJSON ().repair_info.lines [idx - 1];
        PrepareLine (lineInfo);

        // Destroy takes effect at the end of the frame, so the cached WallImage of the old object
        // still counts as alive and FactorySet set its sprite. This line sets the wall on the new
        // purchased object by path.
        this.transform.FindChild ("PurchasedLine(Clone)/Factory/Wall").GetComponent<Image> ().sprite = Resources.Load<Sprite> (RLDefine.LineWallPath [lineInfo.idx - 1]);
    }
     
    // 開放演出終了!リリース作業!
    public void ReleaceLine()
    {
        // myLineIDX is 1-based, so the factory receives the 0-based line index.
        RepairFactory.LineUnitLeftUpdate (myLineIDX - 1);
        lineInfo.state = 1;
    }
    #endregion
    #region 色変更系

    /// <summary>
    ///　修復中・復活中にSD色反転させる
    /// </summary>
    void ChangeSDColor ()
    {
        // Brightness rises linearly with revive progress: 0.32549 with 86,400 s left, 0.82549 with
        // 43,200 s left, and above 1 once fewer than about 28,122 s remain.
        float color = (ReviveMaxTime - repairLeftTime)/ReviveMaxTime + SDColorGap ;
        SDCharaImage.color = new Color (color,color,color);

        // The face uses the same formula, so both images brighten together.
        float face = (ReviveMaxTime - repairLeftTime) / ReviveMaxTime + SDColorGap;
        UnitFaceImage.color = new Color (face, face, face);
    }
 
    void LaserColorChange(int lineState = 0)
    {
        // ラインのレーザの色変更
        Color tmpLaserColor;

        // Repair colours and sprites apply only on tab 0 with a state other than 3. A reviving
        // line or any other tab gets the revival set. Calls from RepairingUnitSet pass the default
        // state 0, so for them only the tab decides.
        if (LineView.currentTabNo == 0 && lineState != 3) {

            tmpLaserColor = RLDefine.RepairSDColor;
        } else {
            tmpLaserColor = RLDefine.RevivalSDColor;
        }
        DummySDChara1Image.color = tmpLaserColor;
        DummySDChara2Image.color = tmpLaserColor;

        //アーム発光色
        if (LineView.currentTabNo == 0 && lineState != 3) {
          
            tmpLaserColor = RLDefine.RepairArmColor;
        } else {
            tmpLaserColor = RLDefine.RevivalArmColor;

        }
        HeadRefrect1.color = tmpLaserColor;
        HeadRefrect2.color = tmpLaserColor;

        if (LineView.currentTabNo == 0 && lineState != 3) {
            // アームのレーザ切り替え
            Arm1Laser1.sprite = Resources.Load <Sprite>("Images/RepairLineView/RobotArms/shuri_anim_parts_1");
            // The same three plain sprites go to both arms in the repair case; the revival branch
            // loads the "b" sprites instead.
            Arm1Laser2.sprite = Resources.Load <Sprite>("Images/RepairLineView/RobotArms/shuri_anim_parts_2");
            Arm1Laser3.sprite = Resources.Load <Sprite>("Images/RepairLineView/RobotArms/shuri_anim_parts_3");
            Arm2Laser1.sprite = Resources.Load <Sprite>("Images/RepairLineView/RobotArms/shuri_anim_parts_1");
            Arm2Laser2.sprite = Resources.Load <Sprite>("Images/RepairLineView/RobotArms/shuri_anim_parts_2");
            Arm2Laser3.sprite = Resources.Load <Sprite>("Images/RepairLineView/RobotArms/shuri_anim_parts_3");
        } else {
            // アームのレーザ切り替え
            Arm1Laser1.sprite = Resources.Load<Sprite> ("Images/RepairLineView/RobotArms/shuri_anim_parts_1b");
            Arm1Laser2.sprite = Resources.Load<Sprite> ("Images/RepairLineView/RobotArms/shuri_anim_parts_2b");
            Arm1Laser3.sprite = Resources.Load<Sprite> ("Images/RepairLineView/RobotArms/shuri_anim_parts_3b");
            Arm2Laser1.sprite = Resources.Load<Sprite> ("Images/RepairLineView/RobotArms/shuri_anim_parts_1b");
            Arm2Laser2.sprite = Resources.Load<Sprite> ("Images/RepairLineView/RobotArms/shuri_anim_parts_2b");
            Arm2Laser3.sprite = Resources.Load<Sprite> ("Images/RepairLineView/RobotArms/shuri_anim_parts_3b");
        }
    }
    #endregion
}
