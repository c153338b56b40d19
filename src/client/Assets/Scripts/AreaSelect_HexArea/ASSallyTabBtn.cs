/*
 * Tab button that asks the scene object JurisdictionAreaSelect to rebuild its scroll view with
 * CreateScrollView(true) when clicked while off. A click raises that object's isPushConfBtn flag
 * and locks clickable objects, and ActionDone lowers both again. While IsOn is true, hover effects
 * are skipped.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class ASSallyTabBtn : SpriteMenuButton {

	protected GameObject env;

	private JurisdictionAreaSel jurisdictionAreaSel;

	[SerializeField]
	private Sprite onSprite;
		
		[SerializeField]
	private Sprite offSprite;

	private bool isOn = false;

	protected override void Awake()
	{
		base.Awake();
		
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		
		// If no object has this name, the reference stays null and every call on it below is
		// skipped.
		env = GameObject.Find("JurisdictionAreaSelect");
		if(env != null){
			this.jurisdictionAreaSel = env.GetComponent<JurisdictionAreaSel>();
		}
	}

	public bool IsOn
	{
		get { return this.isOn; }
		// Turning on also zeroes the overlay sprite's alpha; turning off restores offSprite but
		// leaves that alpha unchanged.
		set { this.isOn = value;
			if(isOn == true){
				this.ButtonImage.sprite = this.onSprite;
				var col = this.OverlaySprite.color;
				col.a = 0f;
				this.OverlaySprite.color = col;
			}else{
				this.ButtonImage.sprite = this.offSprite;
			}
		}
	}

	protected override void OnClickUp()
	{
		if(this.jurisdictionAreaSel != null){
			this.jurisdictionAreaSel.isPushConfBtn = true;
		}
		
		this.SetIsLockClickableObj(true);
		
		base.OnClickUp();
	}
	
	protected override void ActionDone()
	{
		// A tab that is already on only undoes what OnClickUp set, with no rebuild and no call to
		// Prepare.
		if (IsOn) {
			if( jurisdictionAreaSel != null ){
				jurisdictionAreaSel.isPushConfBtn = false;
			}
			SetIsLockClickableObj(false);
			return;
		}
		if( jurisdictionAreaSel != null ){
			// Passing true is the one behavioural difference from ASExpeditionTabBtn, which passes
			// false.
			this.jurisdictionAreaSel.CreateScrollView(true);
			jurisdictionAreaSel.isPushConfBtn = false;
		}
		SetIsLockClickableObj(false);
		
		base.Prepare();
	}
	
	protected override void OnPointerEnter()
	{
		if (IsOn) {
			return;
		}
		base.OnPointerEnter ();
	}
	
	protected override void OnPointerExit()
	{
		if (IsOn) {
			return;
		}
		base.OnPointerExit ();
	}
	
	public void SetEnable( bool isSelected ){
		// A deselected tab loses its collider, so it takes no clicks.
		this.gameObject.GetComponent<BoxCollider>().enabled = isSelected;
		if (isSelected) {
			this.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/AreaSelect/JrsAreaSelect/haken_tab_02");
		} else {
			this.gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/AreaSelect/JrsAreaSelect/haken_tab_01");
		}
	}
}
