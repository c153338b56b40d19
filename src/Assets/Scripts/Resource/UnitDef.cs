/*
 * Unit-related enums and constants live here, along with static helpers that turn a unit's state,
 * rank, class or kind into resource paths, labels and numbers. Several path builders join a
 * folder, an image base name, a type suffix and then a state or rank suffix taken from
 * GetUnitStateSuffix or GetUnitRankSuffix, so those mappings and the suffix constants decide the
 * final file names. The HP helpers sort a unit into a damage state by quarter thresholds. GetMaxLv
 * and GetOrderOfTurnPriority derive numbers from member data. The class keeps no instance state,
 * and its only static fields are two read-only level tables.
 */
using UnityEngine;

public class UnitDef
{
    /// <summary>
    /// ユニットの特殊状態の種類
    /// </summary>
    public enum UnitState
    {
        /// <summary>
        /// Values run from 0 for None to 9 for Evacuated in declaration order. The int-based
        /// helpers below compare raw ints against these, so reordering members changes their
        /// results.
        /// </summary>
        None,
        SlightDamaged,
        HalfDamaged,
        BadlyDamaged,
        Crushed,
        Captured,
        Repairing,
        OnMission,
        Lashed,
        Evacuated,

        // 別名
        Normal = None,
        /// <summary>
        /// The aliases share values with members above, so a switch cannot list an alias and its
        /// target together, and Enum.ToString on such a value may return either name.
        /// </summary>
        StateNo1 = None,
        StateNo2 = SlightDamaged,
        StateNo3 = HalfDamaged,
        StateNo4 = BadlyDamaged,
    }

    /// <summary>
    /// GetUnitRankSuffix maps these three ranks to the _k0, _k1 and _k2 file name endings.
    /// </summary>
    public enum UnitRank
    {
        Normal = 0,
        Kai1 = 1,
        Kai2 = 2
    }

    /// <summary>
    /// GetMaxLv compares a member's raw value against EvilGirl (2) to choose the level table.
    /// </summary>
    public enum UnitAffiliation
    {
        NormalGirl = 0,
        Magma = 1,
        EvilGirl = 2
    }

    /// <summary>
    /// GetCharacterKindImagePath treats any value other than 0 as married, while GetMaxLv treats
    /// only 1 as married, so a value such as 2 is read differently by the two.
    /// </summary>
    public enum UnitMrg
    {
        Unmarried = 0,
        Married = 1
    }

    /// <summary>
    /// ユニットの用途を指す列挙型
    /// </summary>
    public enum UnitKind
    {
        /// <summary>
        /// Garrison is 0 and Weapon is 1, and the lowercase aliases reuse those values.
        /// </summary>
        Garrison = 0,
        Weapon = 1,

        // 別名
        normal = Garrison,
        weapon = Weapon,
    }

    /// <summary>
    /// Each value here is one higher than the UnitKind member of the same name, so a cast between
    /// the two enums does not keep the meaning.
    /// </summary>
    public enum UnitKindValid
    {
        Garrison = 1,
        Weapon = 2
    }
    /// <summary>
    /// ユニットの種別を指す列挙型
    /// </summary>
    public enum UnitType
    {
        /// <summary>コントローラブルユニット</summary>
        Controllable = 0,
        /// <summary>本部ユニット</summary>
        Headquarters,
        /// <summary>レイドボス</summary>
        RaidBoss,
        /// <summary>操作できないユニット</summary>
        Uncontrollable,

        // 別名
        Normal = Controllable,
    }

    /// <summary>
    /// ユニットの階級を指す列挙型
    /// </summary>
    public enum UnitClass
    {
        /// <summary>歩兵</summary>
        Infantry = 1,
        /// <summary>装甲</summary>
        Armar,
        /// <summary>航空</summary>
        Aviation,
        /// <summary>機械化装甲（装甲歩兵）</summary>
        MechanizedInfantryGround,
        /// <summary>機械化装甲（航空歩兵）</summary>
        MechanizedInfantryFlying,
    }

