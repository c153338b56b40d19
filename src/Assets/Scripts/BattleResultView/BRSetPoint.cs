/*
 * Drives the PvP result panel. SetData fills the win/lose caption, the current and next class
 * images, the point labels and the per-bonus rows, and works out where counting starts and ends.
 * After StartPointUp, Update advances a step machine each frame. It counts the earned points up,
 * pauses, counts the total up, pauses again and finally sets brstat on the BattleResultView to 1.
 * StartClassUp plays the class animation, and CallBackChangeClass swaps in the next class image
 * and shows the reward message.
 */
using UnityEngine;

using Quarotor.Common.Network.CombatResult;
using Quarotor.Foundation;
using UnityEngine.UI;
using Quarotor.Common.Audio;

public class BRSetPoint : MonoBehaviour {
    #region state

    /// <summary>
    /// Step flow is None, BonusSet, BounusGet, Wait, TotalSet, TotalGet, Wait, Finish, then None
    /// again; Wait jumps to whatever nextStep holds.
    /// </summary>
    private enum GetPointStep {
        None,
        BonusSet,
        BounusGet,
        TotalSet,
        TotalGet,
        Finish,
        Wait,
    };

    #endregion

    private BattleResultView refbtlResultView;
    private Image refResultImg;
    private Image refClassChange;
    private Image refClassImg;
    private Image refClassOverlay;
    private Text refGetPoint;
    private Text refTotalPoint;
    private GameObject refEffClassUpObj;
    private Animation refClassUpAnim;
    private CustomInputManager inputManager;

    /// <summary>
    /// Looked up on Camera.main the first time and cached; each child reference below is likewise
    /// found by path once and cached.
    /// </summary>
    public BattleResultView BtlResultView {
        get {
            if (refbtlResultView == null) {
                refbtlResultView = Camera.main.GetComponent<BattleResultView>();
            }

            return refbtlResultView;
        }
    }

    public Image ResultImg {
        get {
            if (refResultImg == null) {
                refResultImg = transform.FindChild("Result/ResultImg").GetComponent<Image>();
            }

            return refResultImg;
        }
    }

    public Image ClassChange {
        get {
            if (refClassChange == null) {
                refClassChange = transform.FindChild("Class/ClassChange").GetComponent<Image>();
            }

            return refClassChange;
        }
    }

    public Image ClassImg {
        get {
            if (refClassImg == null) {
                refClassImg = transform.FindChild("Class/ClassImg").GetComponent<Image>();
            }

            return refClassImg;
        }
    }

    public Image ClassOverlay {
        get {
            if (refClassOverlay == null) {
                refClassOverlay = transform.FindChild("Class/ClassOverlay").GetComponent<Image>();
            }

            return refClassOverlay;
        }
    }

    public Text GetPoint {
        get {
            if (refGetPoint == null) {
                refGetPoint = transform.FindChild("Total/GetPoint").GetComponent<Text>();
            }

            return refGetPoint;
        }
    }

    public Text TotalPoint {
        get {
            if (refTotalPoint == null) {
                refTotalPoint = transform.FindChild("Total/TotalPoint").GetComponent<Text>();
            }

            return refTotalPoint;
        }
    }

    public GameObject EffClassUpObj {
        get {
            if (refEffClassUpObj == null) {
                refEffClassUpObj = transform.FindChild("Class/EffClassUp").gameObject;
            }

            return refEffClassUpObj;
        }
    }

    public Animation ClassUpAnim {
        get {
            if (refClassUpAnim == null) {
                refClassUpAnim = EffClassUpObj.transform.FindChild("anim1").GetComponent<Animation>();
            }

            return refClassUpAnim;
        }
    }

    [SerializeField]
    private Transform transDtlPointRoot;

    // Result
    [Header("Result")]
    [SerializeField]
    private Transform transResultImg;

    // Class
    [Header("Class")]
    [SerializeField]
    private Transform transClass;

    // Point
    [Header("Point")]
    [SerializeField]
    private Text lblEntryPoint;
    [SerializeField]
    private Text lblWinPoint;
    [SerializeField]
    private Text lblBonusPoint;

    // Reward
    [Header("Reward")]
    [SerializeField]
    private GameObject objRwdWindow;
    [SerializeField]
    private GameObject objReward;
    [SerializeField]
    private Image imgReward;
    [SerializeField]
    private Text lblReward;

    private AudioSource oneShotSE;

    // SE
    [Header("SE")]
    [SerializeField]
    private AudioClip soundScoreUp;
    [SerializeField]
    private AudioClip soundScoreUpFinish;

    private readonly int HashIDScaling = Animator.StringToHash("Scaling");
    private readonly int HashIDKomaAction = Animator.StringToHash("KomaAction");

