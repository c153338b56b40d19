/// <summary>
/// Builds the resource path of a character's voice bundle and the name of the clip to play from it,
/// keyed by a string resource ID and a voice type. IDs starting with "mg_" or "dg_" share one
/// bundle each and draw their clip names from fixed lookup tables. Every other ID, and the single
/// ID in KonoeheiImgName, gets its own folder and bundle, and its clip names are the ID followed by
/// the VoiceType member name. For "mg_" IDs, the mrg flag switches both the bundle and the clip
/// table to their "mg_mrg_" forms. The class is static and keeps no state, so the methods can be
/// called in any order.
/// </summary>
public static class VoiceDef
{
    /// <summary>
    /// ボイス種類.
    /// </summary>
    public enum VoiceType
    {
        /// <summary>
        /// Because None is -1, the members after it are numbered from 0. None has no case in any
        /// lookup table, so it falls to each table's default entry.
        /// </summary>
        None = -1,

        /// <summary>
        /// 所属(レベル1).
        /// </summary>
        _belong,

        /// <summary>
        /// 装備詳細(レベル1).
        /// </summary>
        _detail1,

        /// <summary>
        /// 装備詳細(レベル2).
        /// </summary>
        _detail2,

        /// <summary>
        /// 艦隊参加.
        /// </summary>
        _join,

        /// <summary>
        /// 紹介.
        /// </summary>
        _marriage,

        /// <summary>
        /// 未使用.
        /// </summary>
        _remodeling,

        /// <summary>
        /// 入渠(短縮中).
        /// </summary>
        _repair_fast,

        /// <summary>
        /// 入渠(開始).
        /// </summary>
        _repair1,

        /// <summary>
        /// 入渠(完了).
        /// </summary>
        _repair2,


        /// <summary>
        /// 勝利.
        /// </summary>
        _victory,

        /// <summary>
        /// 敗北.
        /// </summary>
        _defeat,

        /// <summary>
        /// 遠征出発.
        /// </summary>
        _dispatch,

        /// <summary>
        /// Both magma tables and the akuochi table map this type to a "return" clip.
        /// </summary>
        _exercises,

        /// <summary>
        /// 帰投.
        /// </summary>
        _home_come,

        /// <summary>
        /// Every prefixed table maps this type to a "belong" clip, so it has no sound of its own.
        /// </summary>
        _home_marriage,

        /// <summary>
        /// 母港帰投コメント(タッチ).
        /// </summary>
        _home_touch,

        /// <summary>
        /// 母港帰投コメント(放置).
        /// </summary>
        _home_waiting,

        /// <summary>
        /// 補給・入渠などの母港帰投.
        /// </summary>
        _return,

        /// <summary>
        /// 出撃開始(初期).
        /// </summary>
        _sortie1,

        /// <summary>
        /// 出撃開始(解体時).出撃開始(解体済み艦) 本当の出撃コメントタイプは「_sortie2」です。
        /// </summary>
        _sortie2,

        /// <summary>
        /// 出撃開始.
        /// </summary>
        _start,


        /// <summary>
        /// 交戦開始コメント1(初期).
        /// </summary>
        _attack1,

        /// <summary>
        /// 交戦開始コメント2(解体時).
        /// </summary>
        _attack2,

        /// <summary>
        /// 撃沈.
        /// </summary>
        _capture,

        /// <summary>
        /// 戦闘開始.
        /// </summary>
        _combat_start,

        /// <summary>
        /// 戦闘開始Lv1(初期).
        /// </summary>
        _counterattack1,

        /// <summary>
        /// 戦闘開始Lv2(解体時).
        /// </summary>
        _counterattack2,

        /// <summary>
        /// 怒った時のやられボイス.
        /// </summary>
        _damage,

        /// <summary>
        /// 撃沈寸前.
        /// </summary>
        _lost,

        /// <summary>
        /// 大破.
        /// </summary>
        _major_damage,

        /// <summary>
        /// 中破.
        /// </summary>
        _minor_damage,

        /// <summary>
        /// 解散(入渠完了).
        /// </summary>
        _recovery,

        /// <summary>
        /// 開放.
        /// </summary>
        _release,

        /// <summary>
        /// 紹介ボイス.
        /// </summary>
        _introduction,

        /// <summary>
        /// 母港画像タッチ（タイトルへ）.
        /// </summary>
        _title,

        /// <summary>
        /// ローディング時.
        /// </summary>
        _loading,

        /// <summary>
        /// 母港帰投コメント(タッチ・イベント海域編成完了).
        /// </summary>
        _home_touch_ev,

