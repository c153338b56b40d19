/*
 * Drives the back button on the sally unit selection screen. The IsOn flag swaps the button
 * between two sprites and, while set, suppresses hover effects and the back action. Start looks up
 * SallyUnitSelectView on the object named "MainCamera" once. When a click's action completes with
 * the flag off, the button calls DoBackView on that view and resets itself, or only resets if no
 * view was found.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class SUSBackBtn : SpriteMenuButton {

	protected GameObject	env;
	SallyUnitSelectView		sallyUnitSelectView  = null;
	[SerializeField] private Sprite		onSprite;
	[SerializeField] private Sprite		offSprite;

	private bool				isOn = false;

	protected override void Awake() {
		base.Awake();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}

	// 最初の1度だけ読み込まれる
	protected override void Start() {
		base.Start();
		// 環境オブジェクトのフィッシング
		env = GameObject.Find("MainCamera");
		if( env != null ) {
			sallyUnitSelectView = env.GetComponent<SallyUnitSelectView>();
		}
	}

	public bool IsOn{
		get{
			return isOn;
		}
		set{
			isOn = value;
			if ( isOn ) {
				ButtonImage.sprite = onSprite;
	            // Turning on hides the overlay by zeroing its alpha while keeping its RGB, and
	            // turning off does not restore that alpha.
	            OverlaySprite.color = new Color(OverlaySprite.color.r,OverlaySprite.color.g,OverlaySprite.color.b,0.0f);
			}else{
				ButtonImage.sprite = offSprite;
			}
		}
	}

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone() {
		// While on, the completed action is ignored, so there is no back notification and no
		// reset.
		if ( isOn ) {
			return;
		}

		// ユニット選択画面を閉じるための通知
		if( sallyUnitSelectView != null ) {
			sallyUnitSelectView.DoBackView();
		}
		Prepare();
		// Calls the base method directly, so the hover state is re-applied after Prepare.
		base.OnPointerEnter();
	}

    protected override void OnPointerEnter()
    {
		if ( !isOn ) {
			base.OnPointerEnter();
		}
    }

    protected override void OnPointerExit()
    {
		if ( !isOn ) {
			base.OnPointerExit();
		}
    }
}
