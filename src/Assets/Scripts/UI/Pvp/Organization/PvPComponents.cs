/*
 * Shows one combat unit's portrait, name, level, HP gauge, status icon and class in a small panel,
 * and grows or shrinks the panel by scaling it. Each child widget is found by name under
 * "MainInfo" (or "imgPanelBack") the first time it is used, then kept in its field. ShowInfo
 * activates the object, restarts the scaling coroutine and then fills the widgets. Hide only
 * clears showFlag and restarts the same coroutine, which shrinks the panel and deactivates the
 * GameObject at scale 0. showFlag and showCountTime are shared between the public calls and the
 * coroutine, so a Hide during a show reverses from the current scale instead of jumping.
 */
using System.Collections;
using System.Collections.Generic;
using Generated.Language;
using MatchData;
using PvpData;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.UII;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニット数表示パネル（小）
/// </summary>
public class PvPUnitInfomationSmallPanel : MonoBehaviour
{
    //ユニット情報を含んだパネルの親
    private Transform refMainInfo;

    /// <summary>
    /// The lookup runs only while the cached field is null, so the search happens once per panel.
    /// Every getter below uses the same pattern and relies on these exact child names in the
    /// prefab.
    /// </summary>
    private Transform MainInfo
    {
        get
        {
            if (refMainInfo == null) refMainInfo = transform.FindChild("MainInfo");
            return refMainInfo;
        }
    }

    //SD画像
    private Image imgSD;

    private Image ImageSD
    {
        get
        {
            if (imgSD == null) imgSD = MainInfo.FindChild("imgUnitSD").GetComponent<Image>();
            return imgSD;
        }
    }

    //ユニット名
    private Text lblUnitName;

    private Text LabelUnitName
    {
        get
        {
            if (lblUnitName == null) lblUnitName = MainInfo.FindChild("lblUnitName").GetComponent<Text>();
            return lblUnitName;
        }
    }

    //レベル表示
    private Text lblLevel;

    private Text LabelLevel
    {
        get
        {
            if (lblLevel == null) lblLevel = MainInfo.FindChild("lblLevel").GetComponent<Text>();
            return lblLevel;
        }
    }

    //HPの色定義
    [SerializeField]
    private UnitCommonParams hpColorInfo;


    //HP情報
    private Transform infoHp;

    private Transform HPInfo
    {
        get
        {
            if (infoHp == null) infoHp = MainInfo.FindChild("infoHP");
            return infoHp;
        }
    }

    //HP表示
    private Text lblHp;

    private Text LabelHp
    {
        get
        {
            if (lblHp == null) lblHp = HPInfo.FindChild("lblHp").GetComponent<Text>();
            return lblHp;
        }
    }

    //HP表示用ゲージ
    private Slider sldHpGauge;

    private Slider HpGaugeSlider
    {
        get
        {
            if (sldHpGauge == null) sldHpGauge = HPInfo.FindChild("sldHpGauge").GetComponent<Slider>();
            return sldHpGauge;
        }
    }

    //HP表示用ゲージ内部の描画部分
    private Image imgFillInSlider;

    private Image ImageFillInSlider
    {
        get
        {
            // Walks the Slider's FillArea/Fill children to reach the image that draws the filled
            // part, so the gauge colour can be tinted below.
            if (imgFillInSlider == null) imgFillInSlider = HpGaugeSlider.transform.FindChild("FillArea").FindChild("Fill").GetComponent<Image>();
            return imgFillInSlider;
        }
    }

    //HP表示用ゲージフレーム
    private Image imgGaugeFrame;

    private Image ImageGaugeFrame
    {
        get
        {
            if (imgGaugeFrame == null) imgGaugeFrame = HpGaugeSlider.transform.FindChild("imgGaugeFrame").GetComponent<Image>();
            return imgGaugeFrame;
        }
    }

    //スライダー内のHP表示
    private Text inSliderLabelHp;

    private Text LabelHpInSlider
    {
        get
        {
            if (inSliderLabelHp == null) inSliderLabelHp = HpGaugeSlider.transform.FindChild("lblHp").GetComponent<Text>();
            return inSliderLabelHp;
        }
    }
    //状態を表すアイコン
    private Image imgStateIcon;

    private Image ImageStateIcon
    {
        get
        {
            if (imgStateIcon == null) imgStateIcon = MainInfo.FindChild("imgStateIcon").GetComponent<Image>();
            return imgStateIcon;
        }
    }

