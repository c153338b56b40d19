/*
 * Fills one battalion slot panel on the PvP organization screen from a BattalionMember, or shows
 * an empty slot with an add button. A caller sets the slot number with SetBattalionNo and the
 * member with SetUnitData or UnitData, then calls MakePanel with the battalion state, since
 * MakePanel reads the stored member. ClearPanel hides the parameters and buttons and drops the
 * member. Both MakePanel and ClearPanel end in ClearBtnSelect, so Select goes back to None and no
 * button keeps blinking. Child objects are found by name under this transform, so the prefab needs
 * baseLeader, baseNormal, unitParameter, unitParameter/charaState, unitParameter/HpBar, btnAdd,
 * btnChange and btnDetail.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class PvPUnitInformationObj : MonoBehaviour
{
			/// <summary>
			/// Records which of the slot's buttons was chosen; None is the value that Start and
			/// ClearBtnSelect write back.
			/// </summary>
			public enum SelectedBtn
			{
				None = 0,
				Add,
				Change,
				Detail
			}

			[SerializeField]
			Text
						battalionNoVal = null;

			[SerializeField]
			Text
						charaNameVal = null;

			[SerializeField]
			Image
						charaBanner;

			[SerializeField]
			Image
						charaKind = null;

			[SerializeField]
			Text
						charaLevelVal = null;

			[SerializeField]
			Text
						prmArmorVal = null;

			[SerializeField]
			Text
						prmVsInfantryVal = null;

			[SerializeField]
			Text
						prmVsArmorVal = null;

			[SerializeField]
			Text
						prmVsAviationVal = null;

			[SerializeField]
			Text
						prmHpVal = null;

			[SerializeField]
			Image
						charaState = null;

			[SerializeField]
			Image
						imgStriker = null;

			[SerializeField]
			GameObject
						skillRoot = null;

			[SerializeField]
			Text
						prmSkillHeader = null;

			[SerializeField]
			Text
						prmSkillVal = null;

			[SerializeField]
			Text
						prmSkillLv = null;

			[SerializeField]
			UGUIMenuButton
						btnAdd = null;

			[SerializeField]
			UGUIMenuButton
						btnChange = null;

			[SerializeField]
			BtnUnitDetail
						btnDetail = null;

			public UGUIMenuButton BtnAdd {
					get {
							return btnAdd;
					}
			}

			public UGUIMenuButton BtnChange {
					get {
							return btnChange;
					}
			}

			/// <summary>
			/// Exposes the serialized BtnUnitDetail field through the UGUIMenuButton type.
			/// </summary>
			public UGUIMenuButton BtnDetail {
					get {
							return btnDetail;
					}
			}

			/// <summary>
			/// SetBattalionNo sets this to true for slot 1 and never sets it back to false; it can
			/// also be set from outside.
			/// </summary>
			public bool LeaderFlag {
					get;
					set;
			}

			int
						battalionNo;

			public int BattalionNo {
					get{
							return battalionNo;
					}
					set{
							battalionNo = value;
					}
			}

			BattalionMember unitData;

			public BattalionMember UnitData {
					get{
							return unitData;
					}
					set{
							unitData = value;
					}
			}

			SelectedBtn select;

			public SelectedBtn Select {
					get {
							return select;
					}
					set {
							select = value;
					}
			}

		/// <summary>
		/// Asks Unity to unload assets that no longer have references once this panel is destroyed,
		/// which includes sprites loaded for it through Resources.Load if nothing else holds them.
		/// </summary>
		void OnDestroy()
		{
			Resources.UnloadUnusedAssets();
		}

		// Use this for initialization
		void Start ()
		{
				Select = SelectedBtn.None;
		}


		/// <summary>
		/// Stores and prints the slot number, and slot 1 marks the leader. Whenever LeaderFlag is
		/// true, whether set here or earlier, the leader base is shown, the normal base is hidden
		/// and the number is drawn in Color32 (126, 51, 13). Otherwise the bases and the colour
		/// stay as they were.
		/// </summary>
		public void SetBattalionNo (int no)
		{
				battalionNo = no;

				battalionNoVal.GetComponent<Text>().text = battalionNo.ToString ();

				if (battalionNo == 1)
						LeaderFlag = true;

				if (LeaderFlag == true) {
						var _nomalObj = transform.FindChild ("baseLeader").gameObject;
						_nomalObj.SetActive (true);

						var _leaderObj = transform.FindChild ("baseNormal").gameObject;
						_leaderObj.SetActive (false);

						battalionNoVal.GetComponent<Text>().color = new Color32 (126, 51, 13, 255);
				}
		}

		public void SetUnitData (BattalionMember data)
		{
				unitData = data;
		}

		/// <summary>
		/// With a member, fills name, level, banner, kind and state icons, four stats, HP text and
		/// bar, and the skill line, then shows the parameter block with the change and detail
		/// buttons and hides add. Without a member, only the add button is shown. STATE_SUPPORT
		/// disables buttons and marks them used.
		/// </summary>
		public void MakePanel (int battalionState)
		{
				if (unitData != null) {
						charaNameVal.GetComponent<Text>().text = unitData.nickname;
						charaLevelVal.GetComponent<Text>().text = unitData.lv.ToString ();

						// Uses the manager's banner for this panel when it returns one; otherwise
						// loads the generic banner_base sprite from Resources.
						var _banner = OrganizationResourceManager.Instance.GetBannerSprite(this);
						if(_banner != null)
						{
							charaBanner.GetComponent<Image>().sprite = _banner;
						}
						else
						{
							charaBanner.GetComponent<Image>().sprite = Resources.Load<Sprite>("banner_base");
						}

						// kind is stored one above the UnitDef kind index, so kind 1 looks up
						// index 0.
						var _kindImgePath = UnitDef.GetCharacterKindImagePath (unitData.kind - 1, unitData.mrg);
						charaKind.GetComponent<Image>().sprite = Resources.Load<Sprite>(_kindImgePath);

						string _charaStateImgePath = string.Empty;
						// Loads the state sprite only for non-normal states; the charaState child
						// is hidden for the normal state, so an old sprite never shows.
						if (unitData.state != (int)StateType.NOMAL) {
								_charaStateImgePath = UODef.GetCharacterStateImagePath (unitData.state);
								charaState.GetComponent<Image>().sprite = Resources.Load<Sprite> (_charaStateImgePath);
						}

						var _state = transform.FindChild ("unitParameter/charaState").gameObject;
						if (unitData.state != (int)StateType.NOMAL)
								_state.SetActive (true);
						else
								_state.SetActive (false);

						prmArmorVal.GetComponent<Text>().text = unitData.def.ToString ();
						prmVsInfantryVal.GetComponent<Text>().text = unitData.atk_sol.ToString ();
						prmVsArmorVal.GetComponent<Text>().text = unitData.atk_amr.ToString ();
						prmVsAviationVal.GetComponent<Text>().text = unitData.atk_fly.ToString ();

						// Shows HP as current over maximum, for example hp 30 and hp_max 50 give
						// "30/50". The bar gets the same pair and is then refreshed.
						prmHpVal.GetComponent<Text>().text = unitData.hp.ToString () + "/" + unitData.hp_max.ToString ();
						var _hpObj = transform.FindChild ("unitParameter/HpBar").gameObject;
						HpBarCtrl _hpBar = _hpObj.GetComponent<HpBarCtrl>();
						_hpBar.setHp (unitData.hp, unitData.hp_max);
						_hpBar.HpVarUpdate ();
						// When the member has a skill, the block shows the first skill's title
						// under a header chosen by unit kind. Kinds other than Garrison or Weapon
						// keep the previous header text. With no skill, the block is hidden and
						// the value is set to none.
						if(!CommonDef.IsNullOrEmpty(unitData.skill)){
							skillRoot.SetActive(true);
							switch(((UnitDef.UnitKind)unitData.kind-1))
							{
							case UnitDef.UnitKind.Garrison: prmSkillHeader.text = "職種："; break;
							case UnitDef.UnitKind.Weapon:	prmSkillHeader.text = "合成："; break;
							}
							prmSkillVal.text = unitData.skill[0].title;
						}else{
							skillRoot.SetActive(false);
							prmSkillVal.text = "なし";
						}
						
						// imgStriker may be absent from the prefab; when present, it shows for any
						// non-zero striker value.
						if( imgStriker != null ) {
							imgStriker.enabled = unitData.striker == 0 ? false : true;
						}
						
						// パラメーター表示くん
						var _paramObj = transform.FindChild ("unitParameter").gameObject;
						_paramObj.SetActive (true);
 
						var _decideBtn = transform.FindChild ("btnChange").gameObject;
						_decideBtn.SetActive (true);					
						var _menuBtn = transform.FindChild ("btnDetail").gameObject;
						Quarotor.Common.GUI.UGUIMenuButton _btn = _menuBtn.GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
						_btn.Prepare();
						_menuBtn.SetActive (true);
						// In the support state, both the change and detail buttons are disabled
						// and flagged used; any other state enables them.
						if (battalionState == (int)BattalionState.STATE_SUPPORT) {
								_decideBtn.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsEnable = false;
								_decideBtn.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsUsed = true;
						
								_btn.IsEnable = false;
								_btn.IsUsed = true;
						} else {
								_decideBtn.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsEnable = true;
								_decideBtn.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsUsed = false;

								_btn.IsEnable = true;
								_btn.IsUsed = false;
						}
						// A filled slot prepares the add button and then hides it, so only change
						// and detail remain visible.
						var _addBtn = transform.FindChild ("btnAdd").gameObject;
						_btn = _addBtn.GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
						_btn.Prepare();
						_addBtn.SetActive (false);
				} else {
						var _addBtn = transform.FindChild ("btnAdd").gameObject;
						Quarotor.Common.GUI.UGUIMenuButton _btn = _addBtn.GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
						_btn.Prepare();
						_addBtn.SetActive (true);

						if (battalionState == (int)BattalionState.STATE_SUPPORT) {
								btnChange.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsEnable = false;
								btnChange.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsUsed = true;
						
								btnDetail.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsEnable = false;
								btnDetail.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().IsUsed = true;

								_btn.IsEnable = false;
								_btn.IsUsed = true;
						} else {
								_btn.IsEnable = true;
								_btn.IsUsed = false;
						}
				}

				ClearBtnSelect ();
		}

		/// <summary>
		/// Hides the parameter block and all three buttons, resets the banner to banner_base and
		/// forgets the member, so a later MakePanel takes the empty-slot path unless new data is
		/// set first.
		/// </summary>
		public void ClearPanel ()
		{
				// パラメーター消す
				var _paramObj = transform.FindChild ("unitParameter").gameObject;
				_paramObj.SetActive (false);

				charaBanner.GetComponent<Image>().sprite = Resources.Load<Sprite>("banner_base");



				var _addBtn = transform.FindChild ("btnAdd").gameObject;
				_addBtn.SetActive (false);

				var _btn = transform.FindChild ("btnChange").gameObject;
				_btn.SetActive (false);

				var _btn2 = transform.FindChild ("btnDetail").gameObject;
				_btn2.SetActive (false);
				unitData = null;
				ClearBtnSelect ();
		}

		/// <summary>
		/// Resets Select to None and stops blinking on the add, change and detail buttons.
		/// </summary>
		public void ClearBtnSelect ()
		{
				Select = SelectedBtn.None;
				btnChange.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().isBlink = false;
				btnAdd.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().isBlink = false;
				btnDetail.GetComponent<Quarotor.Common.GUI.UGUIMenuButton>().isBlink = false;
		}
}
