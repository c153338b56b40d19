/*
 * Loads a unit's voice clips from an AssetBundle into a dictionary keyed by VoiceDef.VoiceType and
 * hands them out on request. CreateVoiceDict picks an inclusive span of voice types from the voice
 * class and resolves a clip for each. Resource IDs starting with "mg_" (except "mg_50022") go
 * through GetMagumaVoiceClip, and IDs starting with "dg_" go through GetAkuochiVoiceClip. All
 * other IDs load the ID joined with the type name. GetVoiceClip reads the dictionary, and
 * UnloadAllVoices releases the stored clips through Resources.UnloadAsset. The dictionary is only
 * added to and never cleared, so each voice type can be loaded once per instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット音声管理クラス
/// </summary>
public class UnitVoiceManager
{
	/// <summary>
	/// One entry per loaded voice type; a value is null when the bundle had no asset of the
	/// computed name, since LoadAsset then returns null.
	/// </summary>
	private Dictionary<VoiceDef.VoiceType, AudioClip> voiceDict = new Dictionary<VoiceDef.VoiceType, AudioClip>();

	/// <summary>
	/// 読み込んだ音声を全て破棄します。
	/// </summary>
	public void UnloadAllVoices()
	{
		// Frees the clip objects only; the entries stay in voiceDict, so a later CreateVoiceDict
		// over the same types still throws on Add.
		foreach( var pair in voiceDict)
		{
			Resources.UnloadAsset( voiceDict[pair.Key] );
		}
	}

	/// <summary>
	/// 指定された種別の音声を取得する
	/// </summary>
	/// <returns>The voice clip.</returns>
	/// <param name="voiceType">Voice type.</param>
	public AudioClip GetVoiceClip(VoiceDef.VoiceType voiceType)
	{
		// Returns null both for a type never loaded and for one stored as null, so callers cannot
		// tell the two apart.
		if ( voiceDict.ContainsKey(voiceType) )
		{
			AudioClip clip = voiceDict[voiceType];
			// Unity's overloaded != also treats a destroyed clip as null, so such an entry gives
			// null here.
			if (clip != null)
			{
				return clip;
			}
			else
			{
				return null;
			}
		}
		return null;
	}

	/// <summary>
	/// Fills voiceDict for one voice class; resID chooses the naming scheme, and mrg only matters
	/// on the "mg_" path through GetMagumaVoiceClip. A null resID throws when the loop first calls
	/// StartsWith.
	/// </summary>
	public void CreateVoiceDict( AssetBundle bundle, VoiceDef.VoiceClass voiceClass, string resID, int mrg )
	{
		// 関数毎にボイスの生成範囲が異なる。
		int startRange = -1;
		int endRange = -1;
		// A voiceClass with no case leaves both bounds at -1, so the loop below runs once with i =
		// -1 and stores a single entry under (VoiceType)-1.
		switch( voiceClass )
		{
		case VoiceDef.VoiceClass._title_voice:
			startRange = (int)VoiceDef.VoiceType._title;
			endRange = (int)VoiceDef.VoiceType._loading;
			break;
		case VoiceDef.VoiceClass._leader_voice:
			startRange = (int)VoiceDef.VoiceType._marriage;
			endRange = (int)VoiceDef.VoiceType._start;
			break;
		case VoiceDef.VoiceClass._combat_voice:
			startRange = (int)VoiceDef.VoiceType._attack1;
			endRange = (int)VoiceDef.VoiceType._release;
			break;
		case VoiceDef.VoiceClass._usualy_voice:
			startRange = (int)VoiceDef.VoiceType._belong;
			endRange = (int)VoiceDef.VoiceType._home_marriage;
			break;
		case VoiceDef.VoiceClass._unused_voice:
			startRange = (int)VoiceDef.VoiceType._home_come;
			endRange = (int)VoiceDef.VoiceType._remodeling;
			break;
		}

		// Both bounds are inclusive, and every integer between them is cast to VoiceType, so which
		// types load depends on the enum's numeric order between the two named ends.
		for (int i=startRange; i<=endRange; i++)
		{
			AudioClip clip = null;
			if( resID.StartsWith("mg_") )
			{
				// This one "mg_" ID skips the shared table and is named per type, like the default
				// branch below.
				if( resID != "mg_50022" )
				{
					// Every other "mg_" ID maps to the same shared clips, so resID itself plays no
					// part in the name.
					clip = GetMagumaVoiceClip( bundle, (VoiceDef.VoiceType)i, mrg);
				}
				else
				{
					// String concatenation uses the enum member name, e.g. resID "unit01" with
					// _attack1 gives "unit01_attack1"; an integer with no named member adds its
					// digits instead.
					string resourceName = resID + (VoiceDef.VoiceType)i;
					clip = bundle.LoadAsset<AudioClip>( resourceName );
				}
			}
			else if( resID.StartsWith("dg_") )
			{
				// As on the shared "mg_" path, resID and mrg are ignored; every "dg_" ID loads the
				// same clip names.
				clip = GetAkuochiVoiceClip( bundle, (VoiceDef.VoiceType)i);
			}
			else
			{
				string resourceName = resID + (VoiceDef.VoiceType)i;
				clip = bundle.LoadAsset<AudioClip>( resourceName );
			}
			// Dictionary.Add throws ArgumentException if the type is already present, as when the
			// same class is loaded twice or two class spans overlap.
			voiceDict.Add((VoiceDef.VoiceType)i, clip);
		}
	}

	/// <summary>
	/// Maps a voice type to one of a few shared clip names and loads it. Several types share a
	/// clip, e.g. _repair1, _repair2, _exercises, _return and _release all load "mg_return". mrg ==
	/// 0 picks the plain table, and any other value, negative included, picks the "mg_mrg_" table.
	/// </summary>
	public AudioClip GetMagumaVoiceClip( AssetBundle bundle, VoiceDef.VoiceType voiceType, int mrg )
	{
		AudioClip clip = null;
		string resourceName = string.Empty;
		if( mrg == 0 )
		{
			switch (voiceType)
			{
			case VoiceDef.VoiceType._belong:
				resourceName = "mg_belong";
				break;
			case VoiceDef.VoiceType._detail1:
				resourceName = "mg_detail";
				break;
			case VoiceDef.VoiceType._detail2:
				resourceName = "mg_detail";
				break;
			case VoiceDef.VoiceType._join:
				resourceName = "mg_combat_start";
				break;
			case VoiceDef.VoiceType._remodeling:
				resourceName = "mg_sortie";
				break;
			case VoiceDef.VoiceType._repair_fast:
				resourceName = "mg_start";
				break;
			case VoiceDef.VoiceType._repair1:
				resourceName = "mg_return";
				break;
			case VoiceDef.VoiceType._repair2:
				resourceName = "mg_return";
				break;
			case VoiceDef.VoiceType._victory:
				resourceName = "mg_sortie";
				break;
			case VoiceDef.VoiceType._home_marriage:
				resourceName = "mg_belong";
				break;
			// With mrg == 0, _marriage shares "mg_belong"; only the nonzero table gives it its own
			// clip, "mg_mrg_marriage".
			case VoiceDef.VoiceType._marriage:
				resourceName = "mg_belong";
				break;
			case VoiceDef.VoiceType._defeat:
				resourceName = "mg_damage";
				break;
			case VoiceDef.VoiceType._dispatch:
				resourceName = "mg_sortie";
				break;
			case VoiceDef.VoiceType._exercises:
				resourceName = "mg_return";
				break;
			case VoiceDef.VoiceType._home_come:
				resourceName = "mg_home_touch";
				break;
			case VoiceDef.VoiceType._home_touch:
				resourceName = "mg_home_touch";
				break;
			case VoiceDef.VoiceType._home_waiting:
				resourceName = "mg_home_touch";
				break;
			case VoiceDef.VoiceType._return:
				resourceName = "mg_return";
				break;
			case VoiceDef.VoiceType._sortie1:
				resourceName = "mg_sortie";
				break;
			case VoiceDef.VoiceType._sortie2:
				resourceName = "mg_sortie";
				break;
			case VoiceDef.VoiceType._start:
				resourceName = "mg_start";
				break;
			case VoiceDef.VoiceType._attack1:
				resourceName = "mg_attack";
				break;
			case VoiceDef.VoiceType._attack2:
				resourceName = "mg_attack";
				break;
			case VoiceDef.VoiceType._capture:
				resourceName = "mg_major_damage";
				break;
			case VoiceDef.VoiceType._combat_start:
				resourceName = "mg_combat_start";
				break;
			case VoiceDef.VoiceType._counterattack1:
				resourceName = "mg_attack";
				break;
			case VoiceDef.VoiceType._counterattack2:
				resourceName = "mg_attack";
				break;
			case VoiceDef.VoiceType._damage:
				resourceName = "mg_damage";
				break;
			case VoiceDef.VoiceType._lost:
				resourceName = "mg_lost";
				break;
			case VoiceDef.VoiceType._major_damage:
				resourceName = "mg_major_damage";
				break;
			case VoiceDef.VoiceType._minor_damage:
				resourceName = "mg_damage";
				break;
			case VoiceDef.VoiceType._recovery:
				resourceName = "mg_belong";
				break;
			case VoiceDef.VoiceType._release:
				resourceName = "mg_return";
				break;
			case VoiceDef.VoiceType._introduction:
				resourceName = "mg_detail";
				break;
			case VoiceDef.VoiceType._title:
				resourceName = "mg_start";
				break;
			case VoiceDef.VoiceType._loading:
				resourceName = "mg_belong";
				break;
			// Any type not listed, including an undefined value such as -1, gets "mg_belong", so a
			// name is always produced and LoadAsset always runs.
			default:
				resourceName = "mg_belong";
				break;
			}
		}
		else
		{
			switch (voiceType)
			{
			case VoiceDef.VoiceType._belong:
				resourceName = "mg_mrg_belong";
				break;
			case VoiceDef.VoiceType._detail1:
				resourceName = "mg_mrg_detail";
				break;
			case VoiceDef.VoiceType._detail2:
				resourceName = "mg_mrg_detail";
				break;
			case VoiceDef.VoiceType._join:
				resourceName = "mg_mrg_combat_start";
				break;
			case VoiceDef.VoiceType._remodeling:
				resourceName = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._repair_fast:
				resourceName = "mg_mrg_start";
				break;
			case VoiceDef.VoiceType._repair1:
				resourceName = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._repair2:
				resourceName = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._victory:
				resourceName = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._home_marriage:
				resourceName = "mg_mrg_belong";
				break;
			case VoiceDef.VoiceType._marriage:
				resourceName = "mg_mrg_marriage";
				break;
			case VoiceDef.VoiceType._defeat:
				resourceName = "mg_mrg_damage";
				break;
			case VoiceDef.VoiceType._dispatch:
				resourceName = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._exercises:
				resourceName = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._home_come:
				resourceName = "mg_mrg_home_touch";
				break;
			case VoiceDef.VoiceType._home_touch:
				resourceName = "mg_mrg_home_touch";
				break;
			case VoiceDef.VoiceType._home_waiting:
				resourceName = "mg_mrg_home_touch";
				break;
			case VoiceDef.VoiceType._return:
				resourceName = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._sortie1:
				resourceName = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._sortie2:
				resourceName = "mg_mrg_sortie";
				break;
			case VoiceDef.VoiceType._start:
				resourceName = "mg_mrg_start";
				break;
			case VoiceDef.VoiceType._attack1:
				resourceName = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._attack2:
				resourceName = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._capture:
				resourceName = "mg_major_damage";
				break;
			case VoiceDef.VoiceType._combat_start:
				resourceName = "mg_mrg_combat_start";
				break;
			case VoiceDef.VoiceType._counterattack1:
				resourceName = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._counterattack2:
				resourceName = "mg_mrg_attack";
				break;
			case VoiceDef.VoiceType._damage:
				resourceName = "mg_mrg_damage";
				break;
			case VoiceDef.VoiceType._lost:
				resourceName = "mg_mrg_lost";
				break;
			case VoiceDef.VoiceType._major_damage:
				resourceName = "mg_mrg_major_damage";
				break;
			case VoiceDef.VoiceType._minor_damage:
				resourceName = "mg_mrg_damage";
				break;
			case VoiceDef.VoiceType._recovery:
				resourceName = "mg_mrg_belong";
				break;
			case VoiceDef.VoiceType._release:
				resourceName = "mg_mrg_return";
				break;
			case VoiceDef.VoiceType._introduction:
				resourceName = "mg_mrg_detail";
				break;
			case VoiceDef.VoiceType._title:
				resourceName = "mg_mrg_start";
				break;
			case VoiceDef.VoiceType._loading:
				resourceName = "mg_mrg_belong";
				break;
			// Same fallback for the nonzero table: "mg_mrg_belong".
			default:
				resourceName = "mg_mrg_belong";
				break;
			}
		}
		// Returns null when the bundle holds no asset of that name; a null bundle throws here.
		clip = bundle.LoadAsset<AudioClip>( resourceName );
		return clip;
	}

	/// <summary>
	/// Single-table counterpart of GetMagumaVoiceClip with a "dg_" prefix and no mrg variant. The
	/// mapping differs too: _repair_fast, _repair1 and _repair2 load "dg_sortie", where the "mg_"
	/// table uses start and return.
	/// </summary>
	public AudioClip GetAkuochiVoiceClip( AssetBundle bundle, VoiceDef.VoiceType voiceType )
	{
		AudioClip clip = null;
		string resourceName = string.Empty;
		switch (voiceType)
		{
		case VoiceDef.VoiceType._belong:
			resourceName = "dg_belong";
			break;
		case VoiceDef.VoiceType._detail1:
			resourceName = "dg_detail";
			break;
		case VoiceDef.VoiceType._detail2:
			resourceName = "dg_detail";
			break;
		case VoiceDef.VoiceType._join:
			resourceName = "dg_combat_start";
			break;
		case VoiceDef.VoiceType._remodeling:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._repair_fast:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._repair1:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._repair2:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._victory:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._home_marriage:
			resourceName = "dg_belong";
			break;
		case VoiceDef.VoiceType._marriage:
			resourceName = "dg_belong";
			break;
		case VoiceDef.VoiceType._defeat:
			resourceName = "dg_damage";
			break;
		case VoiceDef.VoiceType._dispatch:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._exercises:
			resourceName = "dg_return";
			break;
		case VoiceDef.VoiceType._home_come:
			resourceName = "dg_home_touch";
			break;
		case VoiceDef.VoiceType._home_touch:
			resourceName = "dg_home_touch";
			break;
		case VoiceDef.VoiceType._home_waiting:
			resourceName = "dg_home_touch";
			break;
		case VoiceDef.VoiceType._return:
			resourceName = "dg_return";
			break;
		case VoiceDef.VoiceType._sortie1:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._sortie2:
			resourceName = "dg_sortie";
			break;
		case VoiceDef.VoiceType._start:
			resourceName = "dg_start";
			break;
		case VoiceDef.VoiceType._attack1:
			resourceName = "dg_attack";
			break;
		case VoiceDef.VoiceType._attack2:
			resourceName = "dg_attack";
			break;
		case VoiceDef.VoiceType._capture:
			resourceName = "dg_major_damage";
			break;
		case VoiceDef.VoiceType._combat_start:
			resourceName = "dg_combat_start";
			break;
		case VoiceDef.VoiceType._counterattack1:
			resourceName = "dg_attack";
			break;
		case VoiceDef.VoiceType._counterattack2:
			resourceName = "dg_attack";
			break;
		case VoiceDef.VoiceType._damage:
			resourceName = "dg_damage";
			break;
		case VoiceDef.VoiceType._lost:
			resourceName = "dg_lost";
			break;
		case VoiceDef.VoiceType._major_damage:
			resourceName = "dg_major_damage";
			break;
		case VoiceDef.VoiceType._minor_damage:
			resourceName = "dg_damage";
			break;
		case VoiceDef.VoiceType._recovery:
			resourceName = "dg_belong";
			break;
		case VoiceDef.VoiceType._release:
			resourceName = "dg_return";
			break;
		case VoiceDef.VoiceType._introduction:
			resourceName = "dg_detail";
			break;
		case VoiceDef.VoiceType._title:
			resourceName = "dg_start";
			break;
		case VoiceDef.VoiceType._loading:
			resourceName = "dg_belong";
			break;
		// Unlisted types fall back to "dg_belong", so LoadAsset is always given a name.
		default:
			resourceName = "dg_belong";
			break;
		}
		// Null when the bundle lacks the asset; GetVoiceClip later treats that stored null as
		// missing.
		clip = bundle.LoadAsset<AudioClip>( resourceName );
		return clip;
	}
}
