/*
 * Row button that shows one reward. The icon comes from the preloaded icon dictionary, keyed by a
 * bundle path built from kind and detail, and the row also shows title, content and count. Null
 * data clears and hides the row.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class HMRewardDataRow : UGUIMenuButton
{
	public void SetValue(HMRewardData data)
	{
		if (data == null)
		{
			this.Clear();
			return;
		}
		DebugEx.Log("セット前：" + CommonRes.GetItemIconsBundlePath(data.kind, data.detail));
		HMRewardResourceManager.Instance.DBGDictionary();
		// GetDicIcon indexes the dictionary directly, so this path must already have been
		// preloaded, or the lookup throws.
		this.imgIcon.sprite = HMRewardResourceManager.Instance.GetDicIcon(CommonRes.GetItemIconsBundlePath(data.kind, data.detail));
		this.txtKindName.text = "報酬";
		this.txtName.text = data.title;
		this.txtInfo.text = data.content;
		this.txtNum.text = "個数: " + data.num;
		base.IsEnable = true;
		base.gameObject.SetActive(true);
	}

	public void Clear()
	{
		this.imgIcon.sprite = null;
		this.txtKindName.text = null;
		this.txtName.text = null;
		this.txtInfo.text = null;
		this.txtNum.text = null;
		base.IsEnable = false;
		base.gameObject.SetActive(false);
	}

	[SerializeField]
	private Image imgIcon;

	[SerializeField]
	private Text txtKindName;

	[SerializeField]
	private Text txtName;

	[SerializeField]
	private Text txtInfo;

	[SerializeField]
	private Text txtNum;
}