        /// <summary>
        /// 母港帰投コメント(放置・イベント海域編成完了).
        /// </summary>
        _home_waiting_ev,

        /// <summary>
        /// 遠征帰投(成功).
        /// </summary>
        _reg,

        /// <summary>
        /// 遠征帰投(失敗).
        /// </summary>
        _del
    }

    /// <summary>
    /// ボイスクラス.
    /// </summary>
    public enum VoiceClass
    {
        /// <summary>
        /// ボイス.
        /// </summary>
        _usualy_voice,

        /// <summary>
        /// 旗艦ボイス.
        /// </summary>
        _leader_voice,

        /// <summary>
        /// 戦闘ボイス.
        /// </summary>
        _combat_voice,

        /// <summary>
        /// タイトルボイス.
        /// </summary>
        _title_voice,

        /// <summary>
        /// 未使用.
        /// </summary>
        _unused_voice,

        /// <summary>
        /// 紹介ボイス.
        /// </summary>
        _introduction
    }

    
    /// <summary>
    /// Every path from GetVoiceRootPath starts with this folder. The shared "mg_" and "dg_" bundles
    /// sit directly inside it.
    /// </summary>
    private const string VoicePath = "/voices/";
    /// <summary>
    /// Goes after an unprefixed ID to name that character's own folder, e.g. "abc" gives
    /// "/voices/abc_voices/".
    /// </summary>
    private const string VoiceSuffixPath = "_voices/";
    /// <summary>
    /// This ID begins with "mg_", but each method checks for it before the prefix tests. It is
    /// therefore handled like an unprefixed ID: its own folder, its full name kept in the bundle
    /// name, and clip names of resID + voiceType.
    /// </summary>
    public const string KonoeheiImgName = "mg_50022";

    /// <summary>
    /// アセット名取得.
    /// </summary>
    /// <param name="charaVoiceName">ボイス接尾語.</param>
    /// <param name="voiceClass">ボイスクラス.</param>
    /// <param name="mrg">ボイスアセット取得先変更フラグ 1:mgMrg_***を取得　0:mg_***を取得.</param>
    /// <returns></returns>
    public static string GetVoiceAssetName(string charaVoiceName, VoiceClass voiceClass, int mrg)
    {
        // An "mg_" or "dg_" ID becomes its shared bundle stem here. Any other ID, including
        // KonoeheiImgName, is kept as it is.
        string name = GetVoiceAssetBaseName(charaVoiceName);
        // Appends the enum member name, e.g. "_leader_voice". For "mg_" and "dg_" IDs, the next
        // step replaces the whole string, so the class only shows up in per-character bundle
        // names.
        name += voiceClass;
        // Takes the already suffixed string. For example, "mg_7" with mrg 1 becomes
        // "mg_voices_usualy_voice", which is then replaced by "mg_mrg_voices". With mrg 0 it
        // becomes "mg_voices", and a "dg_" ID becomes "dg_voices".
        name = ConvertAssetBaseName(name, mrg);
        // Gives results such as "/voices/mg_mrg_voices" for an "mg_" ID with mrg 1, and
        // "/voices/abc_voices/abc_title_voice" for "abc" with _title_voice. For KonoeheiImgName
        // with _usualy_voice it gives "/voices/mg_50022_voices/mg_50022_usualy_voice".
        name = GetVoiceRootPath(charaVoiceName) + name;

        return name;
    }

    /// <summary>
    /// ボイスアセット名変換.
    /// </summary>
    /// <param name="resID"></param>
    /// <returns></returns>
    public static string GetVoiceAssetBaseName(string resID)
    {
        string name = resID;

        // The exact match on KonoeheiImgName has to come before the "mg_" prefix test, which it
        // would also pass. A null resID matches no case, so it reaches the default branch, where
        // StartsWith throws a NullReferenceException.
        switch(resID)
        {
            case KonoeheiImgName:
                return resID;
                
            default:
                if (resID.StartsWith("mg_"))
                {
                    name = "mg_voices";
                }
                else if (resID.StartsWith("dg_"))
                {
                    name = "dg_voices";
                }
                else
                {
                    name = resID;
                }
                break;
        }

        return name;
    }

    
    /// <summary>
    /// Only mrg == 1 selects the "mg_mrg_voices" bundle, and any other value gives "mg_voices". The
    /// "dg_" bundle ignores mrg. A string without either prefix is returned unchanged, so
    /// GetVoiceAssetName keeps the class suffix for per-character bundles.
    /// </summary>
    public static string ConvertAssetBaseName(string resID, int mrg = 0)
    {
        string name = resID;

        if (resID.StartsWith("mg_"))
        {
            // This uses StartsWith rather than equality because GetVoiceAssetName passes the ID
            // with the class already appended, e.g. "mg_50022_title_voice". That whole string is
            // returned as the bundle name.
            if(resID.StartsWith(VoiceDef.KonoeheiImgName))
            {
                return resID;
            }else if (mrg == 1)
            {
                name = "mg_mrg_voices";
            }
            else
            {
                name = "mg_voices";
            }
        }
        else if (resID.StartsWith("dg_"))
        {
            name = "dg_voices";
        }

        return name;
    }


