/*
 * Pager button that shows a page number on its label.
 */
using UnityEngine;

using UnityEngine.UI;
using Quarotor.Common.GUI;

public class OLPagerGuideBtn : UGUIMenuButton {

    #region member
    private Text refPagerNum;
    #endregion
    #region property
    public Text PegerNum {
        get {
            if (refPagerNum == null)
            {
                // Reuses the Label provided by the base class, cached on first access.
                refPagerNum = Label; 
            }
            return refPagerNum;
        }
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    public void SetPagerNum(int pageNum)
    {
        // Writes the number as plain digits; a negative number keeps its minus sign.
        PegerNum.text = pageNum.ToString();
    }

}
