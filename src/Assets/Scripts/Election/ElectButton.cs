/*
 * Shows one election candidate. SetUnitData stores the candidate, which ElectUnit returns, and
 * fills the banner, name and vote count. IsVisible toggles the whole object, calling SetActive
 * only when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

namespace Quarotor.Election {
	/// <summary>
	/// 総選挙の候補のボタン(バナー・名前・得票数). 押すと投票ポップアップを開く
	/// </summary>
	public class ElectButton : UGUIMenuButton {
		[SerializeField]
		private Image imgUnit;		// ユニットのバナー
		[SerializeField]
		private Text lblName;		// ユニット名
		[SerializeField]
		private Text lblVote;		// 得票数

		private ElectDef.ElectUnit refElectUnit;

		/// <summary>
		/// ボタンに対応する候補
		/// </summary>
		public ElectDef.ElectUnit ElectUnit {
			get { return refElectUnit; }
		}

		/// <summary>
		/// 表示状態切り替え用
		/// </summary>
		public bool IsVisible {
			get {
				return gameObject.activeSelf;
			}
			set {
				if (gameObject.activeSelf != value) {
					gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// 候補をセットする. 後半戦は得票数を伏せる
		/// </summary>
		public void SetUnitData(ElectDef.ElectUnit unit, Sprite sprite, int isLatter) {
			refElectUnit = unit;
			imgUnit.sprite = sprite;
			lblName.text = unit.name;
			// isLatter above zero hides the count. Otherwise N0 adds group separators for the
			// current culture, so 12345 votes shows as "12,345票" under an English-style culture.
			lblVote.text = isLatter > 0 ? "？？？票" : string.Format("{0:N0}票", unit.vote);
		}
	}
}
