/*
 * Fills and animates a compact unit info panel built from named child objects under this
 * GameObject. ShowInfo activates the panel, starts the scale animation, then writes the portrait,
 * name, level, first skill, HP gauge, state icon and unit class from a CombatUnitData. Hide reuses
 * the same coroutine with showFlag cleared, so it plays the scale in reverse and deactivates the
 * object when it finishes. Both directions share showCountTime, so reversing partway through
 * resumes from the current scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UnitInfomationSmallPanel : MonoBehaviour {

	//Box Parts
	Transform refMainInfo;
	/// <summary>
	/// Every accessor below works the same way: it finds its child by name on first use, caches it
	/// in the backing field, and returns the cached reference after that.
	/// </summary>
	Transform MainInfo {
		get{
			if (refMainInfo == null) {
				refMainInfo = transform.FindChild("MainInfo");
			}
			return refMainInfo;
		}
	}

	Image imgSD;
	Image ImageSD {
		get {
			if (imgSD == null) {
				imgSD = MainInfo.FindChild("imgUnitSD").GetComponent<Image> ();
			}
			return imgSD;
		}
	}

	Text lblUnitName;
	Text LabelUnitName {
		get {
			if (lblUnitName == null) {
				lblUnitName = MainInfo.FindChild("lblUnitName").GetComponent<Text> ();
			}
			return lblUnitName;
		}
	}
	Text lblUnitNickName;
	Text LabelUnitNickName {
		get {
			if (lblUnitNickName == null) {
				lblUnitNickName = MainInfo.FindChild("lblUnitNickName").GetComponent<Text> ();
			}
			return lblUnitNickName;
		}
	}
	Text lblLevel;
	Text LabelLevel {
		get {
			if (lblLevel == null) {
				lblLevel = MainInfo.FindChild("lblLevel").GetComponent<Text> ();
			}
			return lblLevel;
		}
	}

	//共通カラー
	[SerializeField]
	UnitCommonParams hpColorInfo;

	//hp情報
	Transform infoHp;
	Transform HPInfo {
		get {
			if (infoHp == null) {
				infoHp = MainInfo.FindChild ("infoHP");
			}
			return infoHp;
		}
	}
	Text lblHp;
	Text LabelHp {
		get {
			if (lblHp == null) {
				lblHp = HPInfo.FindChild ("lblHp").GetComponent<Text> ();
			}
			return lblHp;
		}
	}
	Slider sldHpGauge;
	Slider HpGaugeSlider {
		get {
			if (sldHpGauge == null) {
				sldHpGauge = HPInfo.FindChild ("sldHpGauge").GetComponent<Slider> ();
			}
			return sldHpGauge;
		}
	}
	Image imgFillInSlider;
	Image ImageFillInSlider {
		get {
			if (imgFillInSlider == null) {
				imgFillInSlider = HpGaugeSlider.transform.FindChild ("FillArea").FindChild ("Fill").GetComponent<Image> ();
			}
			return imgFillInSlider;
		}
	}
	Image imgGaugeFrame;
	Image ImageGaugeFrame {
		get {
			if (imgGaugeFrame == null) {
				imgGaugeFrame = HpGaugeSlider.transform.FindChild ("imgGaugeFrame").GetComponent<Image> ();
			}
			return imgGaugeFrame;
		}
	}
	Text inSliderLabelHp;
	Text LabelHpInSlider {
		get {
			if (inSliderLabelHp == null) {
				inSliderLabelHp = HpGaugeSlider.transform.FindChild ("lblHp").GetComponent<Text> ();
			}
			return inSliderLabelHp;
		}
	}

	Image imgStateIcon;
	Image ImageStateIcon {
		get {
			if (imgStateIcon == null) {
				imgStateIcon = MainInfo.FindChild ("imgStateIcon").GetComponent<Image> ();
			}
			return imgStateIcon;
		}
	}

	Transform infoDefClass;
	Transform DefClassInfo {
		get {
			if (infoDefClass == null) {
				infoDefClass = MainInfo.FindChild ("infoDefClass");
			}
			return infoDefClass;
		}
	}
	Image imgDefClassIcon;
	Image ImageDefClassIcon {
		get {
			if (imgDefClassIcon == null) {
				imgDefClassIcon = DefClassInfo.FindChild ("imgInfoIcon").GetComponent<Image> ();
			}
			return imgDefClassIcon;
		}
	}
	Text lblDefClass;
	Text LabelDefClass {
		get {
			if (lblDefClass == null) {
				lblDefClass = DefClassInfo.FindChild ("lblInfo").GetComponent<Text> ();
			}
			return lblDefClass;
		}
	}

	Text lblSkillTitle;
	Text LabelSkillTitle {
		get {
			if (lblSkillTitle == null) {
				// The argument is a slash-separated path, so the lookup goes from MainInfo through
				// infoSkill down to lblTitle.
				lblSkillTitle = MainInfo.FindChild ("infoSkill/lblTitle").GetComponent<Text> ();
			}
			return lblSkillTitle;
		}
	}
	Text lblSkillDetail;
	Text LabelSkillDetail {
		get {
			if (lblSkillDetail == null) {
				lblSkillDetail = MainInfo.FindChild ("infoSkill/lblDetail").GetComponent<Text> ();
			}
			return lblSkillDetail;
		}
	}
		
	//サイズ設定用
	RectTransform refPanel;
	RectTransform Panel {
		get {
			if (refPanel == null) {
				refPanel = transform.FindChild ("imgPanelBack").GetComponent<RectTransform> ();
			}
			return refPanel;
		}
	}
	/// <summary>
	/// Reports the height of the imgPanelBack background rect, which lets other code size or place
	/// the panel.
	/// </summary>
	public float PanelHeight { 
		get { 
			return Panel.sizeDelta.y;
		}
	}

	/// <summary>
	/// Seconds the scale animation takes to go fully open or fully closed.
	/// </summary>
	[SerializeField]
	float showTime = 0.2f;
	public bool ShowFlag { get { return showFlag; } }
	/// <summary>
	/// showFlag sets the animation direction, and ShowUpRoutine reads it every frame. showCountTime
	/// is the elapsed open time, from 0 to showTime, and both directions share it.
	/// </summary>
	bool showFlag = false;
	float showCountTime = 0f;

	//拡大縮小制御用コルーチン
	IEnumerator activeRoutine;


	/// <summary>
	/// Starts the open animation first, then fills the fields; the fields are written in the same
	/// frame, so the panel shows current data from the first scaled frame.
	/// </summary>
	public void ShowInfo (CombatUnitData data, Sprite sdSprite) 
	{

		// The object is activated before StartCoroutine because Unity cannot start a coroutine on
		// an inactive GameObject.
		gameObject.SetActive (true);
		showFlag = true;
		// Stops any running open or close routine, so only one routine drives localScale at a
		// time.
		if (activeRoutine != null) {
			StopCoroutine (activeRoutine);
			activeRoutine = null;
		}
		activeRoutine = ShowUpRoutine ();
		StartCoroutine (activeRoutine);

		ImageSD.sprite = sdSprite;
		LabelUnitName.text = data.unitName;
		LabelUnitNickName.text = data.nickName;
		LabelLevel.text = "Lv:" + data.lv;

		// Only the first skill is shown. With an empty list the labels are disabled, but they keep
		// the text from the previous call.
		if (data.skill.Count > 0) {
			LabelSkillTitle.text = data.skill [0].title;
			LabelSkillDetail.text = data.skill [0].info;
			LabelSkillTitle.enabled = true;
			LabelSkillDetail.enabled = true;
		} else {
			LabelSkillTitle.enabled = false;
			LabelSkillDetail.enabled = false;
		}


		//hp情報
		LabelHpInSlider.text = string.Format ("{0}/{1}", data.currentHp, data.maxHp);
		// The fill is the HP fraction. For example, 30 current of 120 max sets the slider to 0.25.
		HpGaugeSlider.value = (float)data.currentHp / (float)data.maxHp;
		Color gaugeColor = hpColorInfo.colorFine;
		// The gauge colour comes from a state derived from HP alone, not from data.state.
		// BadlyDamaged and Crushed share one colour, and any other result keeps the colorFine
		// default.
		var unitState = UnitDef.GetCurrentStateWithOnlyHP (data.currentHp, data.maxHp);
		switch (unitState) {
		case UnitDef.UnitState.None:
			gaugeColor = hpColorInfo.colorFine;
			break;
		case UnitDef.UnitState.SlightDamaged:
			gaugeColor = hpColorInfo.colorSlightDamaged;
			break;
		case UnitDef.UnitState.HalfDamaged:
			gaugeColor = hpColorInfo.colorHalfDamaged;
			break;
		case UnitDef.UnitState.BadlyDamaged:
		case UnitDef.UnitState.Crushed:
			gaugeColor = hpColorInfo.colorBadlyDamaged;
			break;
		}
		ImageFillInSlider.color = gaugeColor;
		ImageGaugeFrame.color = gaugeColor;

		// The icon follows the unit's recorded state. None hides it, each listed state loads its
		// sprite from Resources, and a state not listed here leaves the icon as the previous call
		// set it.
		switch (data.state) {
		case UnitDef.UnitState.None:
			ImageStateIcon.enabled = false;
			break;
		case UnitDef.UnitState.SlightDamaged:
			ImageStateIcon.enabled = true;
			ImageStateIcon.sprite = Resources.Load<Sprite> ("Images/CombatView/UnitBanner/StateIcon/SlightDamaged");
			break;
		case UnitDef.UnitState.HalfDamaged:
			ImageStateIcon.enabled = true;
			ImageStateIcon.sprite = Resources.Load<Sprite> ("Images/CombatView/UnitBanner/StateIcon/HalfDamaged");
			break;
		case UnitDef.UnitState.BadlyDamaged:
			ImageStateIcon.enabled = true;
			ImageStateIcon.sprite = Resources.Load<Sprite> ("Images/CombatView/UnitBanner/StateIcon/BadlyDamaged");
			break;
		case UnitDef.UnitState.Crushed:
			ImageStateIcon.enabled = true;
			ImageStateIcon.sprite = Resources.Load<Sprite> ("Images/CombatView/UnitBanner/StateIcon/Crushed");
			break;
		case UnitDef.UnitState.Captured:
			ImageStateIcon.enabled = true;
			ImageStateIcon.sprite = Resources.Load<Sprite> ("Images/CombatView/UnitBanner/StateIcon/Captured");
			break;
		case UnitDef.UnitState.Lashed:
			ImageStateIcon.enabled = true;
			ImageStateIcon.sprite = Resources.Load<Sprite> ("Images/CombatView/UnitBanner/StateIcon/Auspeitschung");
			break;
		case UnitDef.UnitState.Evacuated:
			ImageStateIcon.enabled = true;
			ImageStateIcon.sprite = Resources.Load<Sprite> ("Images/CombatView/UnitBanner/StateIcon/Evacuated");
			break;
		}

		// UnitDef maps the class to both a Resources path for the icon and a display name for the
		// label.
		ImageDefClassIcon.sprite = Resources.Load<Sprite>(UnitDef.GetUnitClassIcon(data.unitClass));
		LabelDefClass.text = "種別:" + UnitDef.GetUnitClassName(data.unitClass);

	}

	/// <summary>
	/// Clears showFlag and restarts the routine, which then shrinks the panel from its current
	/// scale and deactivates it at zero.
	/// </summary>
	public void Hide () {
		showFlag = false;
		if (activeRoutine != null) {
			StopCoroutine (activeRoutine);
			activeRoutine = null;
		}
		activeRoutine = ShowUpRoutine ();
		StartCoroutine (activeRoutine);
	}

	/// <summary>
	/// Moves showCountTime by Time.deltaTime once per frame toward showTime or toward zero, and
	/// sets the uniform x/y scale to showCountTime / showTime. It clears activeRoutine itself when
	/// it finishes, so a later call has nothing to stop.
	/// </summary>
	IEnumerator ShowUpRoutine () {
		float nextScale = 0f;
		while (true) {
			if (showFlag) {
				// With showTime 0.2 and frames of 0.05 s, the scale runs 0.25, 0.5, 0.75, then 1.
				// Any overshoot is clamped back to showTime.
				if (showCountTime < showTime)
					showCountTime += Time.deltaTime;
				if (showCountTime >= showTime)
					showCountTime = showTime;
				nextScale = showCountTime / showTime;
				transform.localScale = new Vector3 (nextScale, nextScale, 1f);
				// The exact comparison holds because the clamp above sets showCountTime equal to
				// showTime, which makes the division exactly 1.
				if (nextScale == 1f) {
					activeRoutine = null;
					break;
				}
			} else {
				// Closing mirrors opening. The clamp to 0 makes the scale exactly 0, which ends
				// the loop.
				if (showCountTime > 0f)
					showCountTime -= Time.deltaTime;
				if (showCountTime <= 0f) {
					showCountTime = 0f;
					nextScale = 0f;
				}
				nextScale = showCountTime / showTime;
				transform.localScale = new Vector3 (nextScale, nextScale, 1f);
				if (nextScale == 0f) {
					// The panel is deactivated only after it is fully shrunk, so a Hide
					// interrupted by ShowInfo never turns it off.
					gameObject.SetActive (false);
					activeRoutine = null;
					break;
				}
			}
			yield return null;
		}
	}

}
