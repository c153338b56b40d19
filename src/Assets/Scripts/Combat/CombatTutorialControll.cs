/*
 * Runs a scripted combat tutorial by limiting each step to one unit and one destination hex. Units
 * are registered by idx into separate player and enemy dictionaries, with headquarters left out.
 * SetSelectableUnit then picks one of them from tutorialStep and the current tutorial map.
 * TutorialMoveChip returns the scripted destination chip for a unit on a given turn and records
 * any chip it finds in selectableChip. SetInstance must run first, because it caches the view, the
 * manager and the child anchors where the single shared focus arrow is parked.
 */
using UnityEngine;
using System.Collections.Generic;

// 戦闘画面での、ゲームスタート時チュートリアル専用のクラス
// HexMapだとかCombatUnitClassだとかゲームメカニズムを司るクラスにチュートリアル進行の情報を持たせたくなくて作りました。
public class CombatTutorialControll : MonoBehaviour
{
	public enum Step
	{
		SelectFormation,
		ToDeploy,
		UnitMove_1,
		TurnEnd,
		CallSupportBombing,
		SupportBombing,
		UnitMoveForAttack,
		UnitAttack,
		EnemyCounter,
		EnemyCountered,
		Unit_idx2Move,
		Unit_idx2Attack,
		Unit_idx3Move,
		Unit_idx3Attack,
		EnemyLastTurn,
		LastSelect,
		LastAttack,
		Finish,
	}

	/// <summary>
	/// Read by SetSelectableUnit but never changed in this class, so callers must set it before
	/// asking for the selectable unit.
	/// </summary>
	public Step tutorialStep;
	CombatView combatView;
	CombatManager combatArea;

	/// <summary>
	/// Keyed by CombatUnitData.idx, so Add throws if two registered units on one side share an idx.
	/// The step lookups index fixed keys 1 to 3, which must already be registered or the indexer
	/// throws KeyNotFoundException.
	/// </summary>
	Dictionary<int, CombatUnitObj> playerUnitDict = new Dictionary<int, CombatUnitObj>();
	Dictionary<int, CombatUnitObj> enemyUnitDict = new Dictionary<int, CombatUnitObj>();
	/// <summary>
	/// Unit the current step lets the player act on; null for steps that have no case in
	/// SetSelectableUnit.
	/// </summary>
	CombatUnitObj selectableUnit;
	/// <summary>
	/// Set only when a move lookup finds a chip, so it keeps the previous chip after a lookup
	/// returns null.
	/// </summary>
	HexChipObject selectableChip;
	/// <summary>
	/// One arrow object serves every ShowUp method; each reparents it, so only one UI focus can
	/// show at a time.
	/// </summary>
	Transform focusArrow;
	Transform formationFocusRoot;
	Transform deployFocusRoot;
	Transform turnEndForcusRoot;
	Transform subMenuFocusRoot;
	Transform supportBombingFocusRoot;


	// 外部から取れるように
	public Dictionary<int, CombatUnitObj> PlayerUnitDict { get { return playerUnitDict; } }
	public Dictionary<int, CombatUnitObj> EnemyUnitDict { get { return enemyUnitDict; } }
	public CombatUnitObj SelectableUnit { get { return selectableUnit; } }
	public HexChipObject SelectableChip { get { return selectableChip; } }

	// CombatManager内Awakeで実行する初期化用メソッド
	public void SetInstance(CombatView view, CombatManager manager)
	{
		combatView = view;
		combatArea = manager;
		// Children are found by exact name, so renaming them in the scene breaks these lookups.
		// The arrow starts hidden until a ShowUp method activates it.
		focusArrow = this.transform.FindChild("FocusArrow");
		focusArrow.gameObject.SetActive(false);
		formationFocusRoot = this.transform.FindChild("SelFormationFocusRoot");
		deployFocusRoot = this.transform.FindChild("SelUnitDeployFocusRoot");
		turnEndForcusRoot = this.transform.FindChild("TurnEndFocusRoot");
		subMenuFocusRoot = this.transform.FindChild("SubMenuFocusRoot");
		supportBombingFocusRoot = this.transform.FindChild("SupportBombingFocusRoot");
	}