    /// <summary>
    /// オブジェクトのパス取得.
    /// </summary>
    /// <param name="resID"></param>
    /// <returns></returns>
    public static string GetVoiceRootPath(string resID)
    {
        // The folder follows the same three-way split as the bundle name. Shared "mg_"/"dg_"
        // bundles live at "/voices/", and every other ID, including KonoeheiImgName, gets
        // "/voices/" + ID + "_voices/".
        switch (resID)
        {
            case KonoeheiImgName:
                return VoicePath + resID + VoiceSuffixPath;

            default:
                if (resID.StartsWith("mg_"))
                {
                    return VoicePath;
                }
                else if (resID.StartsWith("dg_"))
                {
                    return VoicePath;
                }
                else
                {
                    // For example, "abc" gives "/voices/abc_voices/", the folder that
                    // GetVoiceAssetName joins to "abc" plus the class name.
                    return VoicePath + resID + VoiceSuffixPath;
                }
        }
    }

    /// <summary>
    /// ボイス名取得.
    /// </summary>
    /// <param name="resID">ボイス接尾語.</param>
    /// <param name="voiceType">ボイス種別.</param>
    /// <param name="mrg">ボイスアセット取得先変更フラグ 1:mgMrg_***を取得　0:mg_***を取得.</param>
    /// <returns></returns>
    public static string GetVoiceClipName(string resID, VoiceType voiceType, int mrg = 0)
    {
        // The clip name depends only on the ID's prefix group, the voice type and mrg. VoiceClass
        // plays no part, so every clip of a character is looked up in the single bundle named by
        // GetVoiceAssetName.
        switch (resID)
        {
            case KonoeheiImgName:
                // The enum's ToString gives the member name with its leading underscore, so
                // _victory gives "mg_50022_victory".
                return resID + voiceType.ToString();

            default:
                if (resID.StartsWith("mg_"))
                {
                    // All "mg_" IDs share the same clip names, so which character is named by the
                    // ID only matters through its prefix.
                    return GetMagmaVoiceName(voiceType, mrg);
                }
                else if (resID.StartsWith("dg_"))
                {
                    return GetAkuochiVoiceName(voiceType);
                }
                else
                {
                    // For example, "abc" with _attack1 gives "abc_attack1". None gives "abcNone",
                    // because that member has no underscore.
                    return resID + voiceType.ToString();
                }
        }
    }

