/*
 * Static lookup helpers for the shop screen: numeric codes for kinds, clerk faces and pager
 * states, label and unit strings, and methods that turn those codes into display names, sprites or
 * unit text. Sprites load through Resources.Load from two folders. A default icon or clerk sprite
 * is used when a code has no case, and the name-based icon loaders also use it when the file is
 * missing. SHPRowButton reads the panel paths and unit strings and calls GetNewKindName and
 * GetPurchaseUnitNum while filling rows. No method keeps state between calls, and the lookup
 * tables are rebuilt on each call.
 */
using UnityEngine;

#pragma warning disable 618

public class SHPUtil : MonoBehaviour
{
    #region 定数定義

    /// <summary>
    /// Face codes accepted by GetClerkSprite; any other value gets DefaultClerk.
    /// </summary>
    public const int ClerkNormal = 1;           // 店員画像[通常]
    public const int ClerkSmile = 2;            // 店員画像[笑顔]
    public const int ClerkEmbarrassed = 3;      // 店員画像[困り顔]
    public const int ClerkSmallDamaged = 4;     // 店員画像[小破]

    
    /// <summary>
    /// Detail kind codes, used as keys in GetNewKindName and as cases in GetDetailIconSprite.
    /// </summary>
    public const int DetailKindFuel = 1;		// 燃料
    public const int DetailKindSteel = 2;		// 鋼材
    public const int DetailKindAmmunition = 3;	// 弾薬
    public const int DetailKindItem = 4;		// 消耗品
    public const int DetailKindChara = 5;		// 娘
    public const int DetailKindArms = 6;		// 武器
    public const int DetailKindVehicle = 7;		// 車両
    public const int DetailKindSoukou = 8;		// 装甲
    public const int DetailKindOmamori = 9;		// 携行品
    public const int DetailKindHeisha = 10;		// 兵舎
    public const int DetailKindPlant = 11;		// 工廠
    public const int DetailKindOther = 12;		// その他
    /// <summary>
    /// Codes 13 to 21 have icons in GetDetailIconSprite but no entry in GetNewKindName, so passing
    /// one of them there throws.
    /// </summary>
    public const int DetailIVAddLine = 13;		// 建造スロット
    public const int DetailIVMake = 14;		// 装備開発
    public const int DetailIVMakeSP1 = 15;       // 装備開発２倍
    public const int DetailIVMakeSP2 = 16;       // 装備開発５倍
    public const int DetailBCRecovery = 17;       // ドックの修理
    public const int DetailIVFastMake = 18;      // 装備開発即日
    public const int DetailIVMakeSP3 = 19;      // 装備開発5倍素材付き(卓上6だが画像で使用)
    public const int DetailIVMakeSP4 = 20;      // 装備開発10倍素材付き(卓上6だが画像で使用)
    public const int DetailRCRecovery = 21;      // 工廠即完

    
    /// <summary>
    /// Like 13 to 21, this code has an icon case but no display name.
    /// </summary>
    public const int DetailIVMakeSP5 = 29;      // 装備開発１０倍分宝石消費あり素材も大量につく(期間限定)

    // 商品種別定義
    /// <summary>
    /// Shop Kind Resources.
    /// </summary>
    public const int ShopKindResources = 1;		// 種類別 : 資源 
    /// <summary>
    /// Shop Kind Arms.
    /// </summary>
    public const int ShopKindArms = 2;			// 種類別 : 武器 
    /// <summary>
    /// Shop Kind Equipment.
    /// </summary>
    public const int ShopKindEquipment = 3;		// 種類別 : 設備 
    /// <summary>
    /// Shop Kind Low price.
    /// </summary>
    public const int ShopKindLowPrice = 4;		// 種類別 : お得 
    /// <summary>
    /// Shop Kind Own.
    /// </summary>
    public const int ShopKindOwn = 5;			// 種類別 : 所持品 

    /// <summary>
    /// Label codes that have names in GetNewKindName but no icon case, so GetDetailIconSprite
    /// returns the default icon for them.
    /// </summary>
    public const int DetailIVLimited = 51;      // 期間限定表示
    public const int DetailIVAffordable = 52;   // お買得品表示
    public const int DetailIVRecommended = 53;  // おすすめ表示
    public const int DetailIVSet = 54;          // セット品表示

