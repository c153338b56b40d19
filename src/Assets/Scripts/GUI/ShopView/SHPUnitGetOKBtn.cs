/*
 * Sets ShopView.IsUnitGetBtnOK to true when the OK button finishes its action, using the ShopView
 * that Start finds on the main camera.
 */
using UnityEngine;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network.API;

// パネル確認画面OKボタン(ユーザー選択型で選択したアイテムを購入して次へ)
public class SHPUnitGetOKBtn : UGUIMenuButton
{
    private ShopView main;

    protected override void Start()
    {
        base.Start();
        main = Camera.main.gameObject.GetComponent<ShopView>();
    }

    // OKボタンを押す
    protected override void ActionDone()
    {
        // Skipped when no ShopView was found.
        if (main != null)
        {
            main.IsUnitGetBtnOK = true;
        }

        base.Prepare();
        base.OnPointerEnter();
    }
}
