/*
 * Plain data record for one reward. HMRewardDataRow reads its kind, detail, title, content and
 * num.
 */
using UnityEngine;

public class HMRewardData
{
	public int present_id;

	public int id;

	public int idx;

	public int kind;

	public int num;

	public string title;

	public int detail;

	public string name;

	public string info;

	public string content;

	public string img;

	public string date_send;

	public string date_receipt;

	public int state;
}
