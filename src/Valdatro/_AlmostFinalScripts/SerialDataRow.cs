/*
 * Row that displays one serial-code reward. SetValue fills the icon, title, content and count,
 * then enables and shows the row. Null data or Clear empties every field, disables the row and
 * hides it.
 */
using Quarotor.Common.Network;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class SerialDataRow : UGUIMenuButton
{
	// Serialcode 報酬構成
	[SerializeField] Image imgIcon;
	[SerializeField] Text txtKindName;
	[SerializeField] Text txtName;
	[SerializeField] Text txtInfo;
	[SerializeField] Text txtNum;

	public void SetValue(SerialCodeFinishStruct data)
	{
		if (data == null)
		{
			Clear();
			return;
		}

		// 使用済みリストにあるアイコン・説明を追加

		//アイコンはDicから参照
		DebugEx.Log("セット前："+CommonRes.GetItemIconsBundlePath(data.kind, data.id));
		HMRewardResourceManager.Instance.DBGDictionary();
		// The icon is looked up in the reward manager's dictionary by the bundle path built from
		// the reward's kind and id.
		imgIcon.sprite = HMRewardResourceManager.Instance.GetDicIcon(CommonRes.GetItemIconsBundlePath(data.kind, data.id));
		txtKindName.text = "報酬";
		txtName.text = data.title;
		txtInfo.text = data.content;
		txtNum.text = "個数: " + data.num;

		this.IsEnable = true;
		gameObject.SetActive (true);
	}

	public void Clear()
	{
		imgIcon.sprite = null;
		txtKindName.text = null;
		txtName.text = null;
		txtInfo.text = null;
		txtNum.text = null;

		this.IsEnable = false;
		gameObject.SetActive (false);
	}
}