    // 損傷部レベル(修復時に利用)
    /// <summary>
    /// 損傷部レベルの定義 : 小破
    /// </summary>
    public const int LightDamaged = 0;
    /// <summary>
    /// 損傷部レベルの定義 : 中破.
    /// </summary>
    public const int HalfDamaged = 1;
    /// <summary>
    /// 損傷部レベルの定義 : 大破.
    /// </summary>
    public const int ExtremelyDamaged = 2;
    /// <summary>
    /// 損傷部配列数.
    /// </summary>
    public const int NumOfDamageConditions = 3;

    /// <summary>
    /// The values match the 0 and 1 codes described on SHPItem.disp_type.
    /// </summary>
    public enum DispType
    {
        Default = 0,
        Limited = 1
    }

    #endregion 定数定義

    #region 変数定義

    // 画像の位置
    static readonly string LoadItemImageDir = "Images/Common/ItemIcon/";
    /// <summary>
    /// Both folders are relative to a Resources folder and the file names carry no extension, as
    /// Resources.Load requires.
    /// </summary>
    static readonly string LoadClerkImageDir = "Images/ShopView/";

    /// <summary>
    /// Fallback file names used when a lookup finds no sprite or has no matching case.
    /// </summary>
    static readonly string DefaultIcon = "item_icon_01s";
    static readonly string DefaultClerk = "clerk_01";

    /// <summary>
    /// Backgrounds set by SHPRowButton, the partition variant for products and the plain one for
    /// owned items, e.g. Images/ShopView/koubai_syouhin_status.
    /// </summary>
    public static string ProductPanelImagePath = LoadClerkImageDir + "koubai_syouhin_status_partition";
    public static string ItemPanelImagePath = LoadClerkImageDir + "koubai_syouhin_status";
    // 購入数/装備開発数
    public static string TxtPurchaseNum = "購入数";
    /// <summary>
    /// GetPurchaseUnitNum returns this instead of TxtPurchaseNum for goods numbers 3003 and 3004.
    /// </summary>
    public static string TxtBarracksNum = "枠";
    // 購入制限なし文言
    public static string TxtPurchaseNoLimit = "購入制限無し";
    /// <summary>
    /// Price suffixes that SHPRowButton.SetValue appends according to the market type; with the
    /// market type fixed there, only TxtUnitQap is used.
    /// </summary>
    public static string TxtUnitYm = "ﾓﾊﾞｺｲﾝ";
    public static string TxtUnitRktn = "円";
    public static string TxtUnitNiji = "にじｺｲﾝ";
    public static string TxtUnitGstn = "ｹﾞｿｺｲﾝ";
    public static string TxtUnitGcity = "GCｺｲﾝ";
    public static string TxtUnitHang = "ﾊﾝｺｲﾝ";
    public static string TxtUnitQap = "陸貨";

    /// <summary>
    /// The values double as indexes into PagerColor, so the enum order and the array order must
    /// stay aligned.
    /// </summary>
    public enum PagerColorType
    {
        NotActive = 0,  // 非アクティブ選択(灰色)
        Active = 1,     //アクティブ選択(白色)
        Head = 2,       //先頭ページ(青色)
        Tail = 3        //末尾(青色)
    }

    /// <summary>
    /// Head and Tail share one colour, and every entry has alpha 0xFF, so all are fully opaque.
    /// </summary>
    public static Color[] PagerColor = new Color[] {
        new Color32(169,169,169,0xFF), //media/hex/a9a9a9ff
        new Color32(255,255,255,0xFF), //media/hex/ffffffff
        new Color32( 32, 96,201,0xFF), //media/hex/2060c9ff
        new Color32( 32, 96,201,0xFF)  //media/hex/2060c9ff
    };

    #endregion 変数定義