	// presenter.cs内でユニットを生成した時点に呼ぶことでユニットを登録する。
	public void SetUnitDict(List<CombatUnitObj> units, bool isPlayer)
	{
		foreach (CombatUnitObj o in units)
		{
			// Headquarters never becomes a tutorial target, and its idx cannot collide with real
			// units in the dictionaries.
			if (o.Data.unitType == UnitDef.UnitType.Headquarters)
			{
				// 本部の情報は弾く
			}
			else
			{
				if (isPlayer)
				{
					playerUnitDict.Add(o.Data.idx, o);
				}
				else
				{
					enemyUnitDict.Add(o.Data.idx, o);
				}
			}
		}
	}

	public void SetSelectableUnit()
	{
		// Reset first so steps without a case, such as SelectFormation, TurnEnd or Finish, leave
		// no unit selectable.
		selectableUnit = null;
		switch (tutorialStep)
		{
			case Step.UnitMove_1:
				selectableUnit = playerUnitDict[1];
				break;
			case Step.UnitAttack:
				selectableUnit = playerUnitDict[1];
				break;
			case Step.EnemyCounter:
				// In attack-related steps the selectable unit is the enemy target, not the
				// attacker. EnemyCounter and the idx2/idx3 attack steps pick enemy 2 on Toyama and
				// enemy 1 elsewhere, while LastAttack reverses this.
				if (combatView.tutorialMap == CombatView.TutorialMap.Toyama)
				{
					selectableUnit = enemyUnitDict[2];
				}
				else
				{
					selectableUnit = enemyUnitDict[1];
				}
				break;
			case Step.Unit_idx2Move:
				selectableUnit = playerUnitDict[2];
				break;
			case Step.Unit_idx2Attack:
				if (combatView.tutorialMap == CombatView.TutorialMap.Toyama)
				{
					selectableUnit = enemyUnitDict[2];
				}
				else
				{
					selectableUnit = enemyUnitDict[1];
				}
				break;
			case Step.Unit_idx3Move:
				selectableUnit = playerUnitDict[3];
				break;
			case Step.Unit_idx3Attack:
				if (combatView.tutorialMap == CombatView.TutorialMap.Toyama)
				{
					selectableUnit = enemyUnitDict[2];
				}
				else
				{
					selectableUnit = enemyUnitDict[1];
				}
				break;
			case Step.LastSelect:
				selectableUnit = playerUnitDict[1];
				break;
			case Step.LastAttack:
				if (combatView.tutorialMap == CombatView.TutorialMap.Toyama)
				{
					selectableUnit = enemyUnitDict[1];
				}
				else
				{
					selectableUnit = enemyUnitDict[2];
				}
				break;
		}
	}

	public void SetUnitFocus()
	{
		if (selectableUnit != null)
		{
			// Acts on whatever selectableUnit holds now, so call RemoveUnitFocus before
			// SetSelectableUnit replaces it; afterwards this class no longer holds the previous
			// unit.
			selectableUnit.SetTutorialFocusArrow();
		}
	}

	public void RemoveUnitFocus()
	{
		if (selectableUnit != null)
		{
			selectableUnit.RemoveTutorialFocusArrow();
		}
	}

	public void RemoveSelectableUnit()
	{
		// Clears only the reference and does not touch the unit's focus arrow.
		selectableUnit = null;
	}

	/// <summary>
	/// Turns 1 to 3 are dispatched and any other turn gives null. The side comes from
	/// Position.Player. For example, Kanazawa, player idx 2 on turn 2 resolves to GetChip(5, 8).
	/// </summary>
	public HexChipObject TutorialMoveChip(int turn, CombatUnitObj unit)
	{
		int idx = unit.Data.idx;
		bool isPlayer = unit.position == CombatUnitObj.Position.Player;
		switch (turn)
		{
			case 1:
				return TutorialMoveChipTurn1(idx, isPlayer);
			case 2:
				return TutorialMoveChipTurn2(idx, isPlayer);
			case 3:
				return TutorialMoveChipTurn3(idx, isPlayer);
			default:
				return null;
		}
	}

