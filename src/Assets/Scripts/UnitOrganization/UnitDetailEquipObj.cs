/*
 * Displays one equipment slot of a unit as a UI row. Init records the slot index, slot type and
 * unit kind, and SetEquipData attaches the equipped arms and shows the row. Both then rebuild the
 * row through MakeEquipDetail, which takes the slot label and icon from UODef tables indexed by
 * [unitKind, slotIdx]. A slotType of 0 uses the B image areas and hides both buttons. Any other
 * slotType uses the A areas and shows either the release button with the equipment name or the
 * no-equipment text. Init must run before SetEquipData, because the table lookup depends on the
 * values Init stores.
 */
using UnityEngine;

public class UnitDetailEquipObj : MonoBehaviour
{
    // 装備変更ボタン
    [SerializeField] public Quarotor.Common.GUI.UGUIMenuButton btnSelect;

    // はずすボタン
    [SerializeField] public Quarotor.Common.GUI.UGUIMenuButton btnRelease;

	// デバッグボタン装備変更ボタン
	[SerializeField] public Quarotor.Common.GUI.UGUIMenuButton btnDebug;

    // Textオブジェクト
    [SerializeField] public UnityEngine.UI.Text kindStr;  // 装備箇所
    [SerializeField] public UnityEngine.UI.Text nameVal;  // 装備名

    //装備無しのStr
    [SerializeField] public UnityEngine.UI.Text equipStr;

    // Imageオブジェクト
    [SerializeField] public UnityEngine.UI.Image imgKindAreaA;
    [SerializeField] public UnityEngine.UI.Image imgNameAreaA;
    [SerializeField] public UnityEngine.UI.Image imgKindAreaB;
    [SerializeField] public UnityEngine.UI.Image imgNameAreaB;
    [SerializeField] public UnityEngine.UI.Image slotIcon;

    public BattalionUnit_Equip_Arms EquipArmsData 
    {
        get { return equipArmsData; }
    }

    public int SlotIdx
    { 
        get { return slotIdx; }
    }

    public int SlotType
    {
        get { return slotType; }
    }

    /// <summary>
    /// Null means the slot is empty, and MakeEquipDetail then shows the no-equipment text instead
    /// of the release button.
    /// </summary>
    BattalionUnit_Equip_Arms equipArmsData;

    int slotIdx;
    int slotType;
    int unitKind;
    
    void Awake()
    {

    }
    void OnDestroy()
    {
		// Frees assets that nothing references any more, such as slot icon sprites loaded with
		// Resources.Load, once this row is destroyed.
		Resources.UnloadUnusedAssets();
	}

    void Start()
    {

    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init(int idx, int type, int unitKind)
    {
        // 初期化
        equipArmsData = null;

        slotIdx = idx;
        slotType = type;
        this.unitKind = unitKind;

        MakeEquipDetail(slotIdx);
    }

    /// <summary>
    /// 装備データ設定.
    /// </summary>
    public void SetEquipData(BattalionUnit_Equip_Arms data)
    {
        equipArmsData = data;
		
        MakeEquipDetail(slotIdx);
        // The row is activated only after its content is filled, so a hidden row appears already
        // up to date.
        base.gameObject.SetActive(true);
    }

    void Update()
    {
       
    }

    /// <summary>
    /// 装備単位の詳細更新.
    /// </summary>
    public void MakeEquipDetail(int idx)
    {
        // Both indexes must lie inside the UODef tables; an out-of-range unitKind or slotIdx
        // throws IndexOutOfRangeException.
        kindStr.text = UODef.EquipSlotName[unitKind, slotIdx];
        slotIcon.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(UODef.EquipSlotIcon[unitKind, slotIdx]);
        nameVal.text = "";

        // Shown by default; only the slotType 0 branch hides it again.
        btnSelect.gameObject.SetActive(true);

        if (slotType != 0)
        {
            imgKindAreaA.gameObject.SetActive(true);
            imgNameAreaA.gameObject.SetActive(true);
            imgKindAreaB.gameObject.SetActive(false);
            imgNameAreaB.gameObject.SetActive(false);

            // For example, with slotType 1 and no data, the release button is hidden and the
            // no-equipment text is shown.
            if (equipArmsData != null)
            {
                nameVal.text = equipArmsData.name.ToString();

                btnRelease.gameObject.SetActive(true);
                equipStr.gameObject.SetActive(false);
            }
            else
            {
                btnRelease.gameObject.SetActive(false);
                equipStr.gameObject.SetActive(true);
            }
        }
        else
        {
            // With slotType 0, the buttons and the no-equipment text are hidden whatever
            // equipArmsData holds, so nameVal stays empty.
            imgKindAreaA.gameObject.SetActive(false);
            imgNameAreaA.gameObject.SetActive(false);
            imgKindAreaB.gameObject.SetActive(true);
            imgNameAreaB.gameObject.SetActive(true);

            btnRelease.gameObject.SetActive(false);
            btnSelect.gameObject.SetActive(false);

            equipStr.gameObject.SetActive(false);

        }
    }
    public void ClearEquipDetail()
    {
        // Only hides the parameter child and drops the data; the labels keep their old text until
        // MakeEquipDetail runs again.
        GameObject unitParameter = this.transform.FindChild("unitParameter").gameObject;
        unitParameter.SetActive(false);
        equipArmsData = null;
    }
}
