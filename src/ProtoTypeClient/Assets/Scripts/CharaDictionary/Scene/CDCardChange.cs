/*
 * Fills one card cell of the character dictionary from a Chara record: the thumbnail sprite from
 * CDResourceManager, a three-digit unit number and the completion icon. Each child component is
 * found by its hierarchy path on first access and cached in its ref field. CardChange is the only
 * entry point and can be called again to refill a reused cell.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class CDCardChange : MonoBehaviour {
	
	private Image refCardImage;
	private Text refUnitNum;
	private Image refCompIcon;
	private Animator refCompIconCtrl;
	private Image refCompIconOverlay;

	readonly int HashIDIdol = Animator.StringToHash("Idol");	
	
	
	public Image CardImage {
		get { 
			if (refCardImage == null) {
				refCardImage = transform.FindChild ("CardImage").GetComponent<Image> ();
			}
			return refCardImage;
		}
	}
	
	public Text UnitNum {
		get { 
			if (refUnitNum == null) {
				refUnitNum = transform.FindChild ("UnitNum").GetComponent<Text> ();
			}
			return refUnitNum;
		}
	}
	
	public Image CompIcon {
		get { 
			if (refCompIcon == null) {
				refCompIcon = transform.FindChild ("CompleteIcon").GetComponent<Image> ();
			}
			return refCompIcon;
		}
	}	
	
	public Animator CompIconCtrl {
		get { 
			if (refCompIconCtrl == null) {
				refCompIconCtrl = transform.FindChild ("CompleteIcon").GetComponent<Animator> ();
			}
			return refCompIconCtrl;
		}
	}	
	
	public Image CompIconOverlay {
		get { 
			if (refCompIconOverlay == null) {
				refCompIconOverlay = transform.FindChild ("CompleteIcon/Overlay").GetComponent<Image> ();
			}
			return refCompIconOverlay;
		}
	}	
	
	
	public void CardChange(Chara charaInfo){
		CardImage.sprite = CDResourceManager.Instance.GetThumbnailSprite(charaInfo.id);
		
		// Pads the id to three digits: id 7 gives "007", id 42 gives "042" and id 123 stays "123".
		// Ids of 1000 or more are printed with no padding.
		if(charaInfo.id < 10){
			//ユニットのIDが一桁の時
			UnitNum.text = "00" + charaInfo.id.ToString();
		}else if(charaInfo.id < 100){
			//ユニットのIDが二桁の時
			UnitNum.text = "0"  + charaInfo.id.ToString();
		}else{
			//ユニットのIDが三桁の時
			UnitNum.text = charaInfo.id.ToString();
		}
		
		// Only star == 1 shows the icon and its overlay. In both branches Idol is replayed from
		// time 0, so the animator starts from the same pose; when hidden it is then stopped.
		if(charaInfo.star == 1){
			// 持ってる
			CompIcon.enabled = true;
			CompIconOverlay.enabled = true;
			CompIconCtrl.Play(HashIDIdol,0,0.0f);
		}else{
			CompIcon.enabled = false;
			CompIconOverlay.enabled = false;
			CompIconCtrl.Play(HashIDIdol,0,0.0f);
			CompIconCtrl.Stop();
		}		

	}

}