    /// <summary>
    /// Every member has an explicit value from 0 to 17 with no gaps, so the numbers stay fixed if
    /// members are reordered.
    /// </summary>
    public enum UnitProp
    {
        None = 0,
        Tank = 1,   // 戦車
        SelfPropelledArtillery = 2,     //自走砲
        AntiAircraftGun = 3,    // 対空砲
        RocketLauncher = 4,     //ロケット砲
        Artillery = 5,  //固定砲
        AttackTypeHelicopter = 6,   // ヘリコプター
        TankRecoveryVehicle = 7,    // 戦車回収車
        MagmaTank = 8,  // マグマ帝国戦車
        InfantryFightingVehicle = 9,    // 歩兵戦闘車（装甲歩兵）
        AssaultGun = 10,    // 突撃砲
        SelfPropelledHowitzer = 11, // 自走榴弾砲
        MultiBarreledRocket = 12,   // 多連装ロケット車
        Flakpanzer = 13,    // 対空戦車
        Howitzer = 14,  // 榴弾砲（固定砲）
        MovementFortress = 15,  // 移動要塞
        FixingFortress = 16,    // 固定要塞
        /// <summary>戦闘用補助ユニット</summary>
        Magician = 17,
    }

    /// <summary>
    /// These folders start with a slash, unlike the Images/Common paths built inside the methods
    /// below, which have none.
    /// </summary>
    public const string CharacterImageRootPath = "/Images/Character/";
    public const string Banner158x78Path = "/Images/Character/Banner158x78/";
    public const string Banner188x142Path = "/Images/Character/Banner188x142/";

    // ステート型情報
    public const string NoneStateNameSuffix = "_N";
    /// <summary>
    /// Crushed, Captured, Lashed and Evacuated reuse the _B ending, while Repairing and OnMission
    /// get no state ending at all.
    /// </summary>
    public const string SlightDamagedNameSuffix = "_S";
    public const string HalfDamagedNameSuffix = "_M";
    public const string BadlyDamagedNameSuffix = "_B";

    // Banner158x78
    public const string Banner158x78FolderName = "Banner158x78/";
    /// <summary>
    /// Get158BannerIconPath joins Banner158x78Path, the base name, this suffix and a state suffix,
    /// in that order.
    /// </summary>
    public const string Banner158x78Suffix = "_Banner158x78";
    // Banner188x142
    public const string Banner188x142FolderName = "Banner188x142/";
    public const string Banner188x142Suffix = "_Banner188x142";
    // ノーマルカード
    public const string CardNormalFolderName = "Card/Normal/";
    /// <summary>
    /// Card paths end with a rank suffix after this, not a state suffix.
    /// </summary>
    public const string CardSuffix = "_Card";
    // サムネイルカード
    public const string CardThumbnailFolderName = "Card/Thumbnail/";
    public const string CardThumbnailSuffix = "_CardT";
    // 立ち絵(中)
    public const string StandMiddleImageFolderName = "StandLibrary/";
    /// <summary>
    /// GetStandImagePath appends StandLargeSuffix under the Stand/ folder, and
    /// GetStandLibraryImagePath appends StandMiddleSuffix under StandLibrary/.
    /// </summary>
    public const string StandLargeSuffix = "_StandL";
    // 立ち絵(大)
    public const string StandLargeImageFolderName = "Stand/";
    public const string StandMiddleSuffix = "_StandM";
    // 戦場バナーアイコン
    public const string CombatBannerFolderName = "CombatBannerIcon/";
    public const string CombatBannerIconSuffix = "_Combat";
    // SD Image
    public const string SDImageFolderName = "SD/";
    public const string SDImageSuffix = "_sd";
    // 本拠地SDImage
    public const string PlayerHeadquartersImagePath = "/Images/Character/SD/PlayerHeadquarters_sd";
    public const string EnemyHeadquartersImagePath = "/Images/Character/SD/EnemyHeadquarters_sd";
    // 特殊アセット
    public const string Tank61 = "wg_10001";
    public const string Tank74 = "wg_10002";
    public const string Tank90 = "wg_10003";
    public const string Tank10 = "wg_10004";
    public const string M24 = "wg_10005";
    public const string M4A3E8 = "wg_10006";
    public const string GifuAyumi = "bg_20029";

    // ランク名 サフィックス
    public const string NormalRankNameSuffix = "_k0";
    public const string Kai1RankNameSuffix = "_k1";
    public const string Kai2RankNameSuffix = "_k2";

    // ユニットのAI種別
    public enum UnitAI
    {
        /// <summary>
        /// Values start at 1, so 0 is not a named AI kind.
        /// </summary>
        Sniper = 1,
        DamageDealer = 2,
        Finisher = 3,
        Capture = 4,
        Gambler = 5,
        Steady = 6,
        Elite = 7,
        ForHeadquarters = 8,
        ForCaptain = 9,
        InfantryPriority = 10,
        WeaponGirlPriority = 11,
        Follower = 12,
        Ambush = 13,
        RaidBoss = 14,
    }

