/// <summary>
/// 出撃部隊選択セルボタン
/// </summary>
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 出撃部隊選択セル
/// </summary>
public class SallyUnitCell : UGUIMenuButton
{
	protected GameObject env;
	private SallyUnitSel sallyUnitSel;

	/// <summary>
	/// 出撃部隊選択セルボタンクラスの出撃部隊
	/// </summary>
	public int sallyUnitID;

	/// <summary>
	/// 出撃部隊選択処理取得
	/// </summary>
	private SallyUnitSel _SallyUnitSel
	{
		get
		{
			// Resolved lazily by finding the GameObject named "SallyUnitSelect"; if it is missing
			// the field stays null and the search repeats on the next access.
			if(sallyUnitSel == null)
			{
				env = GameObject.Find("SallyUnitSelect");
				if(env != null)
				{
					sallyUnitSel = env.GetComponent<SallyUnitSel>();
				}
			}
			return sallyUnitSel;
		}
	}

    #region ハンドル系関数
    protected override void OnClickUp()
    {
		SetIsLockClickableObj(true);

        base.OnClickUp();
    }
    #endregion //ハンドル系関数
    #region アクション系関数

    /// <summary>
    /// アクション終了（基本関数のオーバーライド）
    /// </summary>
    protected override void ActionDone()
    {
		// 出撃部隊変更
		if(_SallyUnitSel != null)
		{
			// Action code 1 with this cell's unit id selects that unit; the battle start button
			// sends code 2 instead.
			_SallyUnitSel.ActionSelBtn(1, sallyUnitID);
		}

        base.Prepare();

        // ポインタがこっち向いているなら、何につけても起動する
        base.OnPointerEnter();
    }

    #endregion //アクション系関数
}