    /// <summary>
    /// マグマ用ボイス名取得.
    /// </summary>
    /// <param name="voiceType"></param>
    /// <param name="mrg">ボイスアセット取得先変更フラグ 1:mgMrg_*** 0:mg_***</param>
    /// <returns></returns>
    private static string GetMagmaVoiceName(VoiceType voiceType, int mrg)
    {
        // Every path through the switch statements below assigns name, so this empty value is
        // never returned.
        string name = string.Empty;
        // Only mrg == 0 selects the plain table, and any other value uses the "mg_mrg_" table.
        // ConvertAssetBaseName picks the "mg_mrg_voices" bundle only for mrg == 1, so the bundle
        // and the clip table agree when mrg is 0 or 1.
        if (mrg == 0)
        {
            switch (voiceType)
            {
                // Several types share one clip here. For example, _detail1 and _detail2 both give
                // "mg_detail", and _sortie1, _sortie2, _dispatch, _victory and _remodeling all
                // give "mg_sortie".
                case VoiceType._belong:
                    name = "mg_belong";
                    break;
                case VoiceType._detail1:
                    name = "mg_detail";
                    break;
                case VoiceType._detail2:
                    name = "mg_detail";
                    break;
                case VoiceType._join:
                    name = "mg_combat_start";
                    break;
                case VoiceType._remodeling:
                    name = "mg_sortie";
                    break;
                case VoiceType._repair_fast:
                    name = "mg_start";
                    break;
                case VoiceType._repair1:
                    name = "mg_return";
                    break;
                case VoiceType._repair2:
                    name = "mg_return";
                    break;
                case VoiceType._victory:
                    name = "mg_sortie";
                    break;
                case VoiceType._home_marriage:
                    name = "mg_belong";
                    break;
                // The plain table plays the belong clip for _marriage. Only the "mg_mrg_" table
                // has a dedicated marriage clip.
                case VoiceType._marriage:
                    name = "mg_belong";
                    break;
                case VoiceType._defeat:
                    name = "mg_damage";
                    break;
                case VoiceType._dispatch:
                    name = "mg_sortie";
                    break;
                case VoiceType._exercises:
                    name = "mg_return";
                    break;
                case VoiceType._home_come:
                    name = "mg_home_touch";
                    break;
                case VoiceType._home_touch:
                    name = "mg_home_touch";
                    break;
                case VoiceType._home_waiting:
                    name = "mg_home_touch";
                    break;
                case VoiceType._return:
                    name = "mg_return";
                    break;
                case VoiceType._sortie1:
                    name = "mg_sortie";
                    break;
                case VoiceType._sortie2:
                    name = "mg_sortie";
                    break;
                case VoiceType._start:
                    name = "mg_start";
                    break;
                case VoiceType._attack1:
                    name = "mg_attack";
                    break;
                case VoiceType._attack2:
                    name = "mg_attack";
                    break;
                case VoiceType._capture:
                    name = "mg_major_damage";
                    break;
                case VoiceType._combat_start:
                    name = "mg_combat_start";
                    break;
                case VoiceType._counterattack1:
                    name = "mg_attack";
                    break;
                case VoiceType._counterattack2:
                    name = "mg_attack";
                    break;
                case VoiceType._damage:
                    name = "mg_damage";
                    break;
                case VoiceType._lost:
                    name = "mg_lost";
                    break;
                case VoiceType._major_damage:
                    name = "mg_major_damage";
                    break;
                case VoiceType._minor_damage:
                    name = "mg_damage";
                    break;
                case VoiceType._recovery:
                    name = "mg_belong";
                    break;
                case VoiceType._release:
                    name = "mg_return";
                    break;
                case VoiceType._introduction:
                    name = "mg_detail";
                    break;
                case VoiceType._title:
                    name = "mg_start";
                    break;
                case VoiceType._loading:
                    name = "mg_belong";
                    break;
                // Catches None, _home_touch_ev, _home_waiting_ev, _reg and _del, none of which has
                // its own case, and maps them to the belong clip.
                default:
                    name = "mg_belong";
                    break;
            }
        }
        else
        {
            // This table mirrors the plain one with the "mg_mrg_" prefix, so a type's clip
            // normally differs from the plain table only by the "mrg_" part of its prefix.
            switch (voiceType)
            {
                case VoiceType._belong:
                    name = "mg_mrg_belong";
                    break;
                case VoiceType._detail1:
                    name = "mg_mrg_detail";
                    break;
                case VoiceType._detail2:
                    name = "mg_mrg_detail";
                    break;
                case VoiceType._join:
                    name = "mg_mrg_combat_start";
                    break;
                case VoiceType._remodeling:
                    name = "mg_mrg_sortie";
                    break;
                case VoiceType._repair_fast:
                    name = "mg_mrg_start";
                    break;
                case VoiceType._repair1:
                    name = "mg_mrg_return";
                    break;
                case VoiceType._repair2:
                    name = "mg_mrg_return";
                    break;
                case VoiceType._victory:
                    name = "mg_mrg_sortie";
                    break;
                case VoiceType._home_marriage:
                    name = "mg_mrg_belong";
                    break;
                case VoiceType._marriage:
                    // Within the magma tables, "mg_mrg_marriage" is the only clip that no other
                    // type in either table maps to.
                    name = "mg_mrg_marriage";
                    break;
                case VoiceType._defeat:
                    name = "mg_mrg_damage";
                    break;
                case VoiceType._dispatch:
                    name = "mg_mrg_sortie";
                    break;
                case VoiceType._exercises:
                    name = "mg_mrg_return";
                    break;
                case VoiceType._home_come:
                    name = "mg_mrg_home_touch";
                    break;
                case VoiceType._home_touch:
                    name = "mg_mrg_home_touch";
                    break;
                case VoiceType._home_waiting:
                    name = "mg_mrg_home_touch";
                    break;
                case VoiceType._return:
                    name = "mg_mrg_return";
                    break;
                case VoiceType._sortie1:
                    name = "mg_mrg_sortie";
                    break;
                case VoiceType._sortie2:
                    name = "mg_mrg_sortie";
                    break;
                case VoiceType._start:
                    name = "mg_mrg_start";
                    break;
                case VoiceType._attack1:
                    name = "mg_mrg_attack";
                    break;
                case VoiceType._attack2:
                    name = "mg_mrg_attack";
                    break;
                case VoiceType._capture:
                    name = "mg_major_damage";
                    break;
                case VoiceType._combat_start:
                    name = "mg_mrg_combat_start";
                    break;
                case VoiceType._counterattack1:
                    name = "mg_mrg_attack";
                    break;
                case VoiceType._counterattack2:
                    name = "mg_mrg_attack";
                    break;
                case VoiceType._damage:
                    name = "mg_mrg_damage";
                    break;
                case VoiceType._lost:
                    name = "mg_mrg_lost";
                    break;
                case VoiceType._major_damage:
                    name = "mg_mrg_major_damage";
                    break;
                case VoiceType._minor_damage:
                    name = "mg_mrg_damage";
                    break;
                case VoiceType._recovery:
                    name = "mg_mrg_belong";
                    break;
                case VoiceType._release:
                    name = "mg_mrg_return";
                    break;
                case VoiceType._introduction:
                    name = "mg_mrg_detail";
                    break;
                case VoiceType._title:
                    name = "mg_mrg_start";
                    break;
                case VoiceType._loading:
                    name = "mg_mrg_belong";
                    break;
                // Takes the same unlisted types as the plain default (None, the two "_ev" home
                // types, _reg and _del) and maps them to "mg_mrg_belong".
                default:
                    name = "mg_mrg_belong";
                    break;
            }
        }

        return name;
    }

