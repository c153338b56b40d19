using UnityEngine;

using Quarotor.Foundation;

/// <summary>
/// エリア選択画面から出撃ユニット選択画面・戦闘へ引き渡す出撃先・派遣先のデータ
/// シーンを切り替えても残る
/// </summary>
public class AreaSelectData : SingletonMonoBehaviour<AreaSelectData>
{
	public int selJrsAreaID;			// 選択した地方エリアのID
	public int selPrefectureID;			// 選択した都道府県のID
	public int selMapID;				// 選択した出撃地点のID
	public int selMapChipType;			// 選択した出撃地点のタイプ
	public Grid grid;					// 選択した出撃地点のデータ
	public int selUnitID;				// 出撃ユニット番号
	public int selExpdAreaID;			// 選択した派遣エリアのID
	public List_Dispatch dispatch;		// 選択した派遣エリアのデータ

	private void Awake()
	{
		// 画面が遷移しても削除しない
		DontDestroyOnLoad(this.gameObject);
	}
}
