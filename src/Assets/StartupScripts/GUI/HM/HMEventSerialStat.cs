/*
 * Displays one serial code entry. On every call, SetValue looks up the title, code and background
 * under fixed child paths and copies the title and code. It greys the background when flg is 0 and
 * sets it to white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class HMEventSerialDataStat : MonoBehaviour {

	// パラメータ.
	private Text txtTitle;
	private Text txtCode;
	private Image bgCode;

	private int idx;
	private int flg;

	/// <summary>
	// コンポーネントの取得.
	/// </summary>
	private void GetComponentsInst()
	{
		txtTitle = transform.Find ("header/text").GetComponent<Text> ();
		txtCode = transform.Find ("content/text").GetComponent<Text> ();
		bgCode = transform.Find ("content/bg").GetComponent<Image> ();
	}

	public void SetValue(Quarotor.Common.Network.EventSerialCodeStat stat)
	{
		GetComponentsInst();
		this.flg = stat.flg;
		txtTitle.text = stat.title;
		txtCode.text = stat.code;
		this.bgCode.color =  (this.flg == 0)? Color.grey: Color.white;
	}
}