    /// <summary>
    /// あくおち用ボイス名取得.
    /// </summary>
    /// <param name="voiceType"></param>
    /// <returns></returns>
    private static string GetAkuochiVoiceName(VoiceType voiceType)
    {
        string name = string.Empty;

        // Akuochi has a single table with no mrg variant. It folds more types together than the
        // magma tables do: _repair_fast, _repair1, _repair2 and _victory all give "dg_sortie"
        // here.
        switch (voiceType)
        {
            case VoiceType._belong:
                name = "dg_belong";
                break;
            case VoiceType._detail1:
                name = "dg_detail";
                break;
            case VoiceType._detail2:
                name = "dg_detail";
                break;
            case VoiceType._join:
                name = "dg_combat_start";
                break;
            case VoiceType._remodeling:
                name = "dg_sortie";
                break;
            case VoiceType._repair_fast:
                name = "dg_sortie";
                break;
            case VoiceType._repair1:
                name = "dg_sortie";
                break;
            case VoiceType._repair2:
                name = "dg_sortie";
                break;
            case VoiceType._victory:
                name = "dg_sortie";
                break;
            case VoiceType._home_marriage:
                name = "dg_belong";
                break;
            case VoiceType._marriage:
                name = "dg_belong";
                break;
            case VoiceType._defeat:
                name = "dg_damage";
                break;
            case VoiceType._dispatch:
                name = "dg_sortie";
                break;
            case VoiceType._exercises:
                name = "dg_return";
                break;
            case VoiceType._home_come:
                name = "dg_home_touch";
                break;
            case VoiceType._home_touch:
                name = "dg_home_touch";
                break;
            case VoiceType._home_waiting:
                name = "dg_home_touch";
                break;
            case VoiceType._return:
                name = "dg_return";
                break;
            case VoiceType._sortie1:
                name = "dg_sortie";
                break;
            case VoiceType._sortie2:
                name = "dg_sortie";
                break;
            case VoiceType._start:
                name = "dg_start";
                break;
            case VoiceType._attack1:
                name = "dg_attack";
                break;
            case VoiceType._attack2:
                name = "dg_attack";
                break;
            case VoiceType._capture:
                name = "dg_major_damage";
                break;
            case VoiceType._combat_start:
                name = "dg_combat_start";
                break;
            case VoiceType._counterattack1:
                name = "dg_attack";
                break;
            case VoiceType._counterattack2:
                name = "dg_attack";
                break;
            case VoiceType._damage:
                name = "dg_damage";
                break;
            case VoiceType._lost:
                name = "dg_lost";
                break;
            case VoiceType._major_damage:
                name = "dg_major_damage";
                break;
            case VoiceType._minor_damage:
                name = "dg_damage";
                break;
            case VoiceType._recovery:
                name = "dg_belong";
                break;
            case VoiceType._release:
                name = "dg_return";
                break;
            case VoiceType._introduction:
                name = "dg_detail";
                break;
            case VoiceType._title:
                name = "dg_start";
                break;
            case VoiceType._loading:
                name = "dg_belong";
                break;
            // None, _home_touch_ev, _home_waiting_ev, _reg and _del fall here and play
            // "dg_belong".
            default:
                name = "dg_belong";
                break;
        }

        return name;
    }
}