    public enum StepSEType
    {
        /// <summary>
        /// Numbered from 1, so 0 matches no member.
        /// </summary>
        Crawler = 1,
        Wheel = 2,
        Helicopter = 3,
        FootStep = 4,
        Car = 5
    }

    /// <summary>
    /// GetMaxLv picks index 1 when the member is married and 0 otherwise. The first table is used
    /// for the EvilGirl affiliation and the second for every other affiliation.
    /// </summary>
    private static readonly int[] MaxOfEvilUnitLv = { 79, 149 };
    private static readonly int[] MaxOfUnitLv = { 99, 149 };

    /// <summary>
    /// ユニット状態アイコンパスを返す
    /// </summary>
    /// <returns>The state icon path.</returns>
    /// <param name="unitState">Unit state.</param>
    public static string GetUnitStateIconPath(int unitState)
    {
        string tmp = "Images/Common/CharacterInfo/";
        // None, Captured, Lashed, Evacuated and any value outside 0 to 9 return null, so callers
        // must allow for a missing icon.
        switch (unitState)
        {
            case (int)UnitState.None:
                return null;
            case (int)UnitState.SlightDamaged:
                return tmp + "SlightDamaged";
            case (int)UnitState.HalfDamaged:
                return tmp + "HalfDamaged";
            case (int)UnitState.BadlyDamaged:
                return tmp + "BadlyDamaged";
            // Crushed points into a battle result folder instead of the shared CharacterInfo
            // folder.
            case (int)UnitState.Crushed:
                return "Images/BattleResult/textParts/s_gekiha";
            case (int)UnitState.Repairing:
                return "Images/Common/CharacterInfo/Repair";
            case (int)UnitState.OnMission:
                return tmp + "Haken";
            case (int)UnitState.Lashed:
            case (int)UnitState.Evacuated:
            default:
                return null;
        }
    }

    /// <summary>
    /// ユニットの状態からダウンロードファイルの差分番号を返す
    /// </summary>
    /// <returns>The unit state diff.</returns>
    /// <param name="unitState">Unit state.</param>
    public static int GetUnitStateDiff(int unitState)
    {
        // States collapse to four levels, 0 to 3. None, Repairing, OnMission and any unlisted
        // value give 0, and Captured (5) is unlisted, so it also gives 0. BadlyDamaged, Crushed,
        // Lashed and Evacuated give 3. This differs from GetUnitStateSuffix, which groups Captured
        // with _B.
        switch (unitState)
        {
            case (int)UnitState.None:
            case (int)UnitState.Repairing:
            case (int)UnitState.OnMission:
                return 0;
            case (int)UnitState.SlightDamaged:
                return 1;
            case (int)UnitState.HalfDamaged:
                return 2;
            case (int)UnitState.BadlyDamaged:
            case (int)UnitState.Crushed:
            case (int)UnitState.Lashed:
            case (int)UnitState.Evacuated:
                return 3;
            default:
                return 0;
        }
    }

    /// <summary>
    /// キャラクター種別画像パスを返す。
    /// </summary>
    /// <returns>キャラクター種別画像のパス。</returns>
    /// <param name="kind">キャラクター種別。</param>
    /// <param name="mrg">UnitMrg 番。</param>
    public static string GetCharacterKindImagePath(int kind, int mrg)
    {
        string tmp = "Images/Common/CharacterInfo/";
        // An unknown kind such as 5 falls to default and gets the unmarried garrison icon whatever
        // mrg is; kind 1 with mrg 1 appends CharaMrgKindWeapon.
        switch (kind)
        {
            // 本土人形
            case (int)UnitKind.Garrison:
                // Any mrg other than Unmarried (0) selects the married icon.
                tmp += mrg == (int)UnitMrg.Unmarried ? CharaKindGarrison : CharaMrgKindGarrison;
                break;
            // 兵装人形
            case (int)UnitKind.Weapon:
                tmp += mrg == (int)UnitMrg.Unmarried ? CharaKindWeapon : CharaMrgKindWeapon;
                break;
            default:
                tmp += CharaKindGarrison;
                break;
        }

        return tmp;
    }

    private const string CharaKindGarrison = "icon_chutonchimusume";
    private const string CharaKindWeapon = "icon_bukimusume";
    private const string CharaMrgKindGarrison = "icon_chutonchimusume_married";
    private const string CharaMrgKindWeapon = "icon_bukimusume_married";

