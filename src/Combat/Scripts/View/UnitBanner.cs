/*
 * Edge-of-screen banner bound to one combat unit, showing its face, name, life, state and
 * selection. SetBanner copies the unit's SD sprite and nickname, hides the damage label, target
 * marker, select frame, focus and tutorial arrow, and draws the life gauge and state icon. Later
 * calls update single parts as combat events happen, such as life changes, state icons, dimming
 * after acting, destroy effects and target markers. Children are looked up by name on first access
 * and cached, so the prefab must contain each named child.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 戦闘画面の画面端に並ぶユニットのバナー
/// 紐づいたユニットの顔・名前・ライフ・状態を表示し、クリックでユニットを選択させる
/// </summary>
public class UnitBanner : ClickableObj
{
    /// <summary>
    /// Loaded from Resources under UnitBannerEffectRoot when a unit is destroyed.
    /// </summary>
    private const string DestroyEffectName = "UnitDestroy";   //破壊エフェクトのプレハブ名

    [SerializeField]
    private Color disableColor = Color.gray;        //行動終了時のバナーの色
    [SerializeField]
    private float targetMarkerHalfAlpha = 0.5f;     //ターゲットマーカーを薄く表示する時のアルファ

    /// <summary>
    /// Assigned only by SetBanner; UpdateLifeGauge reads its maxHp, so SetBanner must run before
    /// any gauge update.
    /// </summary>
    private CombatUnitObj linkUnit;
    public CombatUnitObj LinkUnit { get { return linkUnit; } }

    private Image imgBase = null;
    private Image ImageBase
    {
        get
        {
            // This base Image is on the banner object itself, not a child.
            if (imgBase == null)
                imgBase = GetComponent<Image>();
            return imgBase;
        }
    }
    private Image imgFace = null;
    private Image ImageFace
    {
        get
        {
            if (imgFace == null)
                imgFace = transform.FindChild("imgFace").GetComponent<Image>();
            return imgFace;
        }
    }
    private Text lblName = null;
    private Text LabelName
    {
        get
        {
            if (lblName == null)
                lblName = transform.FindChild("lblName").GetComponent<Text>();
            return lblName;
        }
    }
    private Image imgLifeGauge = null;
    private Image ImageLifeGauge
    {
        get
        {
            if (imgLifeGauge == null)
                imgLifeGauge = transform.FindChild("imgLifeGauge").GetComponent<Image>();
            return imgLifeGauge;
        }
    }
    private Image imgStateIcon = null;
    private Image ImageStateIcon
    {
        get
        {
            if (imgStateIcon == null)
                imgStateIcon = transform.FindChild("imgStateIcon").GetComponent<Image>();
            return imgStateIcon;
        }
    }
    private Text lblDamage = null;
    private Text LabelDamage
    {
        get
        {
            if (lblDamage == null)
                lblDamage = transform.FindChild("lblDamage").GetComponent<Text>();
            return lblDamage;
        }
    }
    private Image imgTargetMarker = null;
    private Image ImageTargetMarker
    {
        get
        {
            if (imgTargetMarker == null)
                imgTargetMarker = transform.FindChild("imgTargetMarker").GetComponent<Image>();
            return imgTargetMarker;
        }
    }
    private GameObject selectFocus = null;
    private GameObject SelectFocus
    {
        get
        {
            if (selectFocus == null)
                selectFocus = transform.FindChild("SelectFocus").gameObject;
            return selectFocus;
        }
    }
    private GameObject tutorialFocusArrow = null;
    private GameObject TutorialFocusArrow
    {
        get
        {
            if (tutorialFocusArrow == null)
                tutorialFocusArrow = transform.FindChild("TutorialFocusArrow").gameObject;
            return tutorialFocusArrow;
        }
    }
    private GameObject selectFrame = null;
    private GameObject SelectFrame
    {
        get
        {
            if (selectFrame == null)
                selectFrame = transform.FindChild("SelectFrame").gameObject;
            return selectFrame;
        }
    }

    //ユニットを紐づけて表示を作る
    public void SetBanner(CombatUnitObj unit)
    {
        linkUnit = unit;
        // The sprite is copied once, so the unit's ImageSD must already be set, and later changes
        // to it are not reflected here.
        ImageFace.sprite = unit.ImageSD.sprite;
        LabelName.text = unit.Data.nickName;
        LabelDamage.enabled = false;
        ImageTargetMarker.enabled = false;
        SelectFrame.SetActive(false);
        SelectFocus.SetActive(false);
        TutorialFocusArrow.SetActive(false);
        // The gauge is drawn after linkUnit is assigned, because UpdateLifeGauge needs its maxHp.
        UpdateLifeGauge(unit.Data.currentHp);
        SetStateChange(unit.Data.state);
    }

    //バナーがクリックされた
    public bool ClickAction()
    {
        // Delegates to the ClickableObj click handling and passes its result back.
        return ActionClickUp();
    }

    //ポインタがバナーの上にあるか
    public bool IsPointerOn()
    {
        return IsPointerIn();
    }

    //ライフゲージを更新する
    public void UpdateLifeGauge(int life)
    {
        // Guards against division by zero and empties the gauge at zero or negative life. For
        // example, life 30 with maxHp 120 gives a fill of 0.25.
        if (linkUnit.Data.maxHp <= 0 || life <= 0)
        {
            ImageLifeGauge.fillAmount = 0f;
            return;
        }
        ImageLifeGauge.fillAmount = (float)life / linkUnit.Data.maxHp;
    }

    //ライフゲージの色をユニットのゲージと合わせる
    public void SetLifeGaugeColor(Color color)
    {
        ImageLifeGauge.color = color;
    }

    //受けたダメージを表示する
    public void SetDamage(int damage, CombatUnitObj attackedUnit)
    {
        // The label stays shown after this; only SetBanner hides it again.
        LabelDamage.enabled = true;
        LabelDamage.text = damage.ToString();
    }

    //状態アイコンを変更する
    public void SetStateChange(UnitDef.UnitState state)
    {
        string iconName = null;
        // States not listed, such as an undamaged unit, leave iconName null, which hides the icon.
        switch (state)
        {
            case UnitDef.UnitState.SlightDamaged:
                iconName = CombatDef.BannerStateSlightDamagedName;
                break;
            case UnitDef.UnitState.HalfDamaged:
                iconName = CombatDef.BannerStateHalfDamagedName;
                break;
            case UnitDef.UnitState.BadlyDamaged:
                iconName = CombatDef.BannerStateBadlyDamagedName;
                break;
            case UnitDef.UnitState.Crushed:
                iconName = CombatDef.BannerStateCrushedIconName;
                break;
            case UnitDef.UnitState.Captured:
                iconName = CombatDef.BannerStateCapturedIconName;
                break;
            case UnitDef.UnitState.Lashed:
                iconName = CombatDef.BannerStateAuspeitschungIconName;
                break;
            case UnitDef.UnitState.Evacuated:
                iconName = CombatDef.BannerStateEvacuatedIconName;
                break;
        }
        if (iconName == null)
        {
            ImageStateIcon.enabled = false;
            return;
        }
        ImageStateIcon.enabled = true;
        // The path is UnitBannerResourceRoute plus the icon name, loaded from Resources on each
        // change.
        ImageStateIcon.sprite = Resources.Load<Sprite>(CombatDef.UnitBannerResourceRoute + iconName);
    }

    //ターンの始めに行動可能な表示に戻す
    public void PrepareForTurn()
    {
        // White restores the sprites' own colours, undoing SetDisable.
        ImageBase.color = Color.white;
        ImageFace.color = Color.white;
    }

    //行動を終えたので暗くする
    public void SetDisable()
    {
        ImageBase.color = disableColor;
        ImageFace.color = disableColor;
    }

    //ユニットの破壊・撤退に合わせて破壊エフェクトを出す
    public void StartDestoryParticle()
    {
        // The effect is parented to the banner with scale and position reset so it sits on it, and
        // it is destroyed along with the banner.
        GameObject destroyEffect = Instantiate(Resources.Load<GameObject>(CombatDef.UnitBannerEffectRoot + DestroyEffectName));
        destroyEffect.transform.SetParent(transform);
        destroyEffect.transform.localScale = Vector3.one;
        destroyEffect.transform.localPosition = Vector3.zero;
        SetDisable();
    }

    //選択中のユニットのバナーを強調する
    public void SetSelect(bool isSelect)
    {
        // This select frame is separate from SelectFocus, which marks enemy focus.
        SelectFrame.SetActive(isSelect);
    }

    //チュートリアルの矢印を表示する
    public void SetTutorialFocusArrow()
    {
        TutorialFocusArrow.SetActive(true);
    }

    public void RemoveTutorialFocusArrow()
    {
        TutorialFocusArrow.SetActive(false);
    }

    //敵のフォーカスを表示する
    public void SetSelectFocus()
    {
        SelectFocus.SetActive(true);
    }

    public void RemoveSelectFocus()
    {
        SelectFocus.SetActive(false);
    }

    //ターゲットマーカーを表示する
    public void ShowTargetMarker(bool isHalf)
    {
        ImageTargetMarker.enabled = true;
        TargetMarkerAlphaSwitch(isHalf);
    }

    public void HideTargetMarker()
    {
        ImageTargetMarker.enabled = false;
    }

    //ターゲットマーカーの濃さを切り替える(ユニットにもバナーにもカーソルが合っていない時は薄く)
    public void TargetMarkerAlphaSwitch(bool isHalf)
    {
        Color color = ImageTargetMarker.color;
        // Only alpha changes; the marker keeps its colour, and half mode uses
        // targetMarkerHalfAlpha (0.5 by default).
        color.a = isHalf ? targetMarkerHalfAlpha : 1f;
        ImageTargetMarker.color = color;
    }
}