	/// <summary>
	/// The assignment inside each return both stores and returns the chip. Any map or idx without a
	/// case falls through to the final null. On turn 1 only player idx 1 and enemy idx 1 and 2 have
	/// destinations.
	/// </summary>
	public HexChipObject TutorialMoveChipTurn1(int idx, bool isPlayer)
	{
		switch (combatView.tutorialMap)
		{
			case CombatView.TutorialMap.Toyama:
				// 富山
				if (isPlayer)
				{
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(6, 5);
					}
				}
				else
				{
					// ガニ
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(8, 4);
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(8, 5);
					}
					break;
				}
				break;
			case CombatView.TutorialMap.Kanazawa:
				// 金沢
				if (isPlayer)
				{
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(6, 6);
					}
				}
				else
				{
					// ガニ
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(7, 7);
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(8, 6);
					}
					break;
				}
				break;
			case CombatView.TutorialMap.Fukui:
				// 福井
				if (isPlayer)
				{
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(5, 4);
					}
				}
				else
				{
					// ガニ
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(8, 4);
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(8, 5);
					}
					break;
				}
				break;
		}
		return null;
	}

	/// <summary>
	/// Player idx 1 to 3 all move on turn 2, but only one enemy does: idx 1 on Toyama, idx 2 on
	/// Kanazawa and Fukui.
	/// </summary>
	public HexChipObject TutorialMoveChipTurn2(int idx, bool isPlayer)
	{
		switch (combatView.tutorialMap)
		{
			case CombatView.TutorialMap.Toyama:		// 富山
				if (isPlayer)
				{
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(8, 6);
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(7, 6);
						case 3:
							return selectableChip = combatArea.HexMap.GetChip(6, 5);
					}
				}
				else
				{
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(8, 5);
					}
					break;
				}
				break;
			case CombatView.TutorialMap.Kanazawa:
				// 金沢
				if (isPlayer)
				{
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(6, 7);
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(5, 8);
						case 3:
							return selectableChip = combatArea.HexMap.GetChip(6, 6);
					}
				}
				else
				{
					switch (idx)
					{
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(7, 7);
					}
					break;
				}
				break;
			case CombatView.TutorialMap.Fukui:
				// 福井
				if (isPlayer)
				{
					switch (idx)
					{
						case 1:
							return selectableChip = combatArea.HexMap.GetChip(7, 4);
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(5, 4);
						case 3:
							return selectableChip = combatArea.HexMap.GetChip(6, 3);
					}
				}
				else
				{
					switch (idx)
					{
						case 2:
							return selectableChip = combatArea.HexMap.GetChip(8, 4);
					}
					break;
				}
				break;
		}
		return null;
	}

	/// <summary>
	/// Returns null for every input, so turn 3 has no scripted destination.
	/// </summary>
	public HexChipObject TutorialMoveChipTurn3(int idx, bool isPlayer)
	{
		return null;
	}

	/// <summary>
	/// SetParent keeps the world position by default, so the local position and scale are reset to
	/// sit exactly on the anchor. The z rotation aims the arrow: 90 here, 270 for deploy and
	/// support bombing, 0 for turn end, 180 for the sub menu.
	/// </summary>
	public void ShowUpFormationFocus()
	{
		focusArrow.gameObject.SetActive(true);
		focusArrow.SetParent(formationFocusRoot);
		focusArrow.localPosition = Vector3.zero;
		focusArrow.localScale = Vector3.one;
		focusArrow.localEulerAngles = new Vector3(0, 0, 90);
	}

	public void ShowUpDeployFocus()
	{
		focusArrow.gameObject.SetActive(true);
		focusArrow.SetParent(deployFocusRoot);
		focusArrow.localPosition = Vector3.zero;
		focusArrow.localScale = Vector3.one;
		focusArrow.localEulerAngles = new Vector3(0, 0, 270);
	}

	public void ShowUpTurnEndFocus()
	{
		focusArrow.gameObject.SetActive(true);
		focusArrow.SetParent(turnEndForcusRoot);
		focusArrow.localPosition = Vector3.zero;
		focusArrow.localScale = Vector3.one;
		focusArrow.localEulerAngles = Vector3.zero;
	}

	public void ShowUpSubMenuFocus()
	{
		focusArrow.gameObject.SetActive(true);
		focusArrow.SetParent(subMenuFocusRoot);
		focusArrow.localPosition = Vector3.zero;
		focusArrow.localScale = Vector3.one;
		focusArrow.localEulerAngles = new Vector3(0, 0, 180);
	}

	public void ShowUpCallSupportBombingFocus()
	{
		focusArrow.gameObject.SetActive(true);
		focusArrow.SetParent(supportBombingFocusRoot);
		focusArrow.localPosition = Vector3.zero;
		focusArrow.localScale = Vector3.one;
		focusArrow.localEulerAngles = new Vector3(0, 0, 270);
	}

	public void HideFocusArrows()
	{
		// Only deactivates the arrow; it stays parented under the last anchor until the next
		// ShowUp call.
		focusArrow.gameObject.SetActive(false);
	}
}
