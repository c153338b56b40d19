/*
 * A No button that, when its action completes, drops focus and reports No to the
 * BattalionDissolvePopup on its grandparent object, which must exist there.
 */
using UnityEngine;
using Quarotor.Common.GUI;


public class BtnBattalionDissolvePopupNo : UGUIMenuButton
{
  [SerializeField]
  private Organization organization;


  protected override void Awake()
  {
    base.Awake();
  }

  // Use this for initialization
  protected override void Start()
  {
    base.Start();
  }

  // Update is called once per frame
  protected override void Update()
  {
    base.Update();
  }

  protected override void ActionDone()
  {
    isFocuce = false;
    transform.parent.parent.gameObject.GetComponent<BattalionDissolvePopup>().PushDissolvePopup(UODef.SelectedPopUpBtn.No);
  }
}
