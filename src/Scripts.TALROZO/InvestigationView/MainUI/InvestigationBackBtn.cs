/*
 * Provides a sprite back button whose IsOn setter swaps between the on and off sprites and hides
 * the overlay when turned on. Start finds the InvestigationView on the main camera. A click while
 * the button is off calls DoBackViewEff on that view, then resets the button's hover display.
 */
using UnityEngine;

using Quarotor.Common.GUI;

//==========================
/**
 * \note 作戦指揮所：共通：戻るボタンのClass
 *
 * \date 13/09/05.
 * \version 0.01
 */
//==========================
public class InvestigationBackBtn : SpriteMenuButton
{
	/// on状態の表示画像
	[SerializeField]
	private Sprite onSprite;
	/// off状態の表示画像
	[SerializeField]
	private Sprite offSprite;
	/// ON状態フラグ
	private bool isOn;
	/// メインシーンのマネージャのclassを参照する
	private InvestigationView main;

	protected override void Awake()
	{
		// SortingLayerの設定
		base.Awake();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}

	protected override void Start()
	{
		// 継承元の処理
		base.Start();
		// 作戦指揮所
		main = Camera.main.gameObject.GetComponent<InvestigationView>();
	}


	/// アクセサ
	public bool IsOn
	{
		get
		{
			return this.isOn;
		}
		set
		{
			this.isOn = value;
			if (this.isOn)
			{
				this.ButtonImage.sprite = onSprite;

				// Setting the overlay alpha to zero hides it while the button is on. Turning the
				// button off does not restore that alpha.
				Color color = OverlaySprite.color;
				color.a = 0f;
				OverlaySprite.color = color;

			}
			else
			{
				this.ButtonImage.sprite = offSprite;
			}
		}
	}

	/// このボタンがクリックされた時に呼ばれる処理
	protected override void ActionDone()
	{
		// 戻すだけなので、OnならクリックＯＦＦ
		if (this.isOn)
		{
			return;
		}
		else
		{
			// メインのシーン視点切り替え
			if (main != null)
			{
				 main.DoBackViewEff();
			}

			this.Prepare();
			this.OnPointerEnter();

		}
	}
}
