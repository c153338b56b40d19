/*
 * A unit detail panel that fills a tree of named UI children from a CombatUnitData and animates
 * its own scale in and out. Each child is found by name through a property that caches the result
 * the first time it is found, so later reads skip the search. ShowInfo activates the object,
 * starts the scale coroutine and then writes the name, skills, HP gauge, state icon, class, stats
 * and equipment slots. Hide only flips showFlag and restarts the same coroutine. showFlag,
 * showCountTime and activeRoutine are shared between these calls and ShowUpRoutine, so a reversal
 * resumes from the current scale instead of restarting from zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Foundation;

public class UnitInfomationPanel : MonoBehaviour {

	/// <summary>
	/// ユニットSDを内包する横長部分
	/// </summary>
	private Transform refMainInfo = null;
	/// <summary>
	/// Looks for a direct child named MainInfo. The field stays null until the search succeeds, so
	/// the search repeats on every read until then. Most of the label and icon properties below
	/// search beneath this transform.
	/// </summary>
	private Transform MainInfo{
		get{
			if (refMainInfo == null) {
				refMainInfo = transform.FindChild ("MainInfo");
			}
			return refMainInfo;
		}
	}
	private Image imgSD = null;
	private Image ImageSD{
		get{
			if (imgSD == null) {
				// Like the other lookups below, this chains FindChild and GetComponent, so the
				// expected child must exist under MainInfo when the property is first read.
				imgSD = MainInfo.FindChild ("imgUnitSD").GetComponent<Image> ();
			}
			return imgSD;
		}
	}
	private Text lblUnitName = null;
	private Text LabelUnitName{
		get{
			if (lblUnitName == null) {
				lblUnitName = MainInfo.FindChild ("lblUnitName").GetComponent<Text> ();
			}
			return lblUnitName;
		}
	}
	private Text lblUnitNickName = null;
	private Text LabelUnitNickName{
		get{
			if (lblUnitNickName == null) {
				lblUnitNickName = MainInfo.FindChild ("lblUnitNickName").GetComponent<Text> ();
			}
			return lblUnitNickName;
		}
	}
	private Text lblLevel = null;
	private Text LabelLevel{
		get{
			if (lblLevel == null) {
				lblLevel = MainInfo.FindChild ("lblLevel").GetComponent<Text> ();
			}
			return lblLevel;
		}
	}

	/*--------------------------------------*/

	/*
	 * MainInfo以下のinfoHPの要素を取る
	 */
	private Transform infoHp = null;
	/// <summary>
	/// The HP label, slider and gauge parts are all found beneath this MainInfo/infoHP transform.
	/// </summary>
	private Transform HPInfo{
		get{
			if (infoHp == null) {
				infoHp = MainInfo.FindChild ("infoHP");
			}
			return infoHp;
		}
	}
	/// <summary>
	/// Set in the inspector. It supplies the four gauge colours that ShowInfo picks by HP state.
	/// </summary>
	[SerializeField]
	private UnitCommonParams hpColorInfo;
	private Text lblHp = null;
	/// <summary>
	/// This label sits directly under infoHP. It is a different object from LabelHpInSlider, which
	/// is a child of the slider itself.
	/// </summary>
	private Text LabelHp{
		get{
			if (lblHp == null) {
				lblHp = HPInfo.FindChild ("lblHp").GetComponent<Text> ();
			}
			return lblHp;
		}
	}
	private Slider sldHpGauge = null;
	private Slider HpGaugeSlider{
		get{
			if (sldHpGauge == null) {
				sldHpGauge = HPInfo.FindChild ("sldHpGauge").GetComponent<Slider> ();
			}
			return sldHpGauge;
		}
	}
	private Image imgFillInSlider = null;
	private Image ImageFillInSlider{
		get{
			if (imgFillInSlider == null) {
				// Follows the path slider/FillArea/Fill to the fill image. ShowInfo tints this
				// image together with the gauge frame.
				imgFillInSlider = HpGaugeSlider.transform.FindChild("FillArea").FindChild("Fill").GetComponent<Image> ();
			}
			return imgFillInSlider;
		}
	}
	private Image imgGaugeFrame = null;
	private Image ImageGaugeFrame{
		get{
			if (imgGaugeFrame == null) {
				imgGaugeFrame = HpGaugeSlider.transform.FindChild ("imgGaugeFrame").GetComponent<Image> ();
			}
			return imgGaugeFrame;
		}
	}
	private Text inSliderLabelHp = null;
	private Text LabelHpInSlider{
		get{
			if (inSliderLabelHp == null) {
				inSliderLabelHp = HpGaugeSlider.transform.FindChild ("lblHp").GetComponent<Text> ();
			}
			return inSliderLabelHp;
		}
	}

	/*--------------------------------------*/

	private Image imgStateIcon = null;
	private Image ImageStateIcon{
		get{
			if (imgStateIcon == null) {
				imgStateIcon = MainInfo.FindChild ("imgStateIcon").GetComponent<Image> ();
			}
			return imgStateIcon;
		}
	}
	/*--------------------------------------*/
	
	private Transform infoDefClass = null;
	private Transform DefClassInfo{
		get{
			if (infoDefClass == null) {
				infoDefClass = MainInfo.FindChild ("infoDefClass");
			}
			return infoDefClass;
		}
	}
	private Image imgDefClassIcon = null;
	private Image ImageDefClassIcon{
		get{
			if (imgDefClassIcon == null) {
				imgDefClassIcon = DefClassInfo.FindChild ("imgInfoIcon").GetComponent<Image> ();
			}
			return imgDefClassIcon;
		}
	}
	private Text lblDefClass = null;
	private Text LabelDefClass{
		get{
			if (lblDefClass == null) {
				lblDefClass = DefClassInfo.FindChild ("lblInfo").GetComponent<Text> ();
			}
			return lblDefClass;
		}
	}

	/*--------------------------------------*/

	[SerializeField]
	private List<Text> lblSlillTitles;
	/// <summary>
	/// Parallel to lblSlillTitles and read with the same index. It needs at least as many entries
	/// as lblSlillTitles, because the skill loop is bounded by the titles count.
	/// </summary>
	[SerializeField]
	private List<Text> lblSkillInfos;

	/*--------------------------------------*/

	private Transform refParamInfo = null;
	private Transform ParamInfo{
		get{
			if (refParamInfo == null) {
				refParamInfo = transform.FindChild ("ParamInfo");
			}
			return refParamInfo;
		}
	}

	/// <summary>
	/// Each parameter row is an InfoPart under ParamInfo. ShowInfo gives each row one already
	/// formatted label-plus-value string.
	/// </summary>
	private InfoPart refParamToInfantryAtk = null;
	private InfoPart ParamToInfantryAtk{
		get{
			if (refParamToInfantryAtk == null) {
				refParamToInfantryAtk = ParamInfo.FindChild ("ParamToInfantryAtk").GetComponent<InfoPart> ();
			}
			return refParamToInfantryAtk;
		}
	}

	private InfoPart refParamToArmorAtk = null;
	private InfoPart ParamToArmorAtk{
		get{
			if (refParamToArmorAtk == null) {
				refParamToArmorAtk = ParamInfo.FindChild ("ParamToArmorAtk").GetComponent<InfoPart> ();
			}
			return refParamToArmorAtk;
		}
	}

	private InfoPart refParamToAviationAtk = null;
	private InfoPart ParamToAviationAtk{
		get{
			if (refParamToAviationAtk == null) {
				refParamToAviationAtk = ParamInfo.FindChild ("ParamToAviationAtk").GetComponent<InfoPart> ();
			}
			return refParamToAviationAtk;
		}
	}

	private InfoPart refParamDef = null;
	private InfoPart ParamDef{
		get{
			if (refParamDef == null) {
				refParamDef = ParamInfo.FindChild ("ParamDef").GetComponent<InfoPart> ();
			}
			return refParamDef;
		}
	}
	
	private InfoPart refParamMove = null;
	private InfoPart ParamMove{
		get{
			if (refParamMove == null) {
				refParamMove = ParamInfo.FindChild ("ParamMove").GetComponent<InfoPart> ();
			}
			return refParamMove;
		}
	}

	private InfoPart refParamDexterity = null;
	private InfoPart ParamDexterity{
		get{
			if (refParamDexterity == null) {
				refParamDexterity = ParamInfo.FindChild ("ParamDexterity").GetComponent<InfoPart> ();
			}
			return refParamDexterity;
		}
	}
	private InfoPart refParamEvasion = null;
	private InfoPart ParamEvasion{
		get{
			if (refParamEvasion == null) {
				refParamEvasion = ParamInfo.FindChild ("ParamEvasion").GetComponent<InfoPart> ();
			}
			return refParamEvasion;
		}
	}

	private InfoPart refParamLuck = null;
	private InfoPart ParamLuck{
		get{
			if (refParamLuck == null) {
				refParamLuck = ParamInfo.FindChild ("ParamLuck").GetComponent<InfoPart> ();
			}
			return refParamLuck;
		}
	}

	/*--------------------------------------*/

	private WeaponInfo weaponSlot1 = null;
	/// <summary>
	/// There are four weapon widgets, but the fourth is shown only for infantry-type units, and it
	/// displays the weapon in slot index 5.
	/// </summary>
	private WeaponInfo WeaponSlot1{
		get{
			if (weaponSlot1 == null) {
				weaponSlot1 = transform.FindChild ("WeaponSlot1").GetComponent<WeaponInfo> ();
			}
			return weaponSlot1;
		}
	}
	private WeaponInfo weaponSlot2 = null;
	private WeaponInfo WeaponSlot2{
		get{
			if (weaponSlot2 == null) {
				weaponSlot2 = transform.FindChild ("WeaponSlot2").GetComponent<WeaponInfo> ();
			}
			return weaponSlot2;
		}
	}
	private WeaponInfo weaponSlot3 = null;
	private WeaponInfo WeaponSlot3{
		get{
			if (weaponSlot3 == null) {
				weaponSlot3 = transform.FindChild ("WeaponSlot3").GetComponent<WeaponInfo> ();
			}
			return weaponSlot3;
		}
	}
	private WeaponInfo weaponSlot4 = null;
	private WeaponInfo WeaponSlot4{
		get{
			if (weaponSlot4 == null) {
				weaponSlot4 = transform.FindChild ("WeaponSlot4").GetComponent<WeaponInfo> ();
			}
			return weaponSlot4;
		}
	}

	/*--------------------------------------*/
	private OtherEquipInfo otherSlot1 = null;
	/// <summary>
	/// These widgets show vehicles, armor or items, depending on the unit class chosen in ShowInfo.
	/// </summary>
	private OtherEquipInfo OtherSlot1{
		get{
			if (otherSlot1 == null) {
				otherSlot1 = transform.FindChild ("OtherSlot1").GetComponent<OtherEquipInfo> ();
			}
			return otherSlot1;
		}
	}
	private OtherEquipInfo otherSlot2 = null;
	private OtherEquipInfo OtherSlot2{
		get{
			if (otherSlot2 == null) {
				otherSlot2 = transform.FindChild ("OtherSlot2").GetComponent<OtherEquipInfo> ();
			}
			return otherSlot2;
		}
	}
	private OtherEquipInfo otherSlot3 = null;
	private OtherEquipInfo OtherSlot3{
		get{
			if (otherSlot3 == null) {
				otherSlot3 = transform.FindChild ("OtherSlot3").GetComponent<OtherEquipInfo> ();
			}
			return otherSlot3;
		}
	}
	/*--------------------------------------*/

	[SerializeField]
	private float showTime = 0.2f;
	/// <summary>
	/// True while the panel is showing or scaling up, false while it is scaling down. ShowUpRoutine
	/// reads it every frame to choose a direction.
	/// </summary>
	private bool showFlag = false;
	public bool ShowFlag{
		get{
			return showFlag;
		}
	}
	/// <summary>
	/// Animation progress, kept between 0 and showTime. It persists across coroutine runs, which is
	/// why a Hide during the scale-in shrinks from the partial size.
	/// </summary>
	private float showCountTime = 0f;
	/// <summary>
	/// Holds the running scale coroutine so a later ShowInfo or Hide can stop it. The routine sets
	/// it back to null when it finishes.
	/// </summary>
	private IEnumerator activeRoutine = null;
	public void ShowInfo(CombatUnitData data,Sprite sdSprite){
		// The object must be active before StartCoroutine, because Unity does not start coroutines
		// on an inactive GameObject.
		gameObject.SetActive (true);
		showFlag = true;
		// Stopping the previous routine keeps two coroutines from writing localScale in the same
		// frame.
		if (activeRoutine != null) {
			StopCoroutine (activeRoutine);
			activeRoutine = null;
		}
		activeRoutine = ShowUpRoutine ();
		StartCoroutine (activeRoutine);

		ImageSD.sprite = sdSprite;
		LabelUnitNickName.text = data.nickName;
		LabelUnitName.text = data.unitName;
		LabelLevel.text = "Lv:"+data.lv;

		/*------------------------------------*/
		if (AppData.Instance.combatMode == CombatDef.CombatMode.pvp ||
		    AppData.Instance.combatMode == CombatDef.CombatMode.raid) {
			// Skill labels are touched only in pvp and raid modes; in other modes they keep
			// whatever they last showed. Each label index shows the skill at that position or is
			// hidden. For example, with three label pairs and two skills, pair 2 is disabled.
			for (int index = 0; index < lblSlillTitles.Count; index++) {
				if (data.skill.Count > index) {
					lblSlillTitles [index].enabled = true;
					lblSkillInfos [index].enabled = true;
					lblSlillTitles [index].text = data.skill [index].title;
					lblSkillInfos [index].text = data.skill [index].info;
					// Personal and Overall share colour index 1 and All uses index 3. Any other
					// class leaves the label colour from the previous call.
					switch (data.skill [index].cls) {
						case CombatDef.PVPSkillClass.Personal:
						case CombatDef.PVPSkillClass.Overall:
							lblSlillTitles [index].color = PVPDef.PVPSkillColor [1];
							lblSkillInfos [index].color = PVPDef.PVPSkillColor [1];
							break;
						case CombatDef.PVPSkillClass.All:
							lblSlillTitles [index].color = PVPDef.PVPSkillColor [3];
							lblSkillInfos [index].color = PVPDef.PVPSkillColor [3];
							break;
					}
				} else {
					lblSlillTitles [index].enabled = false;
					lblSkillInfos [index].enabled = false;
				}
			}
		}
		LabelHpInSlider.text = string.Format ("{0}/{1}", data.currentHp, data.maxHp);
		// The gauge value is the HP fraction, computed with float division. For example, 30 of 120
		// HP gives 0.25.
		HpGaugeSlider.value = (float)data.currentHp / (float)data.maxHp;
		Color currentColor = hpColorInfo.colorFine;
		// The gauge colour comes from a state derived from HP alone, not from data.state, which
		// drives the icon below. BadlyDamaged and Crushed share one colour. Any state not listed
		// keeps the colorFine default.
		UnitDef.UnitState state = UnitDef.GetCurrentStateWithOnlyHP (data.currentHp, data.maxHp);
		switch (state) {
			case UnitDef.UnitState.None:
				currentColor = hpColorInfo.colorFine;
				break;
			case UnitDef.UnitState.SlightDamaged:
				currentColor = hpColorInfo.colorSlightDamaged;
				break;
			case UnitDef.UnitState.HalfDamaged:
				currentColor = hpColorInfo.colorHalfDamaged;
				break;
			case UnitDef.UnitState.BadlyDamaged:
			case UnitDef.UnitState.Crushed:
				currentColor = hpColorInfo.colorBadlyDamaged;
				break;
		}
		ImageFillInSlider.color = currentColor;
		ImageGaugeFrame.color = currentColor;
		// None hides the icon; each other listed state enables it and loads its sprite from
		// Resources by path on every call. States not listed keep the previous icon and its
		// enabled setting.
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
		//---------------------------------------------
		UnitDef.UnitClass uClass = data.unitClass;
		// Both mechanized infantry classes are treated as Infantry only for the slot layout below.
		// The icon and class name still use the original data.unitClass.
		if (uClass == UnitDef.UnitClass.MechanizedInfantryFlying ||
		    uClass == UnitDef.UnitClass.MechanizedInfantryGround) {
			uClass = UnitDef.UnitClass.Infantry;
		}
		ImageDefClassIcon.sprite = Resources.Load<Sprite> (UnitDef.GetUnitClassIcon(data.unitClass));
		LabelDefClass.text = "種別:" + UnitDef.GetUnitClassName (data.unitClass);

		/*------------------------------------*/

		ParamToInfantryAtk.SetInfoString ("対歩兵火力:" + data.atk_Infantry);
		ParamToArmorAtk.SetInfoString ("対装甲火力:" + data.atk_Armor);
		ParamToAviationAtk.SetInfoString ("対航空火力:" + data.atk_Aviation);
		ParamDef.SetInfoString ("装甲:" + data.def);
		ParamMove.SetInfoString ("渡渉:" + data.moveAmount);
		ParamDexterity.SetInfoString ("命中:" + data.dexterity);
		ParamEvasion.SetInfoString ("回避:" + data.evasion);
		ParamLuck.SetInfoString ("運:" + data.luck);

		/*------------------------------------*/
		int slotIndex = 1;
		// Find runs right away, so reassigning slotIndex afterwards does not affect this result.
		// When no weapon has the index, Find returns the element type's default value, which is
		// passed on as is.
		WeaponSlot1.SetWeaponInfo (data.weapons.Find(idx=>idx.slotIndex == slotIndex),uClass,slotIndex);
		slotIndex = 2;
		WeaponSlot2.SetWeaponInfo (data.weapons.Find(idx=>idx.slotIndex == slotIndex),uClass,slotIndex);
		slotIndex = 3;
		WeaponSlot3.SetWeaponInfo (data.weapons.Find(idx=>idx.slotIndex == slotIndex),uClass,slotIndex);
		// Infantry gets a fourth weapon widget (slot 5) and a vehicle in slot 4, with OtherSlot2
		// hidden. Every other class gets armor in slots 4 and 5 and hides WeaponSlot4. Slot 6 is
		// an item in both cases.
		if (uClass == UnitDef.UnitClass.Infantry) {
			WeaponSlot4.gameObject.SetActive (true);
			slotIndex = 5;
			WeaponSlot4.SetWeaponInfo (data.weapons.Find(idx=>idx.slotIndex == slotIndex),uClass,slotIndex);
			slotIndex = 4;
			OtherSlot1.SetSlotInfoAsVehicle (data.vehicles.Find (idx => idx.slotIndex == slotIndex),uClass,slotIndex);
			OtherSlot2.gameObject.SetActive (false);
		} else {
			WeaponSlot4.gameObject.SetActive (false);
			slotIndex = 4;
			OtherSlot1.SetSlotInfoAsArmor (data.armors.Find (idx => idx.slotIndex == slotIndex),uClass,slotIndex);
			OtherSlot2.gameObject.SetActive (true);
			slotIndex = 5;
			OtherSlot2.SetSlotInfoAsArmor (data.armors.Find (idx => idx.slotIndex == slotIndex),uClass,slotIndex);
		}
		slotIndex = 6;
		OtherSlot3.SetSlotInfoAsItem (data.items.Find (it => it.slotIndex == slotIndex),uClass,slotIndex);
	}

	/// <summary>
	/// The object is not deactivated here; ShowUpRoutine does that once the scale reaches zero.
	/// </summary>
	public void Hide(){
		showFlag = false;

		if (activeRoutine != null) {
			StopCoroutine (activeRoutine);
			activeRoutine = null;
		}
		activeRoutine = ShowUpRoutine ();
		StartCoroutine (activeRoutine);
	}

	/// <summary>
	/// Once per frame, moves showCountTime toward showTime or toward 0 by Time.deltaTime, clamps
	/// it, and sets the x and y scale to showCountTime / showTime. For example, with showTime 0.2
	/// and frames of 0.05 s, the scale goes 0.25, 0.5, 0.75, 1 and the routine then ends.
	/// </summary>
	private IEnumerator ShowUpRoutine(){
		float nextScale = 0f;
		while (true) {
			if (showFlag) {
				if (showCountTime < showTime) {
					showCountTime += Time.deltaTime;
				}
				if (showCountTime >= showTime) {
					// Clamping to exactly showTime makes the ratio exactly 1f, so the equality
					// test below can end the loop.
					showCountTime = showTime;
				}
				nextScale = showCountTime / showTime;
				transform.localScale = new Vector3 (nextScale,nextScale,1f);
				if (nextScale == 1f) {
					// Clearing the handle means a later ShowInfo or Hide does not try to stop a
					// routine that has already ended.
					activeRoutine = null;
					yield break;
				}
			} else {
				if (showCountTime > 0f) {
					showCountTime -= Time.deltaTime;
				}
				if (showCountTime <= 0f) {
					showCountTime = 0f;
					nextScale = 0f;
				}
				nextScale = showCountTime / showTime;
				transform.localScale = new Vector3 (nextScale,nextScale,1f);
				// Reaching zero scale deactivates the panel, which is the only place in this class
				// where it is switched off.
				if (nextScale == 0f) {
					gameObject.SetActive (false);
					activeRoutine = null;
					yield break;
				}
			}
			// Waits one frame, so each step uses that frame's deltaTime.
			yield return null;
		}
	}
}
