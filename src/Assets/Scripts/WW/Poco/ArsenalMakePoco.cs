/// <summary>
/// Defines plain data shapes with no behavior, apart from the selection flag in DiscardEquipBase.
/// The first classes are inputs with public fields, such as material amounts, an id or a string of
/// arms. The response region holds classes built from ints, strings, floats and nested objects.
/// Shared building blocks recur: Mat holds amm, fuel and steel; Item holds five counts; Limited
/// wraps gacha entries; Arm is listed by two classes. The item_buy region describes the shop
/// entries whose name, info, price and num IVItemBuyPopup displays through WGMakeLineInfo.
/// </summary>
public class ARMakeInput
{
    public int amm;
    public int fuel;
    public int steel;
}

/// <summary>
/// Carries only lid, unlike the three material amounts in ARMakeInput.
/// </summary>
public class ARDevTreeUnlock
{
    public int lid;
}

/// <summary>
/// The arms to discard are carried as a single string, not as an array.
/// </summary>
public class ARDiscardArmsIDList
{
    public string arms;
}

#region response
/// <summary>
/// mat and mat_mg share the Mat type, and limited and arms_make_limited share Limited, so each pair
/// has the same shape.
/// </summary>
public class InvestBaseInfo
{
    public int plv { get; set; }
    public int tlv { get; set; }
    public int lvup_plv { get; set; }
    public int lvup_fel { get; set; }
    public int lvup_amn { get; set; }
    public int lvup_stl { get; set; }
    public int max_mwg { get; set; }
    public int max_arms { get; set; }
    public int max_arms_mg { get; set; }
    public Mat mat { get; set; }
    public Mat mat_mg { get; set; }
    public Item item { get; set; }
    public Limited limited { get; set; }
    public Limited arms_make_limited { get; set; }
    public int tuto { get; set; }
    public int c_num { get; set; }
    public int c_max { get; set; }
    public int a_num { get; set; }
    public int a_max { get; set; }
}

/// <summary>
/// Repeats the level and cap members of InvestBaseInfo, but holds amm, fuel and steel directly
/// instead of in a Mat.
/// </summary>
public class InvestTechLvUp
{
    public int amm { get; set; }
    public int fuel { get; set; }
    public int steel { get; set; }
    public int tlv { get; set; }
    public int lvup_plv { get; set; }
    public int lvup_fel { get; set; }
    public int lvup_amn { get; set; }
    public int lvup_stl { get; set; }
    public int max_mwg { get; set; }
    public int max_arms { get; set; }
}

/// <summary>
/// IVItemBuyPopup reads purchase in most steps, and purchase_make[0] and purchase_makesp[0] to [3]
/// in step 36. Choosing buyItemId 5 therefore needs at least four purchase_makesp entries.
/// </summary>
public class WGMakeLineInfo
{
    public Line[] lines { get; set; }
    /// <summary>
    /// Named items here, while every other class holding an Item calls that member item.
    /// </summary>
    public Item items { get; set; }
    public Mat mat { get; set; }
    public WGAddLineItem purchase { get; set; }
    public WGAddMakeItem[] purchase_make { get; set; }
    public WGAddMakeSPItem[] purchase_makesp { get; set; }
    public Limited limited { get; set; }
    public int pt { get; set; }
}

/// <summary>
/// is_open is an int and now is a string; both are kept as given rather than converted.
/// </summary>
public class Limited
{
    public int is_open { get; set; }
    public string now { get; set; }
    public MakeArmsGacha[] gacha { get; set; }
}
// Gacha変革にともないpickup対応したため、クラス名がわかりづらい
public class MakeArmsGacha
{
    // 武器娘ガチャID
    public int id;
    // ガチャ種別（武器娘ガチャは1で固定）
    public int kind;
    // ガチャ名称
    public string name;
    // 開始時刻
    public string start;
    // 終了時刻
    public string end;
    // 必要手持ち数
    public int need_item;
    // 必要交換数
    public int need_mat;

    // recommendのデータ
    public BattalionMember[] recommend { get; set; }

    //　pickup対象かどうか
    public int add_pt { get; set; }
}

public class Line
{
    public int idx { get; set; }
    public string start { get; set; }
    public int time { get; set; }
    public int state { get; set; }
    public int remain { get; set; }
}

