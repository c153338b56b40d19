/*
 * Defines a repair toggle button that behaves like the add-line button but reports the repair
 * identifier, plus the RepairCharaDisp view that both buttons report to. RepairCharaDisp holds the
 * button identifier constants and the confirmation popup prefabs. On each selection it writes the
 * identifier into the rlstat field of the RepairLineView found on the MainCamera object, which is
 * how button presses reach the main view.
 */
using UnityEngine;
using Quarotor.Common.GUI;


public class RepairCharaBtn : SpriteMenuButton
{
	protected	GameObject		env;
	private 	RepairCharaDisp repairCharaDisp;
	
	[SerializeField] private Sprite onSprite;
	[SerializeField] private Sprite offSprite;
	private bool	isOn;
	
	protected override void Awake()
	{
		base.Awake();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	protected override void Start()
	{
		base.Start();
		env = GameObject.Find("RepairCharaDisp");
		if (env != null)
		{
			repairCharaDisp = env.GetComponent<RepairCharaDisp>();
		}
	}
	
	public bool IsOn
	{
		get{
			return isOn;
		}
		set{
			isOn = value;
			
			if(isOn){
				ButtonImage.sprite = onSprite;
				Color color = OverlaySprite.color;
				color.a = 0.0f;
				OverlaySprite.color = color;
				
			} else {
				ButtonImage.sprite = offSprite;
				
			}
		}
	}
	
	protected override void ActionDone()
	{
		isFocuce = false;
		IsOn = !isOn;
		
		if(repairCharaDisp != null)
		{
			repairCharaDisp.ActionSelBtn(RepairCharaDisp.REPAIR_CHARA_DISP_BTN_REPAIR,-1);
		}
		
		base.Prepare();
		OnPointerEnter();
	}
}

/*
 * 修理画面のボタン操作と確認表示を管理する
 * */
public class RepairCharaDisp : SUSBaseView {

	// 修理画面ボタン関連
	public const int REPAIR_CHARA_DISP_BTN_NONE = 0;	// 未選択状態
	public const int REPAIR_CHARA_DISP_BTN_REPAIR = 1;	// 修理、IsOnで制御

	public const int REPAIR_CHARA_DISP_BTN_REPAIR_FAST = 2;	// 高速修理、IsOnで制御
	
	public const int REPAIR_CHARA_DISP_BTN_ADD_LINE = 3;	// ロスト隊編成、IsOnで制御
	
	public const int REPAIR_CHARA_DISP_BTN_SORT = 4;	// 並び変え

	/// <summary>
	/// Dialog answers use identifiers 10 and up, kept apart from the toggle and sort identifiers 0
	/// to 4.
	/// </summary>
	public const int REPAIR_CHARA_DISP_BTN_OK = 10;		// ok
	public const int REPAIR_CHARA_DISP_BTN_YES = 11;	// yes
	public const int REPAIR_CHARA_DISP_BTN_NO = 12;		// no


	public GameObject popupRepairConfPrefab;	// 修理確認表示
	public GameObject popupRepairFastConfPrefab;	// 高速修理確認表示

	public GameObject popupAddLineConfPrefab;	// ロスト隊編成確認表示
	public GameObject popupAddLineConfDonePrefab;	// ロスト隊編成完了表示
	

	protected GameObject env;
	RepairLineView main;
	/// <summary>
	/// Looks up MainCamera lazily and caches the RepairLineView; while the lookup fails it returns
	/// null and tries again on the next access.
	/// </summary>
	private RepairLineView Main{
		get{
			if (main == null)
			{
				env = GameObject.Find ("MainCamera");
				if (env != null){
					main = env.GetComponent<RepairLineView> ();
				}
			}
			return main;
		}
	}
	
	private void Start()
	{
		
	}
	
	
	
	public void ActionSelBtn(int selBtn, int selCharaID)
	{
		// Overwrites the main view's state with the pressed button's identifier, e.g. 3 for the
		// add-line button.
		Main.rlstat = selBtn;
	}


	public GameObject CreatePopupRepairConf()
	{
		// Returns the prefab assigned in the Inspector itself, not an instance of it.
		return popupRepairConfPrefab;
	}

	public GameObject CreatePopupRepairFastConf()
	{
		return popupRepairFastConfPrefab;
	}

	public GameObject CreatePopupAddLineConf()
	{
		return popupAddLineConfPrefab;
	}

	public GameObject CreatePopupAddLineConfDone()
	{
		return popupAddLineConfDonePrefab;
	}


	public override void Open()
	{
		base.Open();
	}
	
	public override void Close()
	{
		base.Close();
	}	
	
}
