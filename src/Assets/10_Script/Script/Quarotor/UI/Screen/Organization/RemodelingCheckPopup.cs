/*
 * Shows a confirmation popup that lists up to six material units in two rows of three and records
 * whether the player answered yes or no. Init builds the grid from prefabs and fills it. Update
 * then runs a phase machine: it passes through PopupIn, polls the two buttons, plays the out
 * animation and waits for the animation event, after which IsClose becomes true. Callers watch
 * IsClose and read Select for the answer.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemodelingCheckPopup : MonoBehaviour
{
			public enum ViewPhase
			{
				None = -1,
				PopupIn,
				RemodelingCheckPopup,
				Finish,
				FinishWait,
			}
		/// <summary>
		/// Fetched from the same GameObject on first use and cached afterwards.
		/// </summary>
		private UnitOrganizationBtnLockManager btnLockManager;
		private UnitOrganizationBtnLockManager BtnLockManager
		{
			get
			{
				if(btnLockManager == null)
					btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
				return btnLockManager;
			}
		}

			[SerializeField]
			Quarotor.Common.GUI.UGUIMenuButton
						btnPopupYes = null;

			[SerializeField]
			Quarotor.Common.GUI.UGUIMenuButton
						btnPopupNo = null;

			private ViewPhase
						currentViewPhase;

			public ViewPhase CurrentViewPhase {
					get {
							return currentViewPhase;
					}
			}

			private UODef.SelectedPopUpBtn
						select;

			public UODef.SelectedPopUpBtn Select {
					get {
							return select;
					}
			}

			private bool
						isClose;

			public bool IsClose {
					get {
							return isClose;
					}
					set {
							isClose = value;
					}
			}

			private Animator
						animator;

			/// <summary>
			/// Local positions of the six material panels under the popup node, with rows at y
			/// -22.5 and -113.5 and columns at x -196.5, -31.5 and 133.5. Index 4 is in the second
			/// row, middle column.
			/// </summary>
			public static float[,] CHARA_SELECTEDUNIT_PANEL_POS = {
					{-196.5f, -22.5f},
			{ -31.5f, -22.5f},
			{ 133.5f, -22.5f},
			{ -196.5f, -113.5f},
			{ -31.5f, -113.5f},
			{ 133.5f, -113.5f},
			};

			private List<MaterialPanel>
						materialList = new List<MaterialPanel> ();

			private List<BattalionMember>
						selectedMaterialUnit = new List<BattalionMember> ();


			void Start ()
			{
				UAEventSender.SendViewCallEvent( this.GetType().FullName);
				currentViewPhase = RemodelingCheckPopup.ViewPhase.PopupIn;
				animator = GetComponent<Animator> ();
				IsClose = false;
			}

			void OnDestroy()
			{
					Resources.UnloadUnusedAssets();
			}

			public void Init (List<BattalionMember> materialList)
			{
					selectedMaterialUnit = materialList;
					MakeSourceArea ();
					ReloadSourceArea ();
			}
	
			// Update is called once per frame
			void Update ()
			{
					// PopupIn lasts one frame. While waiting for input, the lock manager's blink
					// check runs first; Yes wins if both buttons report a click, and return ends
					// the frame. Finish calls Play on the out animation every frame until its
					// animation event moves the phase to FinishWait, which sets IsClose.
					switch (currentViewPhase) {
					case ViewPhase.PopupIn:
							currentViewPhase = ViewPhase.RemodelingCheckPopup;
							break;
					case ViewPhase.RemodelingCheckPopup:
						BtnLockManager.CheckIsBlink();
							if (btnPopupYes.ClickAction()) {
									PushPopupYesNo (UODef.SelectedPopUpBtn.Yes);
									return;
							} else if (btnPopupNo.ClickAction()) {
									PushPopupYesNo (UODef.SelectedPopUpBtn.No);
									return;
							}
							break;
					case ViewPhase.Finish:
							animator.Play ("RemodelingCheckPopupOut");
							break;
					case ViewPhase.FinishWait:
						IsClose = true;
						break;
					}
			}

			/// <summary>
			/// Can also be called from outside to answer without a click; Update stops polling once
			/// the phase leaves RemodelingCheckPopup.
			/// </summary>
			public void PushPopupYesNo (UODef.SelectedPopUpBtn sel)
			{
					select = sel;
					currentViewPhase = ViewPhase.Finish;
			}

			/// <summary>
			/// アニメーションのActionで動きます
			/// </summary>
			public void AnimationEnd_RemodelingCheckPopupOut ()
			{
					currentViewPhase = ViewPhase.FinishWait;
			}

			/// <summary>
			/// Each call creates six MaterialPanel prefabs under the child named popup, places them
			/// from CHARA_SELECTEDUNIT_PANEL_POS and appends them to materialList.
			/// </summary>
			private void MakeSourceArea ()
			{
					for (int i = 0; i < 6; i++) {
							MaterialPanel obj = (MaterialPanel)Instantiate (Resources.Load<MaterialPanel> ("Prefabs/UnitOrganizationView/Organization/MaterialPanel"));
							var _popupObj = gameObject.transform.FindChild ("popup").gameObject;
							obj.transform.SetParent (_popupObj.transform);
							obj.transform.localPosition = new Vector3 (CHARA_SELECTEDUNIT_PANEL_POS [i, 0], CHARA_SELECTEDUNIT_PANEL_POS [i, 1], 0);
							obj.transform.localScale = Vector3.one;
							obj.gameObject.SetActive (true);

						materialList.Add (obj);
					}
			}

			/// <summary>
			/// Panel i shows material i, with its release button hidden, while i is below the list
			/// count; the remaining panels are cleared. With three materials, panels 0 to 2 are
			/// filled and 3 to 5 are emptied; entries past the sixth are not shown.
			/// </summary>
			public void ReloadSourceArea ()
			{
					for (int i = 0; i < 6; i++) {
							if (i < this.selectedMaterialUnit.Count) {
									materialList [i].btnRelease.gameObject.SetActive (false);
									materialList [i].SetMaterialData (this.selectedMaterialUnit [i]);
							} else {
									materialList [i].ClearMaterialDetail ();
							}
					}
			}
}