/// <summary>
/// These five counts are shared by InvestBaseInfo, WGMakeLineInfo, WGMakeOutput,
/// WGMakeUseRapidItem, ARDevTree and ARDevUnlockArm, so adding a member changes all six.
/// </summary>
public class Item
{
    public int makeitem { get; set; }
    public int makesp { get; set; }
    public int makelim { get; set; }
    public int rapidmake { get; set; }
    public int rapidrepair { get; set; }
}

public class WGMakeOutput
{
    public int time { get; set; }
    public Mat mat { get; set; }
    public Item item { get; set; }
    public int pt { get; set; }
}

public class WGMakeGetChara
{
    public int cid { get; set; }
    public string name { get; set; }
    public string nickname { get; set; }
    public int cls { get; set; }
    public string img { get; set; }
    public string voice { get; set; }
}

public class WGMakeUseRapidItem
{
    public Item item { get; set; }
}

public class WGMakeCharaList
{
    public WGMakeChara[] chara { get; set; }
}

public class WGMakeChara
{
    public string name { get; set; }
    public string img { get; set; }
    public float rate { get; set; }
}

public class ARMakeArmList
{
    public Arm[] arms { get; set; }
}

public class ARMakeOutput
{
    public int aid { get; set; }
    public int kind { get; set; }
    public string name { get; set; }
    public string img { get; set; }
    public Mat mat { get; set; }
    public Mat mat_mg { get; set; }
}

public class ARDevTree
{
    public ARDevList[] lists { get; set; }
    public Mat mat { get; set; }
    public Item item { get; set; }
}

/// <summary>
/// The material triple. ARMakeInput, WGMakeInput and several flat classes reuse the same three
/// names: amm, fuel and steel.
/// </summary>
public class Mat
{
    public int amm { get; set; }
    public int fuel { get; set; }
    public int steel { get; set; }
}

public class ARDevList
{
    public int id { get; set; }
    public string name { get; set; }
    public int kind { get; set; }
    public int lv { get; set; }
    public int amm { get; set; }
    public int fuel { get; set; }
    public int steel { get; set; }
    public int item { get; set; }
    public int state { get; set; }
    public Arm[] arms { get; set; }
}

/// <summary>
/// Used both as the entries of ARMakeArmList and as the arms of each ARDevList.
/// </summary>
public class Arm
{
    public int kind { get; set; }
    public float rate { get; set; }
    public int id { get; set; }
    public string name { get; set; }
    public string img { get; set; }
}

public class ARDevUnlockArm
{
    public Mat mat { get; set; }
    public Item item { get; set; }
}

/// <summary>
/// Every element in these lists derives from DiscardEquipBase, so each weapon, vehicle and tank
/// carries its own selection flag.
/// </summary>
public class ARDisOwnList
{
    public Weapon[] weapons { get; set; }
    public Vehicle[] vehicles { get; set; }
    public Tank[] tanks { get; set; }
}

/// <summary>
/// isSelected is reached through methods rather than a property, and it starts as false.
/// </summary>
public class DiscardEquipBase
{
    // 個数や単価等のパラメータ
    private bool isSelected;
    public bool GetIsSelected() { return isSelected; }
    public void SetIsSelected(bool isSel) { isSelected = isSel; }
}
/// <summary>
/// Weapon, Vehicle and Tank each repeat uid, amm, fuel and steel as flat members instead of using a
/// Mat.
/// </summary>
public class Weapon : DiscardEquipBase
{
    public int wid { get; set; }        //  武器ID
    public string name { get; set; }    //  武器名
    public string nickname { get; set; }//  武器愛称
    public int kind { get; set; }       //  種類
    public int range_short { get; set; }//  近距離
    public int range_long { get; set; } //  遠距離
    public int hit { get; set; }        //  命中
    public int bullet { get; set; }     //  火力
    public int reload { get; set; }     //  装填
    public int add_cost_amn { get; set; }// 必要砲弾数（オメガ高雄用）
    public int atk_sol_max { get; set; }   // 対人加算最大値
    public int atk_amr_max { get; set; }   // 対装甲加算最大値
    public int atk_fly_max { get; set; }   // 対空加算最大値
    public int uid { get; set; }    //  ユーザーID
    public int amm { get; set; }    //  開発必要量：砲弾
    public int fuel { get; set; }   //  開発必要量：燃料
    public int steel { get; set; }  //  開発必要量：鋼材
}

