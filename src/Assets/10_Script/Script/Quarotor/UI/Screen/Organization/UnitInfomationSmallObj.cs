/*
 * Draws a compact unit card from a BattalionMember and flags itself selected when its detail
 * button is clicked. A caller sets the data with SetUnitData, optionally with a list index, and
 * then calls MakePanel. Update sets IsSelect once btnDetail reports a click, and it stays true
 * until written back through IsSelect. MakePanel picks one of three base pictures by unit kind and
 * shows markers for regular and PvP battalion membership; ClearPanel hides the parameters and
 * detail button and drops the data.
 */
using UnityEngine;

using UnityEngine.UI;
using Quarotor.Common.GUI;
using DataStore;
public class UnitInfomationSmallObj : MonoBehaviour {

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
		Image
					charaState = null;

		[SerializeField]
		Image
					charaBattlationNo = null;

		[SerializeField]
		Image
					charaPvPBattlationNo= null;

		[SerializeField]
		Image
					imgStriker = null;

		[SerializeField]
		public BtnUnitDetail
					btnDetail = null;

		

		BattalionMember unitData;

		public BattalionMember UnitData {
				get{
						return unitData;
				}
				set{
						unitData=value;
				}
		}

		bool isSelect;

		public bool IsSelect {
				get {
						return isSelect;
				}
				set {
						isSelect = value;
				}
		}

		// Use this for initialization
		void Start ()
		{
				isSelect = false;
		}

		void OnDestroy()
		{
			Resources.UnloadUnusedAssets();
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Selection only latches to true here; only Start and the IsSelect setter clear
				// it.
				if(btnDetail.ClickAction()){
						isSelect = true;
						return;
				}
		}

		/// <summary>
		/// The index given with the data; the one-argument overload stores -1.
		/// </summary>
		public int unitIndex;

		public void SetUnitData (BattalionMember data)
		{
				SetUnitData (data, -1);
		}

		public void SetUnitData (BattalionMember data, int index)
		{
			unitIndex = index;
			unitData = data;

		}
		public void MakePanel (int battalionState)
		{
				if (unitData != null) {
						charaNameVal.GetComponent<Text>().text = unitData.nickname;
						charaLevelVal.GetComponent<Text>().text = unitData.lv.ToString ();
						// The banner comes straight from UnitListResourceManager, with no fallback
						// sprite.
						charaBanner.GetComponent<Image>().sprite = UnitListResourceManager.Instance.GetBannerSprite(this);

						var _kindImgePath = UnitDef.GetCharacterKindImagePath (unitData.kind - 1, unitData.mrg);
						charaKind.GetComponent<Image>().sprite = Resources.Load<Sprite>(_kindImgePath);

						// どっかの部隊ついていたらマーク表示
						if (unitData.unit_no > (int)seDefDef.BattalionNoType.PVP && unitData.unit_no <= (int)seDefDef.BattalionNoType.DEF) {
								// A unit_no above PVP and up to DEF picks its icon from
								// battalionNoIcon[unit_no - 1], so unit_no n uses element n - 1;
								// any other value hides the marker.
								charaBattlationNo.GetComponent<Image>().sprite = Resources.Load<Sprite>(UODef.battalionNoIcon[unitData.unit_no - 1]);
								charaBattlationNo.gameObject.SetActive (true);
						} else
								charaBattlationNo.gameObject.SetActive (false);
					
						// Any selected value above PVP shows the PvP battalion marker.
						if( unitData.selected > (int)seDefDef.BattalionNoType.PVP){
							charaPvPBattlationNo.gameObject.SetActive(true);
						}else{
							charaPvPBattlationNo.gameObject.SetActive(false);
						}
					
						if( imgStriker != null ) {
								imgStriker.enabled = unitData.striker == 0 ? false : true;
						}
					
						
						// kind is one above the UnitKind value, which is the value changePanel
						// switches on.
						changePanel (unitData.kind - 1);

						string _charaStateImgePath = string.Empty;
						// Loads the state icon only for non-normal states, and the charaState
						// child is shown only then.
						if (unitData.state != (int)StateType.NOMAL) {
								_charaStateImgePath = UODef.GetCharacterStateImagePath (unitData.state);
								charaState.GetComponent<Image>().sprite = Resources.Load<Sprite> (_charaStateImgePath);
						}
						var _state = transform.FindChild ("unitParameter/charaState").gameObject;
						if (unitData.state != (int)StateType.NOMAL)
								_state.SetActive (true);
						else
								_state.SetActive (false);
						var _menuBtn = transform.FindChild ("btnDetail").gameObject;
						_menuBtn.SetActive (true);
						// パラメーター表示くん
						var _paramObj = transform.FindChild ("unitParameter").gameObject;
						_paramObj.SetActive (true);

						} else {
								// Empty card: the detail button is hidden and changePanel(-1)
								// shows the empty base, while unitParameter keeps its current
								// visibility.
								var _menuBtn = transform.FindChild ("btnDetail").gameObject;
								_menuBtn.SetActive (false);
								
								changePanel (-1);
						}
		}

		/// <summary>
		/// Shows exactly one of the baseWeapon, baseGarrison and baseEmpty children; any kind other
		/// than Garrison or Weapon, including -1, gets the empty base.
		/// </summary>
		void changePanel (int kind)
		{
				var _baseWeaponPic = transform.FindChild ("baseWeapon").gameObject;
				var _baseGarrisonPic = transform.FindChild ("baseGarrison").gameObject;
				var _baseEmptyPic = transform.FindChild ("baseEmpty").gameObject;

				switch (kind) {
				case (int)UnitDef.UnitKind.Garrison:		
						_baseWeaponPic.SetActive (false);
						_baseGarrisonPic.SetActive (true);
						_baseEmptyPic.SetActive (false);
						break;
				case (int)UnitDef.UnitKind.Weapon:		
						_baseWeaponPic.SetActive (true);
						_baseGarrisonPic.SetActive (false);
						_baseEmptyPic.SetActive (false);
						break;
				default:	
						_baseWeaponPic.SetActive (false);
						_baseGarrisonPic.SetActive (false);
						_baseEmptyPic.SetActive (true);
						break;
				}
		}

		/// <summary>
		/// Hides the parameters and the detail button and drops the data; the base pictures and
		/// markers keep their last state until the next MakePanel.
		/// </summary>
		public void ClearPanel ()
		{
				// パラメーター消す
				var _paramObj = transform.FindChild ("unitParameter").gameObject;
				_paramObj.SetActive (false);


				var _menuBtn = transform.FindChild ("btnDetail").gameObject;
				_menuBtn.SetActive (false);
				unitData = null;
		}
}
