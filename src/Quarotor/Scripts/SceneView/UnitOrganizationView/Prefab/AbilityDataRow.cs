/*
 * Displays one skill as a list row that is itself a button and owns a strengthen button, an icon,
 * a name, level pips, a description and required-points text, all found by child name. Awake looks
 * these up and saves the row's default sprite and header text so SetData can restore them when the
 * row is reused for another skill. SetData shows an interactive row. SetDispOnlyData shows the
 * same data read-only, hiding the points and the strengthen button and removing button behaviour.
 * Passing null drops the looked-up references and hides the row, so the next call with data finds
 * them again.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;
using UnityEngine.UI;

/// <summary>
/// スキル一覧の行クラス
/// </summary>
public class AbilityDataRow : UGUIMenuButton
{
	/// <summary>
	/// 強化ボタン
	/// </summary>
	private UGUIMenuButton btnStrength;
	public UGUIMenuButton ButtonStrength { get { return btnStrength; } }
	/// <summary>
	/// スキルアイコンイメージ
	/// </summary>
	private Image imgIcon;
	/// <summary>
	/// スキル名
	/// </summary>
	private Text txtName;
	/// <summary>
	/// スキルレベル画像
	/// </summary>
	private Image[] imgLvIcons;
	/// <summary>
	/// スキル説明文
	/// </summary>
	private Text txtInfo;
	/// <summary>
	/// 次のレベルに必要なスキルポイント
	/// 「必要ポイント」のヘッダー
	/// </summary>
	private Text txtExpNextHeader;
	/// <summary>
	/// 「必要ポイント」に続いて表記する数字
	/// </summary>
	private Text txtExpNext;

	/// <summary>
	/// Frame sprite for a row whose skill is at max level and can't be levelled further.
	/// </summary>
	private Sprite sprLvMax;

	/// <summary>
	/// sprDefault and strExpNextHeader hold the Awake-time look so SetData can undo the max-level
	/// changes.
	/// </summary>
	private Sprite sprDefault;
	private string strExpNextHeader;

	private void GetComponentsInst()
	{
		btnStrength   = base.transform.Find("btnStrength").GetComponent<UGUIMenuButton>();//ボタン

		imgIcon = base.transform.Find("imgIcon").GetComponent<Image>();//アイコン
		txtName = base.transform.Find("txtSkillName").GetComponent<Text>();//名前
		// Includes inactive images, since SetLevelIcon hides and shows them by index.
		imgLvIcons  = base.transform.Find("SkillLv").GetComponentsInChildren<Image>(true);//レベルアイコン

		txtInfo   = base.transform.Find("txtSkillInfo").GetComponent<Text>();//情報
		txtExpNext = base.transform.Find("txtSkillRequiredPoint").GetComponent<Text>();//次までに必要なスキルポイント

		sprLvMax = Resources.Load<Sprite>("Images/UnitOrganizationView/PvP/SkillTree/senzyutsu_waku_c");

		txtExpNextHeader = base.transform.Find("txtSkillRequiredPointHeader").GetComponent<Text>();
	}

	protected override void Awake()
	{
		base.Awake();
		GetComponentsInst();
		sprDefault = ButtonImage.sprite;
		strExpNextHeader = txtExpNextHeader.text;
	}

	/// <summary>
	/// 表示するだけのスキルデータをセット
	/// 強化ボタンを非表示にする
	/// </summary>
	/// <param name="data"></param>
	public void SetDispOnlyData(PlayerAbilityPopup.AbilityInfo data)
	{
		//初期化前
		if (data == null)
		{
			imgIcon = null;
			txtName = null;
			imgLvIcons = null;
			txtInfo = null;
			txtExpNext = null;
			this.gameObject.SetActive(false);
			return;
		}

		// Finds the children again when an earlier null call cleared them.
		if (imgIcon == null || imgLvIcons == null) GetComponentsInst();
		imgIcon.sprite = null;

		txtName.text = data.name;
		txtInfo.text = data.info;
		txtExpNext.text = data.next_point.ToString();
		this.transform.Find("txtSkillRequiredPointHeader").gameObject.SetActive(false);
		this.transform.Find("txtSkillRequiredPoint").gameObject.SetActive(false);

		SetLevelIcon(data);
		SetSkillIcon(data);

		this.gameObject.SetActive(true);

		//強化ボタンを消す
		btnStrength.gameObject.SetActive(false);
		// Removes the first UGUIMenuButton on this object. Because AbilityDataRow derives from
		// UGUIMenuButton, this may be the row itself, so the row stops acting as a button.
		GameObject.Destroy(this.GetComponent<UGUIMenuButton>());
	}

	public void SetData(PlayerAbilityPopup.AbilityInfo data)
	{
		//初期化前
		if (data == null)
		{
			imgIcon = null;
			txtName = null;
			imgLvIcons = null;
			txtInfo = null;
			txtExpNext = null;
			this.gameObject.SetActive(false);
			return;
		}

		if (imgIcon == null || imgLvIcons == null) GetComponentsInst();
		imgIcon.sprite    = null;

		txtName.text      = data.name;
		txtInfo.text      = data.info;
		txtExpNext.text   = data.next_point.ToString();

		SetLevelIcon(data);
		SetSkillIcon(data);

		this.gameObject.SetActive(true);

		// Reset on every call because rows are reused. Without it, a row that last showed a maxed
		// skill would keep its empty texts and max sprite.
		btnStrength.IsEnable = true;
		IsEnable = true;
		txtExpNextHeader.text = strExpNextHeader;
		ButtonImage.sprite = sprDefault;

		//ステータスボタンを触れられなくする。見た目が変わる
		if (data.can_lv_up == 0)
		{
			btnStrength.IsEnable = false;
			// The whole row grays out as maxed only when the skill can't be levelled and is at or
			// above max_lv. Otherwise just the strengthen button is disabled.
			if (data.lv >= data.max_lv)//MAXレベルかつスキルポイント足りていない
			{
				//ボタン本体を見た目だけ変える
				IsEnable = false;
				txtExpNextHeader.text = string.Empty;
				txtExpNext.text = string.Empty;
				ButtonImage.sprite = sprLvMax;
			}
		}
		if (data.lv == 0)
		{
			// An unacquired skill gets the acquire label, and a not-acquired text replaces its
			// description.
			btnStrength.Label.text = "習得";
			txtInfo.text = "未習得";
		}

	}

	/// <summary>
	/// Unlike the null paths, this leaves the row active and keeps imgLvIcons. The next SetData
	/// still finds all children again because imgIcon is null.
	/// </summary>
	public void Clear()
	{
		imgIcon = null;
		txtName = null;
		txtInfo = null;
		txtExpNext = null;
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// LVアイコンのセット
	/// </summary>
	/// <param name="data">Data.</param>
	private void SetLevelIcon(PlayerAbilityPopup.AbilityInfo data)
	{
		if (data == null || imgLvIcons == null)
		{
			return;
		}

		//目標レベルのアイコンの数を表示
		foreach (Image img in imgLvIcons)
		{
			img.gameObject.SetActive(false);
		}

		// Needs at least max_lv images. For example, max_lv 5 and lv 2 show five pips, the first
		// two white and the other three gray.
		for (int i = 0; i < data.max_lv; i++)
		{
			imgLvIcons[i].color = Color.gray;
			imgLvIcons[i].gameObject.SetActive(true);
		}

		for (int i = 0; i < data.lv; i++)
		{
			imgLvIcons[i].color = Color.white;
		}

	}

	/// <summary>
	/// スキルアイコンのセット
	/// </summary>
	/// <param name="data"></param>
	private void SetSkillIcon(PlayerAbilityPopup.AbilityInfo data)
	{
		//初期化前
		if (data == null || imgIcon == null)
		{
			return;
		}

		imgIcon.sprite = CombatSkillDef.GetSkillListIcon((CombatSkillDef.Kind)data.kind, (CombatSkillDef.Target)data.target);
	}
}
