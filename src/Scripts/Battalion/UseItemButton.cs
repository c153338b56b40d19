/*
 * Menu button for one item in the use list, showing its icon, name and held count. SetUseItem
 * stores the item and fills those views, and IsVisible switches the GameObject's active state.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class UseItemButton : UGUIMenuButton
{
    #region Fields

    /// <summary>　アイテムアイコン　</summary>
    [SerializeField, Header("ItemInfo")]
    protected Image imgIcon;

    /// <summary> アイテム名　</summary>
    [SerializeField]
    protected Text lblName;

    /// <summary> アイテムの残り個数　</summary>
    [SerializeField]
    protected Text lblNum;


    /// <summary> 保存するアイテム情報 </summary>
    protected ItemInfo refItemInfo = null;

    #endregion

    #region Accessors

    /// <summary>　対応しているアイテム情報 </summary>
    public ItemInfo itemInfo { get { return refItemInfo; } }
    /// <summary>　対応しているアイテムサムネイル </summary>
    protected Sprite itemThumbnail { get { return imgIcon.sprite; } }

    /// <summary>　表示状態切り替え用</summary>
    public bool IsVisible
    {
        get
        {
            return this.gameObject.activeSelf;
        }
        set
        {
            // SetActive is called only when the state actually changes.
            if (this.gameObject.activeSelf != value)
            {
                this.gameObject.SetActive(value);
            }
        }
    }
    #endregion

    #region PublicMethods

    /// <summary>
    /// アイテム情報をセットする
    /// </summary>
    public virtual void SetUseItem(ItemInfo item, Sprite sprite)
    {
        refItemInfo = item;
        imgIcon.sprite = sprite;

        lblName.text = itemInfo.name;
        lblNum.text = itemInfo.num.ToString();

        // Example: a held count of 0 or less disables the button, though it stays visible.
        IsEnable = itemInfo.num <= 0 ? false : true;
    }

    #endregion
}