    /// <summary>
    /// None makes Update do nothing, so counting waits for StartPointUp.
    /// </summary>
    private GetPointStep getPointStep = GetPointStep.None;
    private GetPointStep nextStep;

    /// <summary>
    /// elapsedTime is shared by PointUp and the Wait step, and is reset to 0 on entering each
    /// counting or waiting step.
    /// </summary>
    private int dispNum = 0;
    private float standByTime;
    private float elapsedTime = 0;

    /// <summary>
    /// Computed in SetData: the points earned this battle, the total to start counting from, and
    /// the total to end at.
    /// </summary>
    private int bonusPointSum = 0;
    private int totalStartNum = 0;
    private int totalPointSum = 0;

    [SerializeField]
    private Animator TotalPointAnimator;

    /// <summary>
    /// Set only when the class goes up; otherwise it stays 0 and CallBackChangeClass loads the
    /// class image at index 0.
    /// </summary>
    private int nextClassNum = 0;

    private CustomInputManager InputeManager {
        get {
            if (inputManager == null) {
                inputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
            }

            return inputManager;
        }
    }

    /// <summary>
    /// PvP結果の表示設定
    /// </summary>
    /// <param name="resData">結果データ</param>
    public void SetData(ResPVPResult resData) {
        // 勝敗画像の設定
        if (resData.isWin) {
            ResultImg.sprite = Resources.Load<Sprite>("Images/CombatView/Captions/Win");
        } else {
            ResultImg.sprite = Resources.Load<Sprite>("Images/CombatView/Captions/Lose");
        }


        // クラスの表示
        ClassChange.enabled = false;

        // Class numbers index PVPDef.ClassImgPathList directly, so they must lie within its range.
        ClassImg.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[resData.result.cls_now]);
        ClassOverlay.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[resData.result.cls_next]);

        // An is_up of 1 marks a class up and a value below 0 a class down; any other value leaves
        // ClassChange's sprite as the prefab set it, and ClassChange stays hidden here either way.
        if (resData.result.is_up == 1) {
            ClassChange.sprite = Resources.Load<Sprite>("Images/BattleResult/PointGet/class_up");
            nextClassNum = resData.result.cls_next;
        } else if (resData.result.is_up < 0) {
            ClassChange.sprite = Resources.Load<Sprite>("Images/BattleResult/PointGet/class_down");
        }

        lblEntryPoint.text = resData.point.entry.ToString("N0");
        lblWinPoint.text = resData.point.win.ToString("N0");
        lblBonusPoint.text = resData.point.bonus.ToString("N0");

        var prefab = Resources.Load<Transform>("Prefabs/BattleResult/DetailPoint");

        for (int i = 0; i < resData.point.dtl.Count; i++) {
            var bonusDtlPoint = Instantiate<Transform>(prefab);
            bonusDtlPoint.SetParent(transDtlPointRoot);
            bonusDtlPoint.localScale = Vector3.one;

            bonusDtlPoint.FindChild("BonusPointLabel").GetComponent<Text>().text = resData.point.dtl[i].name;
            bonusDtlPoint.FindChild("Point").GetComponent<Text>().text = resData.point.dtl[i].pt.ToString("N0");
        }

        // Example: entry 100, win 200 and bonus 50 give 350 earned; with a total of 1350, counting
        // starts from 1000, which is shown at once. The dtl rows are only displayed and do not
        // enter this sum.
        bonusPointSum = resData.point.win + resData.point.bonus + resData.point.entry;
        totalPointSum = resData.point.total;
        totalStartNum = totalPointSum - bonusPointSum;

        TotalPoint.text = totalStartNum.ToString("N0");
    }

    /// <summary>
    /// ポイント加算開始
    /// </summary>
    public void StartPointUp() {
        // ボーナス加算から開始
        getPointStep = GetPointStep.BonusSet;

        // ボーナスが無い場合
        if (bonusPointSum == 0) {
            // 合計加算へ
            getPointStep = GetPointStep.TotalGet;

            // 0を表示
            GetPoint.text = "0";
        }
    }

    /// <summary>
    /// クラスアップ演出開始
    /// </summary>
    public void StartClassUp() {
        EffClassUpObj.SetActive(true);

        GetComponent<Animator>().Play(HashIDKomaAction);
    }

    void Update() {
        GetPointPerform();
    }

    /// <summary>
    /// ポイント加算演出
    /// </summary>
    private void GetPointPerform() {
        // Each frame handles one step; a step that ends changes getPointStep so the next frame
        // runs the following step.
        switch (getPointStep) {
        // ボーナス加算準備
        case GetPointStep.BonusSet:
            // SE
            oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(soundScoreUp);

            elapsedTime = 0;
            getPointStep = GetPointStep.BounusGet;
            break;

        // ボーナス加算
        case GetPointStep.BounusGet:
            // Counts from the elapsedTime reset in BonusSet; e.g. after 0.5 s of a 350-point
            // bonus, PointUp returns 175.
            dispNum = PointUp(0, bonusPointSum);

            if (dispNum >= bonusPointSum) {
                // SE
                oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(soundScoreUpFinish);

                // 待機後に合計加算へ
                getPointStep = GetPointStep.Wait;
                nextStep = GetPointStep.TotalSet;

                elapsedTime = 0;
                // Pauses 0.7 s before the total count; the Wait step then moves to nextStep.
                standByTime = 0.7f;
            }

            GetPoint.text = dispNum.ToString("N0");
            break;

        // 合計加算準備
        case GetPointStep.TotalSet:
            // SE
            oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(soundScoreUp);

            elapsedTime = 0;
            getPointStep = GetPointStep.TotalGet;
            break;

        // 合計加算
        case GetPointStep.TotalGet:
            // Counts from totalStartNum to totalPointSum over one second. When StartPointUp jumps
            // straight here because nothing was earned, the two are equal, so the first frame ends
            // the count at once, with no start sound since TotalSet is skipped.
            dispNum = PointUp(totalStartNum, totalPointSum);

            if (dispNum >= totalPointSum) {
                // SE
                oneShotSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(soundScoreUpFinish);

                getPointStep = GetPointStep.Wait;
                elapsedTime = 0;
                standByTime = 0.7f;
                nextStep = GetPointStep.Finish;

                TotalPointAnimator.Play(HashIDScaling);
            }

            TotalPoint.text = dispNum.ToString("N0");
            break;

        // 待機
        case GetPointStep.Wait:
            elapsedTime += Time.deltaTime;

            // The test is strictly greater than standByTime, so a tap that sets elapsedTime to 90
            // ends the wait on the next frame.
            if (elapsedTime > standByTime) {
                getPointStep = nextStep;
            }
            break;

        // 終了
        case GetPointStep.Finish:
            // Returning to None stops the machine, so brstat is set only once.
            getPointStep = GetPointStep.None;

            // 次の演出へ
            BtlResultView.brstat = 1;
            break;
        }

        // タッチでスキップ
        if (InputeManager.GetSingleTouchUp()) {
            // A tap pushes elapsedTime far past both the one-second count and the 0.7 s wait. On
            // the next frame this either completes the current count at its target or ends the
            // wait. The check runs after the switch, so it takes effect on the following frame.
            elapsedTime = 90;

            if (oneShotSE != null) {
                // Destroying the sound's object cuts the playing count sound short.
                Destroy(oneShotSE.gameObject);
            }
        }
    }

    /// <summary>
    /// クラス変更時のコールバック
    /// </summary>
    public void CallBackChangeClass() {
        // Uses the nextClassNum that SetData saved when is_up was 1.
        ClassImg.sprite = Resources.Load<Sprite>(PVPDef.ClassImgPathList[nextClassNum]);

        // ジングル再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(GenAudioRes.JingleClip.ClassUp);

        ClassChange.enabled = true;

        // Moves the result caption and the class image to positions from BRDefine for the rank-up
        // layout.
        transResultImg.localPosition = BRDefine.RankUpResultImgPos;
        transClass.localPosition = BRDefine.RankUpClassPos;

        objReward.SetActive(true);
        // Only the first entry of rwd is named in the message; with no rewards, the reward window
        // and its label and icon are hidden instead.
        if (BtlResultView.pvpResultData.rwd.Count > 0) {
            // 報酬メッセージ
            lblReward.text = "クラスアップ報酬:\n『" + BtlResultView.pvpResultData.rwd[0].name + "』が報酬に送られました。";
            // 報酬アイコン
            imgReward.sprite = BtlResultView.SpriteClassUpItem;
        } else {
            // 報酬なし
            objRwdWindow.SetActive(false);
            lblReward.enabled = false;
            imgReward.enabled = false;
        }
    }

    /// <summary>
    /// 加算中のポイントを算出
    /// </summary>
    /// <param name="startValue">加算開始値</param>
    /// <param name="achievedValue">加算後の値</param>
    /// <param name="waitTime">加算にかける時間(秒)</param>
    /// <returns>現在のポイント</returns>
    private int PointUp(int startValue,  int achievedValue, float waitTime = 1.0f) {
        elapsedTime += Time.deltaTime;

        // Progress is linear: with elapsedTime 0.5, waitTime 1, start 1000 and target 1350, value
        // is 0.5 × 350 = 175, then 1175 after adding the start. The cast truncates, and once
        // elapsedTime passes waitTime the result is clamped to the target.
        int value = (int)((elapsedTime / waitTime) * (achievedValue - startValue));

        // 開始値を加える
        value += startValue;

        if (value > achievedValue) {
            return achievedValue;
        }

        return value;
    }
}
