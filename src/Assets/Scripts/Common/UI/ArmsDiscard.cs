/*
 * Runs the equipment discard screen. It builds a list panel and an info panel on the scene canvas
 * and shows the owned weapons, vehicles or armor of the chosen tab, seven per page. The player can
 * mark items, and the counter of marked items stops at twenty. The data comes from the
 * InvestigationView on the main camera. nodeEquips is set to the array of the shown tab, so list
 * indices, selection flags, resource totals and the uid string all follow one element order.
 * CreatePanel must run before SwitchTab, because PrepareListDisp reads the list panel without a
 * null check. Close destroys both panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using static IVResDefine;

public class ArmsDiscard : IVBaseView
{
	/// <summary>
	/// Prefabs this view instantiates. The three ArmsInfo prefabs are chosen in DispArmsInfo by the
	/// tab index 0, 1 or 2.
	/// </summary>
	public GameObject			armsDiscardListPanelPrefab;
	public GameObject			armsDiscardInfoPanelPrefab;
	public GameObject			armsDiscardListViewPrefab;
	public GameObject			armsDiscardNodePrefab;
	public GameObject			armsDiscardArmsInfoFirearmsPrefab;
	public GameObject			armsDiscardArmsInfoVehiclePrefab;
	public GameObject			armsDiscardArmsInfoArmorPrefab;
	public GameObject			popupDisArmsConfPrefab;
	public GameObject			popupDisArmsDonePrefab;

	private	InvestigationView	main;
	private	Transform			transCanvas;
	/// <summary>
	/// Found on first use and cached, so each later access reuses the stored component and only
	/// looks it up again while the field is still null.
	/// </summary>
	private	InvestigationView	Main { get { return main ?? ( main = Camera.main.gameObject.GetComponent<InvestigationView>() ); } }
	/// <summary>
	/// The canvas is found by the object name "Canvas" on first use and cached in the same way as
	/// Main.
	/// </summary>
	private	Transform			TransCanvas { get { return transCanvas ?? ( transCanvas = GameObject.Find( "Canvas" ).transform ); } }
	/// <summary>
	/// Replaced by the InvestigationView's arDisOwnListData in PrepareSelectInfo; the empty
	/// instance created here only exists until then.
	/// </summary>
	public	ARDisOwnList		arDisOwnList = new ARDisOwnList();
	private	GameObject			armsDiscardListPanelObj;
	private	GameObject			armsDiscardInfoPanelObj;
	private	GameObject			armsDiscardListViewObj;
	private	GameObject			armsDiscardArmsInfoObj;
	/// <summary>
	/// Tab index: 0 selects weapons, 1 vehicles and 2 tanks in every switch below; any other value
	/// matches no case there.
	/// </summary>
	private	int					selDispTab = 0;
	private	int					nodeCnt = 0;
	/// <summary>
	/// Points at the same array as the matching arDisOwnList field, which lets GetSelArmsList and
	/// CalcGetResourceVal use one index for both.
	/// </summary>
	private	DiscardEquipBase[]	nodeEquips;
	/// <summary>
	/// Zero-based page index; page n covers elements n*7 up to n*7+6.
	/// </summary>
	private	int					nowPage = 0;
	private	int					obtainFuelVal = 0;
	private	int					obtainAmmunitionVal = 0;
	private	int					obtainSteelVal = 0;
	/// <summary>
	/// Counted separately from the per-element flags and kept between 0 and 20 by ActionSelectNode.
	/// </summary>
	private	int					selNodeCnt = 0;
	public	int					SelDispTab { get { return selDispTab; } }
	public	int					SelNodeCnt { get { return selNodeCnt; } }

	/// <summary>
	/// Button codes; ActionSelBtn passes its argument to InvestigationView.ivstat unchanged.
	/// </summary>
	public	const int	IV_AR_DIS_BTN_NONE		= 0;
	public	const int	IV_AR_DIS_BTN_START		= 1;
	public	const int	IV_AR_DIS_BTN_PAGE_PREV	= 2;
	public	const int	IV_AR_DIS_BTN_PAGE_NEXT	= 3;

	private	static ArmsDiscard	armsDiscardInstance = null;
	/// <summary>
	/// Returns the instance registered in Awake. If none is registered yet, it searches for an
	/// object named "ArmsDiscardDisp" and takes its ArmsDiscard component, which can still be null.
	/// </summary>
	public static ArmsDiscard RefInstance
	{
		get {
			if ( armsDiscardInstance == null ) {
				GameObject obj = GameObject.Find( "ArmsDiscardDisp" );
				if ( obj != null ) {
					armsDiscardInstance = obj.GetComponent<ArmsDiscard>();
				}
			}
			return armsDiscardInstance;
		}
	}

	/// <summary>
	/// Registers this component for RefInstance as soon as it is loaded, so no name lookup is
	/// needed afterwards.
	/// </summary>
	void Awake()
	{
		armsDiscardInstance = this;
	}

	/// <summary>
	/// Reloads the owned lists from Main, binds nodeEquips to the array of selDispTab and clears
	/// every selection flag. When the list panel exists, it also resets the panel for the tab and
	/// re-sorts by the panel's current type and sort choice.
	/// </summary>
	private void PrepareSelectInfo()
	{
		arDisOwnList	= Main.arDisOwnListData;
		nodeCnt			= 0;
		switch ( selDispTab ) {
			case 0:
				nodeCnt		= arDisOwnList.weapons.Length;
				nodeEquips	= arDisOwnList.weapons;
				break;
			case 1:
				nodeCnt		= arDisOwnList.vehicles.Length;
				nodeEquips	= arDisOwnList.vehicles;
				break;
			case 2:
				nodeCnt		= arDisOwnList.tanks.Length;
				nodeEquips	= arDisOwnList.tanks;
				break;
		}

		ClearAllEquipSelected();
		if ( armsDiscardListPanelObj != null ) {
			// Rounds up to whole pages: 15 items give (15+6)/7 = 3 pages, 14 give 2, and 0 give 0.
			int maxPageCount		= ( nodeCnt + 7 - 1 ) / 7;
            ARDiscardListPanel panel = armsDiscardListPanelObj.GetComponent<ARDiscardListPanel>();
            panel.Initialize( selDispTab, maxPageCount );
            // isRefresh is left false here, so only the array order changes; callers rebuild the
            // list view themselves afterwards.
            SortDiscardList( panel.selectedEquipType, panel.selectedSortType );
		}
	}

    /// <summary>
    /// Marks every element of the current tab as not selected. selNodeCnt is not touched here, so
    /// callers reset it.
    /// </summary>
    private void ClearAllEquipSelected()
    {
        foreach ( var anEquip in nodeEquips )
        {
            anEquip.SetIsSelected( false );
        }
    }

	/// <summary>
	/// Does nothing when no canvas is found. SetParent with false keeps the prefab's local layout
	/// relative to the canvas instead of its world position.
	/// </summary>
	public void CreatePanel()
	{
		Transform canvTrans = TransCanvas;
		if ( canvTrans != null ) {
			armsDiscardListPanelObj = UnityEngine.Object.Instantiate( armsDiscardListPanelPrefab );
		 	armsDiscardListPanelObj.transform.SetParent( canvTrans, false );
			armsDiscardInfoPanelObj = UnityEngine.Object.Instantiate( armsDiscardInfoPanelPrefab );
		 	armsDiscardInfoPanelObj.transform.SetParent( canvTrans, false );
		}
	}

	/// <summary>
	/// Destroys the two panels. The list view and info objects are their children, so they go with
	/// them.
	/// </summary>
	private void DeletePanel()
	{
		if ( armsDiscardListPanelObj != null ) {
			UnityEngine.Object.Destroy( armsDiscardListPanelObj );
		}
		if ( armsDiscardInfoPanelObj != null ) {
			UnityEngine.Object.Destroy( armsDiscardInfoPanelObj );
		}
	}

	/// <summary>
	/// Destroys the previous list view first, so only one list view exists under the list panel at
	/// a time.
	/// </summary>
	private void CreateListView( int type, int page )
	{
		if ( armsDiscardListViewObj != null ) {
			UnityEngine.Object.Destroy( armsDiscardListViewObj );
		}

		if ( armsDiscardListPanelObj != null ) {
			armsDiscardListViewObj = UnityEngine.Object.Instantiate( armsDiscardListViewPrefab );
			armsDiscardListViewObj.transform.SetParent( armsDiscardListPanelObj.transform, false );
			ScrollRect scrollRect	= armsDiscardListViewObj.GetComponent<ScrollRect>();
			// Scrolls to the top and clamps scrolling so each rebuilt page starts at its first
			// entry.
			scrollRect.verticalNormalizedPosition	= 1.0f;
			scrollRect.movementType					= ScrollRect.MovementType.Clamped;
			Transform contTrans		= scrollRect.content;

			// Example: page 2 with 17 items gives start 14 and end 21, clamped to 17, so three
			// nodes are made.
			int startIdx	= page * 7;
			int endIdx		= startIdx + 7;
			if ( endIdx > nodeCnt ) {
				endIdx	= nodeCnt;
			}
			for ( int idx = startIdx; idx < endIdx; idx++ ) {
				GameObject clone	= UnityEngine.Object.Instantiate( armsDiscardNodePrefab );
				clone.transform.SetParent( contTrans, false );
				Transform nodeBody	= clone.transform.Find( "armsNodeBody" );
				ARDiscardNodeBtn btn	= nodeBody.GetComponent<ARDiscardNodeBtn>();
				// Each node receives its absolute index into nodeEquips, not its position on the
				// page; ActionSelectNode later gets this value as nodeID.
				btn.SetInfo( idx, nodeEquips[idx].GetIsSelected() );
			}
		}
	}

	/// <summary>
	/// Clamps the requested page into the valid range and rebuilds the list view for it.
	/// </summary>
	public void SwitchDispPage( int selPage )
	{
		nowPage	= selPage;
		if ( nowPage < 0 ) {
			nowPage	= 0;
		}
		// Highest valid page index: 15 items give 2; 14 items give 14/7 = 2, reduced to 1 because
		// 14 divides evenly; 0 items give 0.
		int maxPage	= nodeCnt / 7;
		if ( ( nodeCnt % 7 ) == 0 && maxPage > 0 ) {
			maxPage--;
		}
		if ( nowPage > maxPage ) {
			nowPage	= maxPage;
		}
		CreateListView( selDispTab, nowPage );
	}

	/// <summary>
	/// Toggles one element, shows its details or a blank info panel, recomputes the resource totals
	/// and updates the counter and start button.
	/// </summary>
	public void ActionSelectNode( int nodeID )
	{
		// 選択状態反転.
		bool willBeSelected	= !nodeEquips[nodeID].GetIsSelected();
		nodeEquips[nodeID].SetIsSelected( willBeSelected );

		// 資材情報表示.
		DispArmsInfo( nodeID, nodeEquips[nodeID].GetIsSelected() );
		// The totals are summed again over all flags rather than changed by this one item, so they
		// always match the flags as they are now.
		CalcGetResourceVal();

		// 選択した武器の数を保持して表示する.
		if ( nodeEquips[nodeID].GetIsSelected() ) {
			selNodeCnt++;
			if ( selNodeCnt > 20 ) {
				selNodeCnt	= 20;
			}
		} else {
			selNodeCnt--;
			if ( selNodeCnt < 0 ) {
				selNodeCnt	= 0;
			}
		}
		DispSelArmsCnt();
	}

	/// <summary>
	/// Marks unselected items on the current page in index order. It stops at the page end, at the
	/// array end, or when the counter reaches 20.
	/// </summary>
	public void ActionAllCheckBtn()
	{
		for ( int idx = nowPage * 7; idx < ( nowPage * 7 ) + 7; idx++ ) {
			// Example: with 18 already counted, only two more items on the page are marked before
			// the loop stops.
			if ( idx >= nodeEquips.Length || selNodeCnt >= 20 ) {
				break;
			}
			if ( !nodeEquips[idx].GetIsSelected() ) {
				ActionSelectNode( idx );
			}
		}
		// Rebuilds the page so the nodes show the new flags. The info panel is blanked because
		// ActionSelectNode left the last toggled item's details on it.
		CreateListView( selDispTab, nowPage );
		DispArmsInfo( -1, false );
	}

	/// <summary>
	/// PrepareSelectInfo clears all flags and re-sorts. nowPage is kept, so the same page number is
	/// shown again over the new order.
	/// </summary>
	public void ActionAllNonCheckBtn()
	{
		PrepareSelectInfo();
		CreateListView( selDispTab, nowPage );
		DispArmsInfo( -1, false );
		// With all flags cleared, the totals come out as 0.
		CalcGetResourceVal();
		selNodeCnt	= 0;
		DispSelArmsCnt();
	}

	/// <summary>
	/// Hands the button code to the InvestigationView; nothing else is done here.
	/// </summary>
	public void ActionSelBtn( int selBtn )
	{
		Main.ivstat = selBtn;
	}

    /// <summary>
    /// Builds a comma-separated list of the uids of all selected items in the current tab, in array
    /// order. Example: selected uids 12 and 40 give "12,40".
    /// </summary>
    public string GetSelArmsList()
    {
		int entryCnt	= 0;
		// Starts as null, so the result is null when nothing is selected; on the first += the null
		// is concatenated as an empty string.
		string wList	= null;
        switch ( selDispTab ) {
            case 0:
                for ( int idx = 0; idx < nodeEquips.Length; idx++ ) {
                    if ( nodeEquips[idx].GetIsSelected() ) {
                        if ( entryCnt > 0 ) {
                            wList	+= ",";
                        }
						wList	+= arDisOwnList.weapons[idx].uid.ToString();
						entryCnt++;
                    }
                }
                break;
            case 1:
                for ( int idx = 0; idx < nodeEquips.Length; idx++ ) {
                    if ( nodeEquips[idx].GetIsSelected() ) {
                        if ( entryCnt > 0 ) {
                            wList	+= ",";
                        }
						wList	+= arDisOwnList.vehicles[idx].uid.ToString();
						entryCnt++;
                    }
                }
                break;
            case 2:
                for ( int idx = 0; idx < nodeEquips.Length; idx++ ) {
                    if ( nodeEquips[idx].GetIsSelected() ) {
                        if ( entryCnt > 0 ) {
                            wList	+= ",";
                        }
						wList	+= arDisOwnList.tanks[idx].uid.ToString();
						entryCnt++;
                    }
                }
                break;
        }
        return wList;
    }

	/// <summary>
	/// Switches to another tab and resets its page, selection, totals and counter.
	/// </summary>
	public void SwitchTab( int type )
	{
		selDispTab	= type;
		// selDispTab must be set before PrepareSelectInfo, which uses it to choose the array; the
		// page is reset after it so that CreateListView shows page 0.
		PrepareListDisp( type );
		PrepareSelectInfo();
		nowPage	= 0;
		CreateListView( selDispTab, nowPage );
		DispArmsInfo( -1, false );
		CalcGetResourceVal();
		selNodeCnt	= 0;
		DispSelArmsCnt();
	}

	/// <summary>
	/// The active tab's button is disabled and its panel image shown. The other two buttons are
	/// enabled and their images hidden. Both IsEnable and the component's enabled flag are set
	/// together.
	/// </summary>
	private void PrepareListDisp( int type )
	{
		// 武器の場合.
		if ( type == 0 ) {
			ARDiscardTabBtn tabBtn	= armsDiscardListPanelObj.transform.Find( "mainPanel/firearmsTab" ).GetComponent<ARDiscardTabBtn>();
			tabBtn.IsEnable		= false;
			tabBtn.enabled		= false;
			Image image			= armsDiscardListPanelObj.transform.Find( "mainPanel/firearmsPanel" ).GetComponent<Image>();
			image.enabled		= true;
		} else {
			ARDiscardTabBtn tabBtn	= armsDiscardListPanelObj.transform.Find( "mainPanel/firearmsTab" ).GetComponent<ARDiscardTabBtn>();
			tabBtn.IsEnable		= true;
			tabBtn.enabled		= true;
			Image image			= armsDiscardListPanelObj.transform.Find( "mainPanel/firearmsPanel" ).GetComponent<Image>();
			image.enabled		= false;
		}

		// 車両の場合.
		if ( type == 1 ) {
			ARDiscardTabBtn tabBtn	= armsDiscardListPanelObj.transform.Find( "mainPanel/vehicleTab" ).GetComponent<ARDiscardTabBtn>();
			tabBtn.IsEnable		= false;
			tabBtn.enabled		= false;
			Image image			= armsDiscardListPanelObj.transform.Find( "mainPanel/vehiclePanel" ).GetComponent<Image>();
			image.enabled		= true;
		} else {
			ARDiscardTabBtn tabBtn	= armsDiscardListPanelObj.transform.Find( "mainPanel/vehicleTab" ).GetComponent<ARDiscardTabBtn>();
			tabBtn.IsEnable		= true;
			tabBtn.enabled		= true;
			Image image			= armsDiscardListPanelObj.transform.Find( "mainPanel/vehiclePanel" ).GetComponent<Image>();
			image.enabled		= false;
		}

		// 装甲の場合.
		if ( type == 2 ) {
			ARDiscardTabBtn tabBtn	= armsDiscardListPanelObj.transform.Find( "mainPanel/armorTab" ).GetComponent<ARDiscardTabBtn>();
			tabBtn.IsEnable		= false;
			tabBtn.enabled		= false;
			Image image			= armsDiscardListPanelObj.transform.Find( "mainPanel/armorPanel" ).GetComponent<Image>();
			image.enabled		= true;
		} else {
			ARDiscardTabBtn tabBtn	= armsDiscardListPanelObj.transform.Find( "mainPanel/armorTab" ).GetComponent<ARDiscardTabBtn>();
			tabBtn.IsEnable		= true;
			tabBtn.enabled		= true;
			Image image			= armsDiscardListPanelObj.transform.Find( "mainPanel/armorPanel" ).GetComponent<Image>();
			image.enabled		= false;
		}
	}

	/// <summary>
	/// Destroys the previous info object and creates a new one from the prefab of the current tab.
	/// When isDisp is true, it fills that object with the stats of element nodeID.
	/// </summary>
	private void DispArmsInfo( int nodeID, bool isDisp )
	{
		// 資材情報はクリアしておく.
		if ( armsDiscardInfoPanelObj != null ) {
			if ( armsDiscardArmsInfoObj != null ) {
				UnityEngine.Object.Destroy( armsDiscardArmsInfoObj );
			}
			switch ( selDispTab ) {
				case 0:
					armsDiscardArmsInfoObj	= UnityEngine.Object.Instantiate( armsDiscardArmsInfoFirearmsPrefab );
					// SetParent without false keeps the world transform, so the scale and position
					// are set explicitly on the next lines.
					armsDiscardArmsInfoObj.transform.SetParent( armsDiscardInfoPanelObj.transform.Find( "mainPanel" ) );
					armsDiscardArmsInfoObj.transform.localScale	= Vector3.one;
					// Places the info object 0.14 world units below the mainPanel, at the same x
					// and z.
					armsDiscardArmsInfoObj.transform.position	= new Vector3( armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.x,
																			   armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.y - 0.14f,
																			   armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.z );
					// When isDisp is false, nodeID is never read, which is why callers can pass -1
					// to show an empty info prefab.
					if ( isDisp ) {
						Image icon			= armsDiscardArmsInfoObj.transform.Find( "armsIcon" ).GetComponent<Image>();
						icon.enabled		= true;
						icon.sprite			= Resources.Load<Sprite>( WeaponDef.GetEquipIconPath( Soldier.EqType.WEAPON, arDisOwnList.weapons[nodeID].kind ) );
						Text armsName		= armsDiscardArmsInfoObj.transform.Find( "armsName" ).GetComponent<Text>();
						armsName.text		= WeaponDef.GetEquipKindStr( Soldier.EqType.WEAPON, arDisOwnList.weapons[nodeID].kind );
						Text armsNameDetail	= armsDiscardArmsInfoObj.transform.Find( "armsNameDetail" ).GetComponent<Text>();
						armsNameDetail.text	= arDisOwnList.weapons[nodeID].name;

						Text sortieCostNum	= armsDiscardArmsInfoObj.transform.Find( "sortieCost_num" ).GetComponent<Text>();
						sortieCostNum.text	= arDisOwnList.weapons[nodeID].add_cost_amn.ToString();

						Text rangeNum		= armsDiscardArmsInfoObj.transform.Find( "range_num" ).GetComponent<Text>();
						// An equal short and long range shows one number; otherwise it shows
						// "short～long", for example 2～5.
						if ( arDisOwnList.weapons[nodeID].range_short == arDisOwnList.weapons[nodeID].range_long ) {
							rangeNum.text	= arDisOwnList.weapons[nodeID].range_short.ToString();
						} else {
							rangeNum.text	= arDisOwnList.weapons[nodeID].range_short.ToString() + "～" + arDisOwnList.weapons[nodeID].range_long.ToString();
						}

						Text statFireH		= armsDiscardArmsInfoObj.transform.Find( "statusFire_h" ).GetComponent<Text>();
						statFireH.text		= "火力[対歩兵] : " + arDisOwnList.weapons[nodeID].atk_sol_max;
						Text statFireS		= armsDiscardArmsInfoObj.transform.Find( "statusFire_s" ).GetComponent<Text>();
						statFireS.text		= "火力[対装甲] : " + arDisOwnList.weapons[nodeID].atk_amr_max;
						Text statFireK		= armsDiscardArmsInfoObj.transform.Find( "statusFire_k" ).GetComponent<Text>();
						statFireK.text		= "火力[対航空] : " + arDisOwnList.weapons[nodeID].atk_fly_max;
						Text statAccy		= armsDiscardArmsInfoObj.transform.Find( "statusAccuracy" ).GetComponent<Text>();
						statAccy.text		= "命中精度 : " + arDisOwnList.weapons[nodeID].hit;

						Text statBullet		= armsDiscardArmsInfoObj.transform.Find( "statusBullet" ).GetComponent<Text>();
						// Values of 999 or more are shown as infinite ammunition instead of the
						// number.
						if ( arDisOwnList.weapons[nodeID].bullet >= 999 ) {
							statBullet.text	= "弾数 : ∞";
						} else {
							statBullet.text	= "弾数 : " + arDisOwnList.weapons[nodeID].bullet;
						}
						Text statCharge		= armsDiscardArmsInfoObj.transform.Find( "statusCharge" ).GetComponent<Text>();
						statCharge.text		= "装填 : " + arDisOwnList.weapons[nodeID].reload;
					}
					break;
				case 1:
					armsDiscardArmsInfoObj		= UnityEngine.Object.Instantiate( armsDiscardArmsInfoVehiclePrefab );
					armsDiscardArmsInfoObj.transform.SetParent( armsDiscardInfoPanelObj.transform.Find( "mainPanel" ) );
					armsDiscardArmsInfoObj.transform.localScale		= Vector3.one;
					armsDiscardArmsInfoObj.transform.position		= new Vector3( armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.x,
																				   armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.y - 0.14f,
																				   armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.z );
					if ( isDisp ) {
						Image icon			= armsDiscardArmsInfoObj.transform.Find( "armsIcon" ).GetComponent<Image>();
						icon.enabled		= true;
						icon.sprite			= Resources.Load<Sprite>( WeaponDef.GetEquipIconPath( Soldier.EqType.VEHICLE, arDisOwnList.vehicles[nodeID].kind ) );
						Text armsName		= armsDiscardArmsInfoObj.transform.Find( "armsName" ).GetComponent<Text>();
						armsName.text		= WeaponDef.GetEquipKindStr( Soldier.EqType.VEHICLE, arDisOwnList.vehicles[nodeID].kind );
						Text armsNameDetail	= armsDiscardArmsInfoObj.transform.Find( "armsNameDetail" ).GetComponent<Text>();
						armsNameDetail.text	= arDisOwnList.vehicles[nodeID].name;

						Text sortieCostNum	= armsDiscardArmsInfoObj.transform.Find( "sortieCost_num" ).GetComponent<Text>();
						sortieCostNum.text	= arDisOwnList.vehicles[nodeID].cost_fuel.ToString();

						Text unitType		= armsDiscardArmsInfoObj.transform.Find( "unit_type" ).GetComponent<Text>();
						// The class name is read from UODef.UnitClassStr using cls as the index.
						unitType.text		= UODef.UnitClassStr[arDisOwnList.vehicles[nodeID].cls];

						Text statCross		= armsDiscardArmsInfoObj.transform.Find( "statusCross" ).GetComponent<Text>();
						statCross.text		= "渡渉 : " + arDisOwnList.vehicles[nodeID].move;
						Text statArmor		= armsDiscardArmsInfoObj.transform.Find( "statusArmor" ).GetComponent<Text>();
						statArmor.text		= "装甲 : " + arDisOwnList.vehicles[nodeID].add_def;
						Text statAvoid		= armsDiscardArmsInfoObj.transform.Find( "statusAvoid" ).GetComponent<Text>();
						statAvoid.text		= "回避 : " + arDisOwnList.vehicles[nodeID].add_avo;
					}
					break;
				case 2:
					armsDiscardArmsInfoObj		= UnityEngine.Object.Instantiate( armsDiscardArmsInfoArmorPrefab );
					armsDiscardArmsInfoObj.transform.SetParent( armsDiscardInfoPanelObj.transform.Find( "mainPanel" ) );
					armsDiscardArmsInfoObj.transform.localScale		= Vector3.one;
					armsDiscardArmsInfoObj.transform.position		= new Vector3( armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.x,
																				   armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.y - 0.14f,
																				   armsDiscardInfoPanelObj.transform.Find( "mainPanel" ).position.z );
					if ( isDisp ) {
						Image icon			= armsDiscardArmsInfoObj.transform.Find( "armsIcon" ).GetComponent<Image>();
						icon.enabled		= true;
						// Tanks use eff_kind, not kind, both for the icon path and for the
						// category text.
						icon.sprite			= Resources.Load<Sprite>( WeaponDef.GetEquipIconPath( Soldier.EqType.TANK, arDisOwnList.tanks[nodeID].eff_kind ) );
						Text armsName		= armsDiscardArmsInfoObj.transform.Find( "armsName" ).GetComponent<Text>();
						armsName.text		= WeaponDef.GetEquipKindStr( Soldier.EqType.TANK, arDisOwnList.tanks[nodeID].eff_kind );
						Text armsNameDetail	= armsDiscardArmsInfoObj.transform.Find( "armsNameDetail" ).GetComponent<Text>();
						armsNameDetail.text	= arDisOwnList.tanks[nodeID].name;

						Text sortieCostNum	= armsDiscardArmsInfoObj.transform.Find( "sortieCost_num" ).GetComponent<Text>();
						sortieCostNum.text	= arDisOwnList.tanks[nodeID].cost_fuel.ToString();

						Text effectContent	= armsDiscardArmsInfoObj.transform.Find( "effect_content" ).GetComponent<Text>();
						effectContent.text	= arDisOwnList.tanks[nodeID].info;

						Text statArmor		= armsDiscardArmsInfoObj.transform.Find( "statusArmor" ).GetComponent<Text>();
						statArmor.text		= "装甲 : " + arDisOwnList.tanks[nodeID].add_def.ToString();
						Text statAvoid		= armsDiscardArmsInfoObj.transform.Find( "statusAvoid" ).GetComponent<Text>();
						statAvoid.text		= "回避 : " + arDisOwnList.tanks[nodeID].add_avo.ToString();
					}
					break;
			}
		}
	}

	/// <summary>
	/// Resets the three totals and adds fuel, ammunition and steel of every selected element in the
	/// current tab. Example: two selected weapons with fuel 10 and 5 give 15. Then it writes the
	/// totals to the info panel.
	/// </summary>
	private void CalcGetResourceVal()
	{
		obtainFuelVal		= 0;
		obtainAmmunitionVal	= 0;
		obtainSteelVal		= 0;
		for ( int idx = 0; idx < nodeEquips.Length; idx++ ) {
			if ( nodeEquips[idx].GetIsSelected() ) {
				switch ( selDispTab ) {
					case 0:
						obtainFuelVal		+= arDisOwnList.weapons[idx].fuel;
						obtainAmmunitionVal	+= arDisOwnList.weapons[idx].amm;
						obtainSteelVal		+= arDisOwnList.weapons[idx].steel;
						break;
					case 1:
						obtainFuelVal		+= arDisOwnList.vehicles[idx].fuel;
						obtainAmmunitionVal	+= arDisOwnList.vehicles[idx].amm;
						obtainSteelVal		+= arDisOwnList.vehicles[idx].steel;
						break;
					case 2:
						obtainFuelVal		+= arDisOwnList.tanks[idx].fuel;
						obtainAmmunitionVal	+= arDisOwnList.tanks[idx].amm;
						obtainSteelVal		+= arDisOwnList.tanks[idx].steel;
						break;
				}
			}
		}
		if ( armsDiscardInfoPanelObj != null ) {
			Transform child		= armsDiscardInfoPanelObj.transform.Find( "mainPanel/getResource" );
			Text fuelVal		= child.Find( "fuel/num" ).GetComponent<Text>();
			fuelVal.text		= obtainFuelVal.ToString();
			Text ammunitionVal	= child.Find( "ammunition/num" ).GetComponent<Text>();
			ammunitionVal.text	= obtainAmmunitionVal.ToString();
			Text steelVal		= child.Find( "steel/num" ).GetComponent<Text>();
			steelVal.text		= obtainSteelVal.ToString();
		}
	}

	/// <summary>
	/// Shows the counter as "選択数 n / 20". The text turns red when 20 is reached and is black below
	/// that.
	/// </summary>
	private void DispSelArmsCnt()
	{
		if ( armsDiscardInfoPanelObj != null ) {
			Text selCntText		= armsDiscardInfoPanelObj.transform.Find( "mainPanel/selectNodeNum" ).GetComponent<Text>();
			selCntText.text		= "選択数 " + selNodeCnt.ToString() + " / " + 20.ToString();
			if ( selNodeCnt >= 20 ) {
				 selCntText.color	= new Color( 1.0f, 0.0f, 0.0f, 1.0f );
			} else {
				 selCntText.color	= new Color( 0.0f, 0.0f, 0.0f, 1.0f );
			}
		}
		// Runs even when the info panel is missing; the check inside returns without any change
		// then.
		CheckEnableDiscardStartBtn();
	}

	/// <summary>
	/// Enables the start button only while at least one item is counted in selNodeCnt.
	/// </summary>
	private void CheckEnableDiscardStartBtn()
	{
		if ( armsDiscardInfoPanelObj != null ) {
			if ( selNodeCnt > 0 ) {
				Transform child		= armsDiscardInfoPanelObj.transform.Find( "arDiscardStartBtn" );
				ARDiscardStartBtn	startBtn	= child.GetComponent<ARDiscardStartBtn>();
				startBtn.enabled	= true;
				startBtn.IsEnable	= true;
			} else {
				Transform child		= armsDiscardInfoPanelObj.transform.Find( "arDiscardStartBtn" );
				ARDiscardStartBtn	startBtn	= child.GetComponent<ARDiscardStartBtn>();
				startBtn.enabled	= false;
				startBtn.IsEnable	= false;
			}
		}
	}

	/// <summary>
	/// Plays the slide-out animation on each panel that still exists; the panels are not destroyed
	/// here.
	/// </summary>
	public void DoBackViewAnimation()
	{
		if ( armsDiscardListPanelObj != null ) {
            ( armsDiscardListPanelObj.transform ).GetComponent<Animation>().Play( "ARDiscardListPanel@SlideOut" );
		}
		if ( armsDiscardInfoPanelObj != null ) {
            ( armsDiscardInfoPanelObj.transform ).GetComponent<Animation>().Play( "ARDiscardInfoPanel@SlideOut" );
		}
	}

    /// <summary>
    /// Replaces the chosen array in arDisOwnList with a sorted one and points nodeEquips at it. The
    /// switch uses equipType, not selDispTab. With isRefresh true, it returns to page 0 and
    /// rebuilds the list.
    /// </summary>
    public void SortDiscardList( DiscardEquipType equipType, DiscardSortType sortType, bool isRefresh = false )
    {
        switch ( equipType )
        {
            case DiscardEquipType.FireArms:
                arDisOwnList.weapons    = SortWeapon( sortType, arDisOwnList.weapons );
                nodeEquips  = arDisOwnList.weapons;
                break;
            case DiscardEquipType.Vehicle:
                arDisOwnList.vehicles   = SortVehicle( sortType, arDisOwnList.vehicles );
                nodeEquips  = arDisOwnList.vehicles;
                break;
            case DiscardEquipType.Armor:
                arDisOwnList.tanks      = SortArmor( sortType, arDisOwnList.tanks );
                nodeEquips  = arDisOwnList.tanks;
                break;
        }

        if ( isRefresh )
        {
            nowPage = 0;
            CreateListView( selDispTab, nowPage );
        }
    }

    /// <summary>
    /// Returns a new array sorted by the chosen stat. Ties are ordered by ascending wid, because
    /// OrderBy and ThenBy keep a full ordering.
    /// </summary>
    private Weapon[] SortWeapon( DiscardSortType sortType, Weapon[] weapons )
    {
        switch ( sortType )
        {
            case DiscardSortType.Default:
                // Default order is by ascending wid.
                return weapons.OrderBy( w => w.wid ).ToArray();
            case DiscardSortType.Category:
                return weapons.OrderByDescending( w => w.kind ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.VsInfantry:
                return weapons.OrderByDescending( w => w.atk_sol_max ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.VsArmor:
                return weapons.OrderByDescending( w => w.atk_amr_max ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.VsAviation:
                return weapons.OrderByDescending( w => w.atk_fly_max ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.RangeShort:
                // Short range and reload sort ascending; the other stats on this switch sort
                // descending.
                return weapons.OrderBy( w => w.range_short ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.RangeLong:
                return weapons.OrderByDescending( w => w.range_long ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.Hit:
                return weapons.OrderByDescending( w => w.hit ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.Ballet:
                return weapons.OrderByDescending( w => w.bullet ).ThenBy( w => w.wid ).ToArray();
            case DiscardSortType.Reload:
                return weapons.OrderBy( w => w.reload ).ThenBy( w => w.wid ).ToArray();
            // A sort type with no case here returns the input array itself, unsorted.
            default:
                return weapons;
        }
    }

    /// <summary>
    /// Sorts vehicles by vid, kind, move or add_def, with ties ordered by ascending vid. Any other
    /// sort type returns the input array as it is.
    /// </summary>
    private Vehicle[] SortVehicle( DiscardSortType sortType, Vehicle[] vehicles )
    {
        switch ( sortType )
        {
            case DiscardSortType.Default:
                return vehicles.OrderBy( v => v.vid ).ToArray();
            case DiscardSortType.Category:
                return vehicles.OrderByDescending( v => v.kind ).ThenBy( v => v.vid ).ToArray();
            case DiscardSortType.Move:
                return vehicles.OrderByDescending( v => v.move ).ThenBy( v => v.vid ).ToArray();
            case DiscardSortType.Armor:
                return vehicles.OrderByDescending( v => v.add_def ).ThenBy( v => v.vid ).ToArray();
        }

        return vehicles;
    }

    /// <summary>
    /// Sorts tanks by aid, eff_kind, add_def or add_avo, with ties ordered by ascending aid. Any
    /// other sort type returns the input array as it is.
    /// </summary>
    private Tank[] SortArmor( DiscardSortType sortType, Tank[] tanks )
    {
        switch ( sortType )
        {
            case DiscardSortType.Default:
                return tanks.OrderBy( t => t.aid ).ToArray();
            case DiscardSortType.Category:
                return tanks.OrderByDescending( t => t.eff_kind ).ThenBy( t => t.aid ).ToArray();
            case DiscardSortType.Armor:
                return tanks.OrderByDescending( t => t.add_def ).ThenBy( t => t.aid ).ToArray();
            case DiscardSortType.Avoidance:
                return tanks.OrderByDescending( t => t.add_avo ).ThenBy( t => t.aid ).ToArray();
        }

        return tanks;
    }

	/// <summary>
	/// Creates the confirmation popup without a parent and reports a view event with the name
	/// "IVPopupARDisConf". The caller receives the object to place and close.
	/// </summary>
	public GameObject CreatePopupDisArmsConf()
	{
		GameObject popupObj	= Instantiate( popupDisArmsConfPrefab );
		UAEventSender.SendViewCallEvent( "IVPopupARDisConf" );
		return popupObj;
	}

	/// <summary>
	/// Creates the completion popup in the same way and reports the name "IVPopupARDisDone".
	/// </summary>
	public GameObject CreatePopupDisArmsDone()
	{
		GameObject popupObj	= Instantiate( popupDisArmsDonePrefab );
		UAEventSender.SendViewCallEvent( "IVPopupARDisDone" );
		return popupObj;
	}

	/// <summary>
	/// Runs the base open and then resets the tab to 0. The panels are not built here, so
	/// CreatePanel must be called separately.
	/// </summary>
	public override void Open()
	{
		base.Open();
		selDispTab	= 0;
	}

	/// <summary>
	/// Runs the base close and then destroys both panels.
	/// </summary>
	public override void Close()
	{
		base.Close();

		DeletePanel();
	}
}