    //防衛種別表示情報
    private Transform infoDefClass;

    private Transform DefClassInfo
    {
        get
        {
            if (infoDefClass == null) infoDefClass = MainInfo.FindChild("infoDefClass");
            return infoDefClass;
        }
    }

    //防衛種別アイコン
    private Image imgDefClassIcon;

    private Image ImageDefClassIcon
    {
        get
        {
            if (imgDefClassIcon == null) imgDefClassIcon = DefClassInfo.FindChild("imgInfoIcon").GetComponent<Image>();
            return imgDefClassIcon;
        }
    }

    //防衛種別テキスト
    private Text lblDefClass;

    private Text LabelDefClass
    {
        get
        {
            if (lblDefClass == null) lblDefClass = DefClassInfo.FindChild("lblInfo").GetComponent<Text>();
            return lblDefClass;
        }
    }

    //下の見出しを表すパネル
    private RectTransform refPanel; 

    private RectTransform Panel
    {
        get
        {
            if (refPanel == null) refPanel = transform.FindChild("imgPanelBack").GetComponent<RectTransform>();
            return refPanel;
        }
    }

    /// <summary>
    /// Reads sizeDelta.y, which equals the panel's height only while its vertical anchors coincide.
    /// </summary>
    public float PanelHeight
    {
        get
        {
            return Panel.sizeDelta.y;
        }
    }

    //表示のオンオフフラグ
    private bool showFlag = false;

    public bool ShowFlag
    {
        get
        {
            return showFlag;
        }
    }

    //表示ディレイ
    [SerializeField]
    private float showTime = 0.2f;

    //表示カウントタイム
    private float showCountTime = 0.0f;

    //各種表示ルーチン制御用ルーチン
    private System.Collections.IEnumerator activeRoutine;

    /// <summary>
    /// パネルに表示情報を渡して表示させるメソッド
    /// </summary>
    /// <param name="data"></param>
    public void ShowInfo(CombatUnitData data,Sprite sdSprite)
    {
        // Activation must come before StartCoroutine, because Unity cannot start a coroutine on an
        // inactive GameObject.
        gameObject.SetActive(true);
        showFlag = true;

        // Stopping the old routine keeps a single scaling coroutine running. The new one continues
        // from the current showCountTime, so a half-finished hide turns around smoothly.
        if (activeRoutine != null)
        {
            StopCoroutine(activeRoutine);
            activeRoutine = null;
        }
        activeRoutine = ShowUpRoutine();
        StartCoroutine(activeRoutine);
        
        //各表示項目へデータを代入していく

        //画像の表示
        ImageSD.sprite = sdSprite;

        LabelUnitName.text = data.unitName;

        LabelLevel.text =string.Format("Lv:{0}",data.lv);

        LabelHpInSlider.text = string.Format("{0}/{1}",data.currentHp,data.maxHp);
        // The gauge fraction is current over max, e.g. 30/120 gives 0.25. The float casts stop
        // integer division from truncating it to 0.
        HpGaugeSlider.value = (float)data.currentHp / (float)data.maxHp;

        Color hpColor = hpColorInfo.colorFine;
        // The colour comes from HP alone, while the icon below uses data.state, so the colour and
        // the icon can point to different states.
        UnitDef.UnitState hpState = UnitDef.GetCurrentStateWithOnlyHP(data.currentHp, data.maxHp);
        switch (hpState)
        {
            case UnitDef.UnitState.None:
                hpColor = hpColorInfo.colorFine;
                break;
            case UnitDef.UnitState.SlightDamaged:
                hpColor = hpColorInfo.colorSlightDamaged;
                break;
            case UnitDef.UnitState.HalfDamaged:
                hpColor = hpColorInfo.colorHalfDamaged;
                break;
            case UnitDef.UnitState.BadlyDamaged:
            // BadlyDamaged and Crushed share one colour. Any other value keeps the colorFine
            // default set above.
            case UnitDef.UnitState.Crushed:
                 hpColor = hpColorInfo.colorBadlyDamaged;
                break;
        }
        //ユニットの残りHPから表示色を決定
        ImageFillInSlider.color = hpColor;
        ImageGaugeFrame.color = hpColor;
        
        //ユニットの現在の状態を決定
        switch (data.state)
        {
            // State None hides the icon. States not listed leave the icon's previous enabled flag
            // and sprite untouched, which matters because the panel is reused.
            case UnitDef.UnitState.None:
                ImageStateIcon.enabled = false;
                break;
            case UnitDef.UnitState.SlightDamaged:
                ImageStateIcon.enabled = true;
                // Sprites load by Resources path on every call, so the images must sit under a
                // Resources folder at these paths. A missing file gives a null sprite.
                ImageStateIcon.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/SlightDamaged");
                break;
            case UnitDef.UnitState.HalfDamaged:
                ImageStateIcon.enabled = true;
                ImageStateIcon.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/HalfDamaged");
                break;
            case UnitDef.UnitState.BadlyDamaged:
                ImageStateIcon.enabled = true;
                ImageStateIcon.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/BadlyDamaged");
                break;
            case UnitDef.UnitState.Crushed:
                ImageStateIcon.enabled = true;
                ImageStateIcon.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/Crushed");
                break;
            case UnitDef.UnitState.Captured:
                ImageStateIcon.enabled = true;
                ImageStateIcon.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/Captured");
                break;
            case UnitDef.UnitState.Lashed:
                ImageStateIcon.enabled = true;
                ImageStateIcon.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/Auspeitschung");
                break;
            case UnitDef.UnitState.Evacuated:
                ImageStateIcon.enabled = true;
                ImageStateIcon.sprite = Resources.Load<Sprite>("Images/CombatView/UnitBanner/StateIcon/Evacuated");
                break;

        }

        // The class icon path also comes from UnitDef and is loaded through Resources like the
        // state icons.
        ImageDefClassIcon.sprite = Resources.Load<Sprite>(UnitDef.GetUnitClassIcon(data.unitClass));

        LabelDefClass.text = "種別:"+UnitDef.GetUnitClassName(data.unitClass);

    }