    /// <summary>
    /// kind is 1-based, so kind 1 reads index 0. The valid range is 1 to 10, with 6 to 10 giving
    /// placeholder names; 0 or 11 throws IndexOutOfRangeException.
    /// </summary>
    public static string GetKindName( int kind )
    {
        string[] kindName =
        {
            "資材","武器","設備","お得品","所持品","???","???","???","???","???"
        };
        return kindName[kind - 1];
    }

    // 新しい商品表示名の配列
    public static string GetNewKindName(int kind)
    {
        // A new dictionary is built on every call. Heisha (10) and Plant (11) map to the same
        // label.
        System.Collections.Generic.Dictionary<int, string> newKindName = new System.Collections.Generic.Dictionary<int, string>();
        newKindName.Add(DetailKindFuel, "燃料");
        newKindName.Add(DetailKindSteel, "鋼材");
        newKindName.Add(DetailKindAmmunition, "弾薬");
        newKindName.Add(DetailKindItem, "消耗品");
        newKindName.Add(DetailKindChara, "陸自娘");
        newKindName.Add(DetailKindArms, "武器");
        newKindName.Add(DetailKindVehicle, "車両");
        newKindName.Add(DetailKindSoukou, "装甲");
        newKindName.Add(DetailKindOmamori, "携行品");
        newKindName.Add(DetailKindHeisha, "設備");
        newKindName.Add(DetailKindPlant, "設備");
        newKindName.Add(DetailKindOther, "その他");
        newKindName.Add(DetailIVLimited, "期間限定");
        newKindName.Add(DetailIVAffordable, "お買得品");
        newKindName.Add(DetailIVRecommended, "おすすめ！");
        newKindName.Add(DetailIVSet, "セット品");
        // The indexer throws KeyNotFoundException for any code not added above, e.g. 13 or 29; the
        // callers pass SHPItem.dtl_kind or SHPOwnItem.kind.
        return newKindName[kind];
    }

    //アイコン画像をファイル名から取得
    public static Sprite GetItemIcon(string filename)
    {
        // Resources.Load returns null when no sprite exists at the path; a log is then written and
        // the default icon is loaded instead.
        Sprite sp = Resources.Load<Sprite>(LoadItemImageDir + filename);

        if ( sp == null )
        {
            DebugEx.Log("Not Found Image");
            sp = Resources.Load<Sprite>( LoadItemImageDir + DefaultIcon );
        }

        return sp;
    }

    //アイコン画像を商品番号から取得
    public static Sprite GetItemIcon(int gno)
    {
            // Example: gno 1001 loads Images/Common/ItemIcon/item_icon_1001.
            string name = LoadItemImageDir + "item_icon_" + gno.ToString();
            Sprite sp =Resources.Load<Sprite>(name);

            if (sp == null)
            {
                sp = Resources.Load<Sprite>(LoadItemImageDir + DefaultIcon);
            }
            return sp;
    }

    //アイコン画像をファイル名から取得
    public static Sprite GetOwnItemIcon(string filename)
    {
            // Same lookup and fallback as GetItemIcon(string), but without the log.
            string name = LoadItemImageDir + filename;

            Sprite sp = Resources.Load<Sprite>(name);
            if (sp == null)
            {
                sp = Resources.Load<Sprite>(LoadItemImageDir + DefaultIcon);
            }
            return sp;
    }

