/*
 * Shows one weapon entry in the unit organization list: SetEquipData stores the weapon record and
 * the selected branch type, MakeEquipDetail fills the icon, kind name and weapon name, and the
 * object is then activated. When the record's eq_flg is positive, the equipped label, the
 * equipping unit's face image and its background appear; otherwise they are hidden.
 * ClearEquipDetail blanks the texts and drops the record, so MakeEquipDetail must not run again
 * until new data is set. The unit image and background are child lookups cached on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

public class EquipmentObj : MonoBehaviour
{
  [SerializeField]
  public UGUIMenuButton btnSelect;
  [SerializeField]
  public Image equipmentKindIcon;         // 兵装種別アイコン
  [SerializeField]
  public Text equipmentKindStr;           // 兵装種別名
  [SerializeField]
  public Text equipmentNameStr;           // 兵装銘
  [SerializeField]
  public Text equippedStr;                // 既に装備されているテキスト
  /// <summary>
  /// 装備中ユニット画像
  /// </summary>
  private Image refEquipUnit;
  public Image EquipUnit
  {
    get
    {
      if (refEquipUnit == null)
      {
        refEquipUnit = transform.FindChild("UnitMask/EquipUnit").GetComponent<Image>();
      }
      return refEquipUnit;
    }
  }
  /// <summary>
  /// 装備中ユニット画像の後ろに表示する装備中BG
  /// </summary>
  private GameObject refEquipBGobj;
  public GameObject EquipBGobj
  {
    get
    {
      if (refEquipBGobj == null)
      {
        refEquipBGobj = transform.FindChild("EquipeUnit").gameObject;
      }
      return refEquipBGobj;
    }
  }

  private BattalionUnit_Equip_Arms equipArmsData;
  public BattalionUnit_Equip_Arms EquipArmsData
  {
    get { return equipArmsData; }
  }

  private int equipmentType;
  public int EquipmentType
  {
    get { return equipmentType; }
  }

  //表示される編成兵装のスロットの種類
  private int slotType;
  public int SlotType
  {
    get { return slotType; }
  }

  void Awake()
  {

  }
  void OnDestroy()
  {
    Resources.UnloadUnusedAssets();
  }
  void Start()
  {
  }

  //コンストラクタ
  public EquipmentObj(EquipmentObj equip)
  {
    equipArmsData = equip.equipArmsData;
    equipmentType = equip.equipmentType;
    slotType = equip.slotType;
  }

  public void Init()
  {

  }

  public void SetEquipData(BattalionUnit_Equip_Arms data, int type)
  {
    //装備兵装のデータ
    equipArmsData = data;
    //今選択中の兵科の編成兵装
    equipmentType = type;

    //装備兵装詳細を編成する
    MakeEquipDetail();
    //オブジェをアクティブ
    this.gameObject.SetActive(true);
  }

  // Update is called once per frame
  void Update()
  {
    if (btnSelect.ClickAction())
    {
      return;
    }
  }

  /// <summary>
  /// 兵装の詳細
  /// </summary>
  public void MakeEquipDetail()
  {
    //兵装アイコンを表示
    equipmentKindIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipmentType, equipArmsData.kind));
    //兵装種別名を表示
    equipmentKindStr.text = WeaponDef.GetEquipKindStr(equipmentType, equipArmsData.kind);
    //兵装の兵科に応じた兵装名を表示
    switch (equipmentType)
    {
      // Types 1 to 4 all show the record's name; any other type leaves the previous name text
      // unchanged.
      case 1:
        equipmentNameStr.text = equipArmsData.name;
        break;

      case 2:
        equipmentNameStr.text = equipArmsData.name;
        break;

      case 3:
        equipmentNameStr.text = equipArmsData.name;
        break;

      case 4:
        equipmentNameStr.text = equipArmsData.name;
        break;
    }

    //兵装ユニットが装備中ならテキストと装備ユニット画像を表示する
    if (equipArmsData.eq_flg > 0)
    {
      equippedStr.gameObject.SetActive(true);
      EquipUnit.enabled = true;
      // The face image comes from EquipmentResourceManager, keyed by the record's uid.
      EquipUnit.sprite = EquipmentResourceManager.Instance.GetBundleFaceImg(EquipArmsData.uid);
      EquipBGobj.SetActive(true);
    }
    else
    {
      equippedStr.gameObject.SetActive(false);
      EquipUnit.enabled = false;
      EquipBGobj.SetActive(false);
    }
  }

  /// <summary>
  /// 詳細表示をすべて空にし、兵装データもクリアを行います。
  /// </summary>
  public void ClearEquipDetail()
  {
    // The icon and equipped indicators are left as they were; only the texts and the record are
    // reset.
    equipmentKindStr.text = string.Empty;
    equipmentNameStr.text = string.Empty;
    equipArmsData = null;
  }
}