public class Vehicle : DiscardEquipBase
{
    public int vid { get; set; }    //  車輌ID
    public string name { get; set; }//  車輌名
    public int kind { get; set; }   //  車輌種別
    public int cls { get; set; }    //  レア度
    public int cost_fuel { get; set; }    //  消費燃料
    public int move { get; set; }   //  移動
    public int add_def { get; set; }//  加算防御
    public int add_avo { get; set; }//  加算回避
    public int uid { get; set; }    //  ユーザーID
    public int amm { get; set; }    //  開発必要量：砲弾
    public int fuel { get; set; }   //  開発必要量：燃料
    public int steel { get; set; }  //  開発必要量：鋼材
}

public class Tank : DiscardEquipBase
{
    public int aid { get; set; }    //  装備ID
    public string name { get; set; }   //  装備名
    public int cost_fuel { get; set; }  //  消費燃料
    public int add_def { get; set; }    //  加算防御
    public int add_avo { get; set; }    //  加算回避
    public int eff_kind { get; set; }   //  効果種類
    public int uid { get; set; }    //  ユーザーID
    public int amm { get; set; }    //  開発必要量：砲弾
    public int fuel { get; set; }   //  開発必要量：燃料
    public int steel { get; set; }  //  開発必要量：鋼材
    public string info { get; set; }    //  説明
}

public class ARDisAction
{
    public int cnt { get; set; }
    public Mat mat { get; set; }     // 開発資材
}
#endregion

#region item_buy

/// <summary>
/// 建造開始ラインの拡張情報
/// </summary>
public class WGAddLineItem
{
    /// <summary>
    /// ショップ商品ID
    /// </summary>
    public int gno { get; set; }
    /// <summary>
    /// アイテムSKU
    /// </summary>
    public string sku { get; set; }
    /// <summary>
    /// Shown by IVItemBuyPopup as the item name in its default step.
    /// </summary>
    public string name { get; set; }
    /// <summary>
    /// Becomes the popup's unitPrice; the total it shows is this price times the chosen count.
    /// </summary>
    public int price { get; set; }
    /// <summary>
    /// Used as the popup's starting count.
    /// </summary>
    public int num { get; set; }
}

/// <summary>
/// 建造支援の拡張情報
/// </summary>
public class WGAddMakeItem
{
    /// <summary>
    /// ショップ商品ID
    /// </summary>
    public int gno { get; set; }
    /// <summary>
    /// アイテムSKU
    /// </summary>
    public string sku { get; set; }
    public string name { get; set; }
    public string info { get; set; }
    /// <summary>
    /// ショップアイテム内訳種別
    /// <para>1固定</para>
    /// </summary>
	public int dtl_kind { get; set; }
    /// <summary>
    /// Shown in step 36 with N0 formatting and is not multiplied by a count there.
    /// </summary>
    public int price { get; set; }
    /// <summary>
    /// Shown as the count in step 36.
    /// </summary>
    public int num { get; set; }
    /// <summary>
    /// t_shp_item_dtlの形式（最大1個）
    /// </summary>
    public SHPItemDetail[] dtl { get; set; }
}

/// <summary>
/// 修理支援の拡張情報
/// </summary>
public class WGAddMakeSPItem
{
    /// <summary>
    /// ショップ商品ID
    /// </summary>
    public int gno { get; set; }
    /// <summary>
    /// アイテムSKU
    /// </summary>
    public string sku { get; set; }
    public string name { get; set; }
    public string info { get; set; }
    /// <summary>
    /// ショップアイテム内訳種別
    /// <para>2固定</para>
    /// </summary>
	public int dtl_kind { get; set; }
    /// <summary>
    /// Shown as the price in step 36 when buyItemId is 2 to 5.
    /// </summary>
    public int price { get; set; }
    public int num { get; set; }
    /// <summary>
    /// t_shp_item_dtlの形式（最大1個）
    /// </summary>
    public SHPItemDetail[] dtl { get; set; }
}

#endregion