    // 商品種別からアイコン画像を取得
    public static Sprite GetDetailIconSprite(int kind)
    {
        // Each case names a fixed file, and several kinds share one, e.g. Chara, Arms and Vehicle
        // all use item_icon_2002. A missing file returns null here, because only the default
        // branch falls back.
        switch (kind)
        {
            // 資源
            case DetailKindFuel:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_1001" ) );
            case DetailKindSteel:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_1002" ) );
            case DetailKindAmmunition:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_1003" ) );
            case DetailKindItem:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_2001" ) );
            case DetailKindChara:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_2002" ) );
            case DetailKindArms:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_2002" ) );
            case DetailKindVehicle:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_2002" ) );
            case DetailKindSoukou:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_1006" ) );
            case DetailKindOmamori:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_2004" ) );
            // 兵舎
            case DetailKindHeisha:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_3003" ) );
            // 工廠
            case DetailKindPlant:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_3002" ) );
            // 建造スロット
            case DetailIVAddLine:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_3001" ) );
            // 装備開発
            case DetailIVMake:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_1004" ) );
            case DetailIVMakeSP1:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_1010" ) );
            case DetailIVMakeSP2:
                // SP2 and SP3 share goods_icon_1010, while SP1 and SP5 share item_icon_1010.
                return ( Resources.Load<Sprite>( LoadItemImageDir + "goods_icon_1010" ) );
            case DetailIVMakeSP3:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "goods_icon_1010" ) );
            case DetailIVMakeSP4:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_4188" ) );
            case DetailBCRecovery:
                return( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_5001" ) );
            case DetailIVFastMake:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "ItemIcon_4_12" ) );

           
            case DetailRCRecovery:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_5002" ) );
            
            case DetailIVMakeSP5:
                return ( Resources.Load<Sprite>( LoadItemImageDir + "item_icon_1010" ) );

            // Unmatched kinds, including the label codes 51 to 54, write a log and get
            // DefaultIcon.
            default:
                DebugEx.Log("Not Found Image");
                return ( Resources.Load<Sprite>( LoadItemImageDir + DefaultIcon ) );
        }
    }

    // 店員画像を取得
    public static Sprite GetClerkSprite(int face)
    {
        // Faces 1 to 4 map to clerk_01 through clerk_04; any other value falls back to
        // DefaultClerk, which is the same file as ClerkNormal.
        switch (face)
        {
            case ClerkNormal:
                return ( Resources.Load<Sprite>( LoadClerkImageDir + "clerk_01" ) );

            case ClerkSmile:
                return ( Resources.Load<Sprite>( LoadClerkImageDir + "clerk_02" ) );

            case ClerkEmbarrassed:
                return ( Resources.Load<Sprite>( LoadClerkImageDir + "clerk_03" ) );

            case ClerkSmallDamaged:
                return ( Resources.Load<Sprite>( LoadClerkImageDir + "clerk_04" ) );

            default:
                DebugEx.Log("Not Found Image");
                return ( Resources.Load<Sprite>( LoadClerkImageDir + DefaultClerk ) );
        }
    }
    // 購入時の単位
    public static string GetCurrencyUnit()
    {
        string value = string.Empty;

        // The market type is fixed on this line, so only its own case runs and the other branches
        // are not reached.
        Quarotor.Common.Network.WWWDef.MarketType marketType = Quarotor.Common.Network.WWWDef.MarketType.QooApp;
        switch ( marketType )
        {
            case Quarotor.Common.Network.WWWDef.MarketType.Yabage:
                value = ( "モバコイン" );
                break;
            case Quarotor.Common.Network.WWWDef.MarketType.Nijiyome:
                value = ( "コイン" );
                break;
            case Quarotor.Common.Network.WWWDef.MarketType.Mixi:
                value = ( "mixiポイント" );
                break;
            case Quarotor.Common.Network.WWWDef.MarketType.Gesoten:
                value = ( "ゲソコイン" );
                break;
            case Quarotor.Common.Network.WWWDef.MarketType.GameCity:
                value = ( "GCコイン" );
                break;
            case Quarotor.Common.Network.WWWDef.MarketType.Hangame:
                value = ( "ハンコイン" );
                break;
            case Quarotor.Common.Network.WWWDef.MarketType.QooApp:
                value = ( "陸貨" );
                break;
            // These three labels share one generic text.
            case Quarotor.Common.Network.WWWDef.MarketType.None:
            case Quarotor.Common.Network.WWWDef.MarketType.Rakuten:
            default:
                value = ( "金 額" );
                break;
        }

        return value;
    }

    // 購入数の単位
    public static string GetPurchaseUnitNum( int goosNo )
    {
        // Defaults to TxtPurchaseNum; only goods numbers 3003 and 3004 switch to TxtBarracksNum.
        string value = TxtPurchaseNum;

        if ( goosNo == 3003 || goosNo == 3004 )
        {
            value = TxtBarracksNum;
        }

        return value;
    }
}
