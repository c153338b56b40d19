/*
 * A bingo-panel button on the home screen. It fills itself from a PanelInfo, picks a destination
 * scene from the mission's action code, and starts loading that scene when clicked. Its child UI
 * parts are looked up by name on first use and cached. UpdateMission sets the visuals, the
 * permission flag and the destination. PermitBtn later turns clicking on only if permission was
 * granted. Update polls for clicks, runs the optional TransitionInit hook, and then asks HomeView
 * to load the chosen scene.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.GF;
using UnityEngine.UI;
using Quarotor.Foundation;

public class MissionBingoBtn : UGUIMenuButton
{
    #region パス地
    /// <summary>
    /// The sprite name is built as this prefix, then the panel index, then the suffix. For idx 3
    /// that gives "mis_bingo_shutter_no03_uper".
    /// </summary>
    private const string BingoNumImg = "mis_bingo_shutter_no0";
    private const string BingoNumImgSuffix = "_uper";
    #endregion

    #region メンバ変数
    #region テキスト
    /// <summary>
    /// ミッションテキスト
    /// </summary>
    private Text refMissionText;
    /// <summary>
    /// ミッションナンバー
    /// </summary>
    private Image refNumImg;
    /// <summary>
    /// ミッションの報酬画像
    /// </summary>
    private Image refMissionReward;
    /// <summary>
    /// 説明文
    /// </summary>
    private Text refRewardTxt;
    #endregion

    /// <summary>
    /// ボタンの上部
    /// </summary>
    private RectTransform refTopRect;
    /// <summary>
    /// ボタンの下部
    /// </summary>
    private RectTransform refBottomRect;

    /// <summary>
    /// 枠の画像データ
    /// </summary>
    private Image refFrameImage;

    /// <summary>
    /// 上部のシャッター画像
    /// </summary>
    private Image refShutterUp;
    /// <summary>
    /// 下部のシャッター画像
    /// </summary>
    private Image refShutterDown;

    /// <summary>
    /// メインのアニマー
    /// </summary>
    private Animator refAnimator;
    /// <summary>
    /// スタンプアニマター
    /// </summary>
    private Animator refStumpAnimator;

    /// <summary>
    /// バルーン画像
    /// </summary>
    private Image refBaloonImg;
    /// <summary>
    /// バルーン画像のアニマター
    /// </summary>
    private Animator refBaloonAnimator;
    /// <summary>
    /// バルーンのテキスト
    /// </summary>
    private Text refBaloonText;

    /// <summary>
    /// ホーム画面
    /// </summary>
    private HomeView main;
    /// <summary>
    /// Searches the scene for a GameObject named "HomeView" on first access and caches its HomeView
    /// component for later clicks.
    /// </summary>
    public HomeView Main
    {
        get
        {
            if ( main == null )
            {
                main = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            return main;
        }
    }
    /// <summary>
    /// ミッションポップアップ
    /// </summary>
    [HideInInspector]
    public MissionBingoPopup misPopup;
    
    /// <summary>
    /// 次シーンの名前
    /// </summary>
    private string transitionSceneName;

    /// <summary>
    /// パーミッション（？）
    /// </summary>
    public bool isPermit;

    #region アクション達
    /// <summary>
    /// 遷移を開始するタイミングで呼ばれる事があります
    /// </summary>
    public delegate void OnClickTransitionInit();

    /// <summary>
    /// An optional hook that Update calls just before it starts a scene load. UpdateMission sets it
    /// to OnClickSelectedUnit only for act 16.
    /// </summary>
    private OnClickTransitionInit transitionInit;
    public OnClickTransitionInit TransitionInit
    {
        get
        {
            return transitionInit;
        }
        set
        {
            transitionInit = value;
        }
    }
    #endregion

    #region ハッシュアニメーション関連
    /// <summary>
    /// The state names are hashed once per instance, so the Play calls below pass ints rather than
    /// rehashing strings.
    /// </summary>
    private readonly int HashOpenAnim = Animator.StringToHash("Open");
    private readonly int HashOpenedAnim = Animator.StringToHash("Opened");
    private readonly int HashStumpAnim = Animator.StringToHash("Stump");
    private readonly int HashIdolAnim = Animator.StringToHash("Idol");
    private readonly int HashUpDownAnim = Animator.StringToHash("UpDown");
    #endregion
    #endregion

    /// <summary>
    /// Clears permission and disables the button. UpdateMission must run after Start, or its
    /// permission setting for state 0 is wiped out here.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        isPermit = false;
        IsEnable = false;
    }

    #region プロパティ
    /// <summary>
    /// This and the properties below find a named child once and cache its component. MissionText,
    /// ShutterUp, NumImg and MissionReward search under TopRect, while ShutterDown and RewardTxt
    /// search under BottomRect.
    /// </summary>
    public RectTransform TopRect
    {
        get
        {
            if (refTopRect == null)
            {
                refTopRect = transform.FindChild("Top").GetComponent<RectTransform>();
            }
            return refTopRect;
        }
    }
    public RectTransform BottomRect
    {
        get
        {
            if ( refBottomRect == null )
            {
                refBottomRect = transform.FindChild("Bottom").GetComponent<RectTransform>();
            }
            return refBottomRect;
        }
    }
    public Text MissionText
    {
        get
        {
            if ( refMissionText == null )
            {
                refMissionText = TopRect.FindChild("MissionTxt").GetComponent<Text>();
            }
            return refMissionText;
        }
    }
    public Image ShutterUp
    {
        get
        {
            if ( refShutterUp == null )
            {
                refShutterUp = TopRect.FindChild("ShutterUp").GetComponent<Image>();
            }
            return refShutterUp;
        }
    }
    public Image NumImg
    {
        get
        {
            if ( refNumImg == null )
            {
                refNumImg = TopRect.FindChild("NumTop").GetComponent<Image>();
            }
            return refNumImg;
        }
    }
    public Image MissionReward
    {
        get
        {
            if ( refMissionReward == null )
            {
                refMissionReward = TopRect.FindChild("RewardImg").GetComponent<Image>();
            }
            return refMissionReward;
        }
    }
    public Image ShutterDown
    {
        get
        {
            if ( refShutterDown == null )
            {
                refShutterDown = BottomRect.FindChild("ShutterBottom").GetComponent<Image>();
            }
            return refShutterDown;
        }
    }
    public Text RewardTxt
    {
        get
        {
            if ( refRewardTxt == null )
            {
                refRewardTxt = BottomRect.FindChild("RewardTxt").GetComponent<Text>();
            }
            return refRewardTxt;
        }
    }
    /// <summary>
    /// Unlike the others, this reads the Animator on this button's own GameObject rather than on a
    /// child.
    /// </summary>
    public Animator MyAnimator
    {
        get
        {
            if ( refAnimator == null )
            {
                refAnimator = GetComponent<Animator>();
            }
            return refAnimator;
        }
    }
    public Animator StumpAnimator
    {
        get
        {
            if ( refStumpAnimator == null )
            {
                refStumpAnimator = transform.FindChild("Stump").GetComponent<Animator>();
            }
            return refStumpAnimator;
        }
    }
    public Image FrameImage
    {
        get
        {
            if ( refFrameImage == null )
            {
                refFrameImage = transform.FindChild("Shutterframe").GetComponent<Image>();
            }
            return refFrameImage;
        }
    }
    public Image BaloonImg
    {
        get
        {
            if ( refBaloonImg == null )
            {
                refBaloonImg = transform.FindChild("MisBaloon").GetComponent<Image>();
            }
            return refBaloonImg;
        }
    }
    /// <summary>
    /// The balloon's animator and text hang off BaloonImg, so the first access to either of them
    /// also resolves BaloonImg.
    /// </summary>
    public Animator BaloonAnimator
    {
        get
        {
            if ( refBaloonAnimator == null )
            {
                refBaloonAnimator = BaloonImg.GetComponent<Animator>();
            }
            return refBaloonAnimator;
        }
    }
    public Text BaloonText
    {
        get
        {
            if ( refBaloonText == null )
            {
                refBaloonText = BaloonImg.transform.FindChild("dispText").GetComponent<Text>();
            }
            return refBaloonText;
        }
    }
    #endregion

    #region ミッションデータのセット
    /// <summary>
    /// データアップデート処理
    /// </summary>
    /// <param name="info">パネルの情報</param>
    /// <param name="itemIcon">報酬のアイコン</param>
    public void UpdateMission( PanelInfo info, Sprite itemIcon, int panelID )
    {
        // Only state 0 sets isPermit to true. States 1 and 2 leave it at whatever value it already
        // holds. State 2 also jumps the main animator straight to the opened pose.
        switch (info.state)
        {
            case 0://ミッションリストにない = 許可する
                isPermit = true;
                break;
            case 1://達成してない = 許可しない
                break;
            case 2://達成してる = 開いた状態にする
                MyAnimator.Play(HashOpenedAnim);
                break;
        }
        // Clicking stays off after any update. PermitBtn is the only method here that switches it
        // back on.
        IsEnable = false;

        FrameImage.enabled = true;

        ShutterUp.enabled = true;
        // panelID indexes HMDefine.mbBtnColor, so it must lie within that array's range.
        ShutterUp.color = HMDefine.mbBtnColor[panelID];

        ShutterDown.enabled = true;
        ShutterDown.color = HMDefine.mbBtnColor[panelID];

        NumImg.enabled = true;
        // For example, idx 3 loads "Images/HomeView/MissionBingo/mis_bingo_shutter_no03_uper" from
        // Resources.
        NumImg.sprite = Resources.Load<Sprite>("Images/HomeView/MissionBingo/" + BingoNumImg + info.idx.ToString() + BingoNumImgSuffix);
        MissionText.text = info.title;

        MissionReward.enabled = true;
        MissionReward.sprite = itemIcon;

        // Maps the mission's action code to the scene that a click will open. Several codes share
        // one scene, such as 1, 2, 12 and 13 all going to AreaSelectView.
        switch (info.act)
        {
            case 1://出撃
            case 2://マス勝利
            case 12://mvp
            case 13://出撃（同一）
                transitionSceneName = "AreaSelectView";
                break;
            case 3://部隊情報
            case 4://rename
            case 5://リーダー
            case 6://unitsort
                transitionSceneName = "UnitOrganizationView";
                break;
            case 7://修復
                transitionSceneName = "RepairLineView";
                break;
            case 8://捜査
            case 9://sort
            case 10://equipsort
            case 11://deck
            case 15://一括
                transitionSceneName = "InvestigationView";
                break;
            case 14://マニューバ
                // misPopup must be assigned before act 14 arrives. Below user level 5, the button
                // points to AreaSelectView instead and shows an animated balloon hint.
                if (misPopup.UserLV < 5)
                {
                    transitionSceneName = "AreaSelectView";
                    BaloonImg.enabled = true;
                    BaloonText.enabled = true;
                    BaloonText.text = "出撃をして司令官レベルを5にしよう！ ";
                    BaloonAnimator.enabled = true;
                    BaloonAnimator.Play(HashUpDownAnim);
                }
                else
                {
                    transitionSceneName = "ManeuverView";
                }
                break;
            case 16://unitselect
                transitionSceneName = "UnitOrganizationView";
                // Makes the click first tell SceneLoader to start UnitOrganizationView in
                // selected-unit mode.
                TransitionInit = OnClickSelectedUnit;
                break;
            case 17://PVP開始
                transitionSceneName = "PVPView";
                break;
            // An unknown action code revokes permission, so PermitBtn will not enable this button.
            default:
                isPermit = false;
                break;
        }

        RewardTxt.text = info.rwd;
        // Keeps the button's own Image with all colour channels at 1 and an alpha of 0.004.
        GetComponent<Image>().color = new Color(1f , 1f , 1f , 0.004f );
    }
    #endregion

    #region オーバーライドメソッド
    protected override void Update()
    {
        base.Update();
        // When ClickAction reports a click, the hook runs first so any loader setting is in place
        // before loading begins. AreaSelectView has its own loader entry on HomeView, and every
        // other scene goes through LoadSceneEventStart with its name.
        if (ClickAction())
        {
            if (TransitionInit != null) { TransitionInit(); }
            if (transitionSceneName != "AreaSelectView") { Main.LoadSceneEventStart(transitionSceneName); }
            else { Main.LoadSceneAreaSelect(); }
        }
    }

    private void OnClickSelectedUnit()
    {
        // Consumed when UnitOrganizationView starts, which is why it is set through TransitionInit
        // before the load call.
        SceneLoader.Instance.uoStartFunction = UODef.UOFunction.selectedUnit;
    }

    #endregion

    #region 外部用アクセスメソッド
    /// <summary>
    /// 報酬画像を取得する
    /// </summary>
    /// <returns></returns>
    public Sprite RewardImg()
    {
        // Returns the icon most recently passed to UpdateMission.
        return MissionReward.sprite;
    }

    /// <summary>
    /// パネルが開くアニメーションを実行
    /// </summary>
    public void OpenPanelAnim()
    {
        // Plays the opening animation. UpdateMission's state 2 instead jumps directly to the
        // finished "Opened" state.
        MyAnimator.Play(HashOpenAnim);
    }

    /// <summary>
    /// スタンプのアニメを起動する
    /// true = 起動/false = 止まる
    /// </summary>
    /// <param name="isStart"></param>
    public void StartStumpAnim( bool isStart )
    {
        // Passing false does not pause the stamp animator. It switches it to the "Idol" state.
        if ( isStart )
        {
            StumpAnimator.Play(HashStumpAnim);
        }
        else
        {
            StumpAnimator.Play(HashIdolAnim);
        }
    }

    /// <summary>
    /// This only ever enables the button, and only when UpdateMission granted permission through
    /// state 0 with a known action code. It never disables the button.
    /// </summary>
    public void PermitBtn()
    {
        if (isPermit)
        {
            IsEnable = true;
        }
    }
    #endregion

}
