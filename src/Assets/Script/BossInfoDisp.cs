/*
 * Shows one boss's HP gauge and recovery countdown, using the UI children of its own object.
 * SetInfo stores the boss's hex ID and remaining HP, draws the gauge and then hides every child;
 * the owner later shows or hides them based on the current selection. SetLeftTime starts a
 * countdown that Update lowers each frame and prints as hh:mm:ss. Once the countdown drops below
 * zero, the text switches to the recovered message and the gauge refills to full.
 */
using UnityEngine;

public class BossInfoDisp : MonoBehaviour {
    /** ゲージの最大 */
    public const float BOSS_HP_GAUGE_VAL_MAX = 0.92f;
    
    /** ゲージの最少 */
    public const float BOSS_HP_GAUGE_VAL_MIN = 0.34f;

    //環境
    protected GameObject env;
    // 戦果選択     
    private HexAreaSel hexAreaSel;
    
    /** マップ情報の紐づくBOSSのHexID */
    public int bossHexID;
    /** BOSS回復までの時間 */
    private float time;
    private bool isTimerStart;
    /** BOSSゲージのHP */
    private float bossHPRemain;
    
    // Use this for initialization
    void Start () {
    }
    
    /// <summary>
    /// エリア選択がNULLなら取得する
    /// </summary>
    private HexAreaSel _HexAreaSel {
        get {
            if (hexAreaSel == null) {
                env = GameObject.Find ("HexAreaSelect");
                if (env != null) {
                    hexAreaSel = env.GetComponent<HexAreaSel> ();
                }
            }
            return hexAreaSel;
        }
    }

    // Update is called once per frame
    public void Update () {
        // タイマーが動いていたら
        if (isTimerStart) {
            // Time-up is checked before the decrement, so the frame that pushes time below zero
            // still displays it. The (int) cast truncates that small negative value to 00:00:00,
            // and on the next frame DispTimeUp fires only once because the flag is cleared first.
            if (time < 0) {
                isTimerStart = false;
                DispTimeUp();
            } else {
                // タイマー減らしてく
                time -= Time.deltaTime % 60;
              
                DispTime(time);
            }
        }
    }
    
    /// <summary>
    /// ボスのゲージとか初期化する
    /// </summary>
    public void SetInfo(int bossHexID,float hpRemain) {
        this.bossHexID = bossHexID;
        this.bossHPRemain = hpRemain;
        DispBossHP();
        DispInfoEnable(false);
    }
    
    /// <summary>
    /// ボスのHP表示
    /// </summary>
    public void DispBossHP() {
        // ゲージの表示量
        float gaugeVal = BOSS_HP_GAUGE_VAL_MIN + (BOSS_HP_GAUGE_VAL_MAX - BOSS_HP_GAUGE_VAL_MIN) * ((float)bossHPRemain / 100f);
        // gaugeVal maps a 0–100 HP percentage linearly into the MIN..MAX fill range. For example,
        // 50 gives 0.34 + 0.58 × 0.5 = 0.63, 0 gives 0.34 and 100 gives 0.92.
        transform.FindChild("HPGauge").FindChild("gaugeVal").GetComponent<UnityEngine.UI.Image>().fillAmount = gaugeVal;
    }
    
    /// <summary>
    /// BOSSの回復時間セット
    /// </summary>
    public void SetLeftTime(int _time) {
        isTimerStart = true;
        this.time = _time;
    }
    
    /// <summary>
    /// 回復時間表示
    /// </summary>
    public void DispTime(float _time) {
        transform.FindChild("recoveryTimeStr").GetComponent<UnityEngine.UI.Text>().text = "BOSS回復まで";
        transform.FindChild("recoveryTimeVal").GetComponent<UnityEngine.UI.Text>().text = ConvertTimeSpanToString((int)_time);
    }
    
    /// <summary>
    /// 秒数を時:分:秒の文字列に変換
    /// </summary>
    /// <param name="ts">秒数</param>
    /// <returns>文字列</returns>
    public string ConvertTimeSpanToString(int ts)
    {
        // Example: 3725 seconds gives 1 hour, then (3725 - 3600) / 60 = 2 minutes, then 3725 -
        // 3720 = 5 seconds, formatted as 01:02:05.
        int hours = ts / 3600;                           // 時間は3600で割る
        int minutes = (ts - (hours * 60 * 60)) / 60;     // 分
        int seconds = ts - ((hours * 60 * 60) + minutes * 60);   // 差分の時間から時間*3600 差分の分*60 差分の秒を引く
        string hoursText = hours.ToString();
        string minutesText = minutes.ToString();
        string secondsText = seconds.ToString();
        // Each part gets a leading zero only when it is a single digit, so an hour count of 100 or
        // more stays unpadded and makes the string wider.
        if (hours <= 9)
        {
            hoursText = "0" + hoursText;
        }
        if (minutes <= 9)
        {
            minutesText = "0" + minutesText;
        }
        if (seconds <= 9)
        {
            secondsText = "0" + secondsText;
        }
        return hoursText + ":" + minutesText + ":" + secondsText;
    }
    
    /// <summary>
    /// ボスのHP回復表示
    /// </summary>
    public void DispTimeUp() {
        transform.FindChild("recoveryTimeVal").GetComponent<UnityEngine.UI.Text>().text = "HP回復";
        // Setting the remaining HP to 100 makes the redraw use the maximum fill of 0.92.
        bossHPRemain = 100;
        DispBossHP();
    }
    
    /// <summary>
    /// ボスのゲージの表示を切り替える
    /// </summary>
    public void DispInfoEnable(bool isDisp) {
        // Only the direct children are toggled, so the object itself stays active and its Update
        // keeps running the countdown while the gauge is hidden.
        for (int i = 0; i < transform.childCount; i++) {
            Transform childTr = transform.GetChild(i);
            childTr.gameObject.SetActive(isDisp);
        }
    }
    
}