    /// <summary>
    /// パネルを非表示にしたいとき
    /// </summary>
    public void Hide()
    {
        // The panel stays visible for now; the coroutine shrinks it over showTime and deactivates
        // it when the scale reaches 0.
        showFlag = false;

        if (activeRoutine != null)
        {
            StopCoroutine(activeRoutine);
            activeRoutine = null;
        }
        activeRoutine = ShowUpRoutine();
        StartCoroutine(activeRoutine);
    }

    /// <summary>
    /// スケール操作を使ったぼこぼこ
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator ShowUpRoutine()
    {
        float nextScale = 0.0f;

        while (true)
        {
            //表示する場合
            if (showFlag)
            {
                //表示ディレイを経過するまで、コンパートメントをプラス
                if (showCountTime < showTime) showCountTime += Time.deltaTime;
                //表示ディレイを超えそうだったら、表示ディレイ時間と同じにする
                if (showCountTime >= showTime) showCountTime = showTime;
                //スケール値を更新
                nextScale = (float)showCountTime/(float)showTime;
                transform.localScale = new Vector3(nextScale, nextScale, 1);
                //スケールが１になったら、ルーチンストップ
                if (nextScale == 1.0f)
                {
                    // Clearing the reference lets the next ShowInfo or Hide skip StopCoroutine on
                    // a routine that has already finished.
                    activeRoutine = null;
                    yield break;
                }
            }
            else
            {
                //表示ディレイを経過するまで、コンパートメントをマイナス
                if (showCountTime > 0.0f) showCountTime -= Time.deltaTime;
                //表示ディレイを0未満だったら、0にする
                if (showCountTime <= 0.0f)
                {
                    // Clamping to 0 makes nextScale exactly 0.0f, so the equality check below
                    // fires instead of the scale creeping below zero.
                    showCountTime = 0.0f;
                    nextScale = 0.0f;
                }
                //スケール値を更新
                nextScale = (float)showCountTime / (float)showTime;
                transform.localScale = new Vector3(nextScale, nextScale, 1);
                //スケールが0になったら、ルーチンストップ,かつ、オブジェクトを物理的な非表示状態にする
                if (nextScale == 0.0f)
                {
                    // Only the hide path deactivates the object. ShowInfo reactivates it before
                    // restarting the routine.
                    gameObject.SetActive(false);
                    activeRoutine = null;
                    yield break;
                }
            }
            // Yielding null waits one frame, so Time.deltaTime in the next pass is that frame's
            // duration.
            yield return null;
        }
    }



}