    /// <summary>
    /// ユニットの特殊状態に応じたファイル名末尾のサフィックスを取得します。
    /// </summary>
    /// <returns>ユニットの特殊状態に応じたファイル名末尾のサフィックス。</returns>
    /// <param name="state">ユニットの特殊状態。</param>
    public static string GetUnitStateSuffix(UnitState state)
    {
        // Repairing, OnMission and values outside the enum return an empty string, so a path built
        // with it has no state part.
        switch (state)
        {
            case UnitState.None:
                return NoneStateNameSuffix;
            case UnitState.SlightDamaged:
                return SlightDamagedNameSuffix;
            case UnitState.HalfDamaged:
                return HalfDamagedNameSuffix;
            case UnitState.BadlyDamaged:
            case UnitState.Crushed:
            case UnitState.Captured:
            case UnitState.Lashed:
            case UnitState.Evacuated:
                return BadlyDamagedNameSuffix;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// ユニットの特殊状態から、立ち絵パスを取得します。
    /// </summary>
    /// <returns>ユニットの特殊状態に対応した立ち絵のパス。</returns>
    /// <param name="state">ユニットの特殊状態。</param>
    /// <param name="imageNameBase">ユニット画像のベースとなるファイル名。</param>
    public static string GetStandImagePath(UnitState state, string imageNameBase)
    {
        // Example: HalfDamaged with base name abc gives /Images/Character/Stand/abc_StandL_M.
        // Repairing and OnMission match no case and leave the path ending at _StandL.
        string path = "/Images/Character/Stand/";
        path += imageNameBase + StandLargeSuffix;

        // The result matches base + suffix + GetUnitStateSuffix(state) for every state, because
        // unmatched states add nothing here and get an empty suffix there.
        switch (state)
        {
            case UnitState.None:
                path += NoneStateNameSuffix;
                break;
            case UnitState.SlightDamaged:
                path += SlightDamagedNameSuffix;
                break;
            case UnitState.HalfDamaged:
                path += HalfDamagedNameSuffix;
                break;
            case UnitState.BadlyDamaged:
            case UnitState.Crushed:
            case UnitState.Captured:
            case UnitState.Lashed:
            case UnitState.Evacuated:
                path += BadlyDamagedNameSuffix;
                break;
        }

        return path;
    }

    /// <summary>
    /// ユニットの特殊状態から、立ち絵(中)パスを取得します。
    /// </summary>
    /// <returns>ユニットの特殊状態に対応した立ち絵のパス。</returns>
    /// <param name="state">ユニットの特殊状態。</param>
    /// <param name="imageNameBase">ユニット画像のベースとなるファイル名。</param>
    public static string GetStandLibraryImagePath(UnitState state, string imageNameBase)
    {
        // Same state mapping as GetStandImagePath, differing only in the StandLibrary folder and
        // the _StandM suffix.
        string path = "/Images/Character/StandLibrary/";
        path += imageNameBase + StandMiddleSuffix;

        switch (state)
        {
            case UnitState.None:
                path += NoneStateNameSuffix;
                break;
            case UnitState.SlightDamaged:
                path += SlightDamagedNameSuffix;
                break;
            case UnitState.HalfDamaged:
                path += HalfDamagedNameSuffix;
                break;
            case UnitState.BadlyDamaged:
            case UnitState.Crushed:
            case UnitState.Captured:
            case UnitState.Lashed:
            case UnitState.Evacuated:
                path += BadlyDamagedNameSuffix;
                break;
        }

        return path;
    }

    public static string GetSDImagePath(string assetName)
    {
        // No state or rank suffix is added. A null assetName is treated as empty by string
        // concatenation and yields /Images/Character/SD/_sd.
        return "/Images/Character/SD/" + assetName + UnitDef.SDImageSuffix;
    }

    public static string GetBannerIconImagePath(UnitState state, string imageNameBase)
    {
    string path = "/Images/Character/CombatBannerIcon/";
        path += imageNameBase + UnitDef.CombatBannerIconSuffix;
        return path;
    }

    /// <summary>
    /// ユニットの特殊状態から、158x78バナーのパスを取得します。
    /// </summary>
    /// <returns>158x78バナーのパス。</returns>
    /// <param name="state">ユニットの特殊状態。</param>
    /// <param name="imgNameBase">ユニット画像のベースとなるファイル名。</param>
    public static string Get158BannerIconPath(UnitState state, string imgNameBase)
    {
        // Example: HalfDamaged with base abc gives
        // /Images/Character/Banner158x78/abc_Banner158x78_M, while a Repairing unit gets no
        // trailing state suffix.
        string path = Banner158x78Path;
        path += imgNameBase + Banner158x78Suffix + GetUnitStateSuffix(state);
        return path;
    }

    /// <summary>
    /// ユニットの特殊状態から、188x142バナーのパスを取得します。
    /// </summary>
    /// <returns>188x142バナーのパス。</returns>
    /// <param name="state">ユニットの特殊状態。</param>
    /// <param name="imgNameBase">ユニット画像のベースとなるファイル名。</param>
    public static string Get188BannerIconPath(UnitState state, string imgNameBase)
    {
        // Same layout as Get158BannerIconPath, using the 188x142 folder and suffix.
        string path = Banner188x142Path;
        path += imgNameBase + Banner188x142Suffix + GetUnitStateSuffix(state);
        return path;
    }

    /// <summary>
    /// サムネイルカード画像パスを返す
    /// </summary>
    /// <returns>The card normal path.</returns>
    /// <param name="rank">Rank.</param>
    /// <param name="imgNameBase">Image name base.</param>
    public static string GetThumbnailCardPath(UnitRank rank, string imgNameBase)
    {
        // Rank, not damage state, picks the ending: Kai1 with base abc gives
        // /Images/Character/Card/Thumbnail/abc_CardT_k1.
        string path = "/Images/Character/Card/Thumbnail/";
        path += imgNameBase + CardThumbnailSuffix + GetUnitRankSuffix(rank);
        return path;
    }

    /// <summary>
    /// ノーマルカード画像パスを返す
    /// </summary>
    /// <returns>The card normal path.</returns>
    /// <param name="rank">Rank.</param>
    /// <param name="imgNameBase">Image name base.</param>
    public static string GetNormalCardPath(UnitRank rank, string imgNameBase)
    {
        // Same layout as GetThumbnailCardPath but in Card/Normal with the _Card suffix. A rank
        // outside 0 to 2 leaves the name with no rank ending.
        string path = "/Images/Character/Card/Normal/";
        path += imgNameBase + CardSuffix + GetUnitRankSuffix(rank);
        return path;
    }

    /// <summary>
    /// OrderOfTurnを返す
    /// </summary>
    /// <returns>OrderOfTurn</returns>
    /// <param name="data">待機優先度の取得元(CombatUnitData type)</param>
    public static int GetOrderOfTurnPriority(CombatUnitData data)
    {
        // RaidBoss
        if ( data.unitType == UnitType.RaidBoss ) {
            return 10;
        }

        // Headquarters
        if ( data.unitType == UnitType.Headquarters ) {
            return 999;
        }

        // Only units that are neither RaidBoss nor Headquarters reach this point, so those two
        // keep 10 and 999 whatever their class.
        UnitClass unitClass = data.unitClass;

        // Among classes only Armar gets 1. Infantry, Aviation, both mechanized classes and unknown
        // values all share 0.
        switch ( unitClass ) {
            case UnitClass.Infantry:
                return 0;
            case UnitClass.Armar:
                return 1;
            case UnitClass.Aviation:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// HPからステートを返す
    /// </summary>
    /// <returns>UNIT_STATE</returns>
    /// <param name="currentLife">Current life.</param>
    /// <param name="maxLife">Max life.</param>
    public static UnitState GetCurrentStateWithOnlyHP(int currentLife, int maxLife) {
        // Integer division rounds the cut-offs down. With maxLife 10 they are 6 (10/4*3), 5 and 2:
        // 6 gives None, 5 SlightDamaged, 4 to 2 HalfDamaged, 1 BadlyDamaged. Dividing before
        // multiplying lowers the first cut-off further, so with maxLife 7 it is 7/4*3 = 3 and 3 HP
        // already counts as None. A maxLife of 0 makes every non-negative HP None.
        if ( currentLife >= maxLife / 4 * 3) {
            return UnitState.None;
        }
        if ( currentLife >= maxLife / 2 ) {
            return UnitState.SlightDamaged;
        }
        if ( currentLife >= maxLife / 4 ) {
            return UnitState.HalfDamaged;
        }
        // Any positive HP below the quarter mark is BadlyDamaged, and zero or negative HP falls
        // through to Crushed.
        if ( currentLife >= 1 ) {
            return UnitState.BadlyDamaged;
        }
        return UnitState.Crushed;
    }

    /// <summary>
    /// Uses the same thresholds as GetCurrentStateWithOnlyHP, but zero or negative HP also returns
    /// BadlyDamaged, so this variant never yields Crushed.
    /// </summary>
    public static UnitState GetSafeCurrentStateWithOnlyHP(int currentLife,int maxLife) {
        if ( currentLife >= maxLife / 4 * 3 ) {
            return UnitState.None;
        }
        if ( currentLife >= maxLife / 2 ) {
            return UnitState.SlightDamaged;
        }
        if ( currentLife >= maxLife / 4 ) {
            return UnitState.HalfDamaged;
        }
        if ( currentLife >= 0 ) {
            return UnitState.BadlyDamaged;
        }
        return UnitState.BadlyDamaged;
    }

    /// <summary>
    /// UNIT_CLASSからアイコンパスを返す
    /// </summary>
    /// <returns>The unit class icon.</returns>
    /// <param name="unitClass">Unit class.</param>
    public static string GetUnitClassIcon(UnitClass unitClass)
    {
        // A value outside the five classes, including 0 (the enum default, since Infantry starts
        // at 1), matches no case and returns the bare prefix ending in unit_kind_icon_.
        string path = "Images/Common/CharacterInfo/unit_kind_icon_";
        switch (unitClass)
        {
            case UnitClass.Infantry:
                path += "hohei";
                break;
            case UnitClass.Armar:
                path += "soukou";
                break;
            case UnitClass.Aviation:
                path += "kouku";
                break;
            case UnitClass.MechanizedInfantryGround:
                path += "soukou_kikai";
                break;
            case UnitClass.MechanizedInfantryFlying:
                path += "kouku_kikai";
                break;
        }
        return path;
    }

    /// <summary>
    /// UNIT_CLASSから分類名を返す
    /// </summary>
    /// <returns>The unit class name.</returns>
    /// <param name="unitClass">Unit class.</param>
    public static string GetUnitClassName(UnitClass unitClass)
    {
        // Returns Japanese display labels. 0 and any other unlisted value give an empty string.
        switch (unitClass)
        {
            case UnitClass.Infantry:
                return "歩兵";
            case UnitClass.Armar:
                return "装甲";
            case UnitClass.Aviation:
                return "航空";
            case UnitClass.MechanizedInfantryGround:
                return "機械化装甲";
            case UnitClass.MechanizedInfantryFlying:
                return "機械化航空";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// ユニットのランク型からファイル名のサフィックスを取得します。
    /// </summary>
    /// <returns>ユニットの特殊状態に応じたファイル名末尾のサフィックス。</returns>
    /// <param name="rank">ユニットのランク型。</param>
    public static string GetUnitRankSuffix(UnitRank rank)
    {
        // Ranks outside 0 to 2 return an empty string, which the card path builders append as no
        // rank ending.
        switch (rank)
        {
            case UnitRank.Normal:
                return NormalRankNameSuffix;
            case UnitRank.Kai1:
                return Kai1RankNameSuffix;
            case UnitRank.Kai2:
                return Kai2RankNameSuffix;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 水陸両用ユニットかどうか
    /// </summary>
    /// <returns><c>true</c>, if amphibious unit was ised, <c>false</c> otherwise.</returns>
    /// <param name="imgName">Image name.</param>
    public static bool IsAmphibiousUnit(string imgName)
    {
        // The check is an exact, case-sensitive match against two image names. A null imgName
        // compares unequal to both and gives false.
        bool tmp = false;
        tmp |= imgName == "wg_10057" || imgName == "dg_10057";
        return tmp;
    }

    public static int GetMaxLv(BattalionMember mem)
    {
        // Example: an EvilGirl member with mrg 1 reads MaxOfEvilUnitLv[1], which is 149. A member
        // of any other affiliation with mrg 0 reads MaxOfUnitLv[0], which is 99.
        bool isEvilKind = (mem.mg_f == (int)UnitDef.UnitAffiliation.EvilGirl);
        // Only Married maps to index 1 and every other value maps to 0, so the table index stays
        // within the two-element arrays.
        int karaMriageKind = (mem.mrg == (int)UnitDef.UnitMrg.Married) ? 1 : 0;
        if (isEvilKind)
        {
            return MaxOfEvilUnitLv[karaMriageKind];
        }

        return MaxOfUnitLv[karaMriageKind];
    }
}
