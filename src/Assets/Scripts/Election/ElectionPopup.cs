/*
 * Lets the player choose how many voting tickets to spend on one candidate and posts the vote.
 * SetElectionData fills the labels and resets the count, and the minus and plus buttons step it
 * while UpdateNum keeps the buttons within range. The vote button starts a coroutine that sends
 * the request and waits for it to finish. Cancel or a failed vote records 0 and a successful vote
 * records 1; the popup then hides and passes that value to its callback after the hide animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

namespace Quarotor.Election {
	/// <summary>
	/// 投票実行ポップアップ. 投票券の枚数を決めて投票し、投票した(1)・やめた(0)でコールバックを呼ぶ
	/// </summary>
	public class ElectionPopup : BasePopup {
		[SerializeField]
		private Text lblName;		// 投票するユニット名
		[SerializeField]
		private Text lblTicket;		// 投票券の所持枚数
		[SerializeField]
		private Text lblNum;		// 投票する枚数
		[SerializeField]
		private UGUIMenuButton btnMinus;
		[SerializeField]
		private UGUIMenuButton btnPlus;
		[SerializeField]
		private UGUIMenuButton btnVote;
		[SerializeField]
		private UGUIMenuButton btnCancel;

		private ItemInfo ticketInfo;
		private ElectDef.ElectUnit electUnit;
		private ElectDef.ElectionInfo electionInfo;
		private int voteNum = 1;
		/// <summary>
		/// Read only in FinishHideAnimProcess, so every path must set it before calling Hide.
		/// </summary>
		private int selectedAction = 0;

		private void Start() {
			FindLockClick();
			btnMinus.onClick = OnClickMinus;
			btnPlus.onClick = OnClickPlus;
			btnVote.onClick = OnClickVote;
			btnCancel.onClick = OnClickCancel;
			// Shows nothing if SetElectionData has not run yet, because UpdateNum returns while
			// ticketInfo is null.
			UpdateNum();
		}

		/// <summary>
		/// 投票券・候補・選挙の情報をセットする
		/// </summary>
		public void SetElectionData(ItemInfo ticket, ElectDef.ElectUnit unit, ElectDef.ElectionInfo info) {
			ticketInfo = ticket;
			electUnit = unit;
			electionInfo = info;
			lblName.text = unit.name;
			lblTicket.text = string.Format("{0:N0}枚", ticket.num);
			voteNum = 1;
			UpdateNum();
		}

		private void UpdateNum() {
			if (ticketInfo == null) {
				return;
			}
			lblNum.text = voteNum.ToString();
			btnMinus.IsEnable = voteNum > 1;
			btnPlus.IsEnable = voteNum < ticketInfo.num;
			// With 3 tickets, a count of 3 disables plus. With 0 tickets, the count of 1 leaves
			// minus, plus and vote all disabled.
			btnVote.IsEnable = voteNum <= ticketInfo.num;
		}

		private void OnClickMinus(ClickableObj sender) {
			btnMinus.Prepare();
			voteNum--;
			UpdateNum();
		}

		private void OnClickPlus(ClickableObj sender) {
			btnPlus.Prepare();
			voteNum++;
			UpdateNum();
		}

		private void OnClickVote(ClickableObj sender) {
			LockClick();
			StartCoroutine(WaitForVote());
		}

		private void OnClickCancel(ClickableObj sender) {
			LockClick();
			selectedAction = 0;
			Hide();
		}

		private IEnumerator WaitForVote() {
			loadPanel.ShowUp();
			ElectDef.ReqElectDo req = new ElectDef.ReqElectDo();
			req.eid = electionInfo.eid;
			req.cid = electUnit.cid;
			req.num = voteNum;
			// When the request cannot be posted, there is nothing to wait for, so the popup closes
			// with 0.
			if (!netManager.PostRequest<ElectDef.ReqElectDo>(WWWDef.APIType.ElectionDo, req)) {
				selectedAction = 0;
				loadPanel.Hide();
				Hide();
				yield break;
			}
			while (netManager.WWWState != WWWDef.WWWState.Finish) {
				yield return null;
			}
			// Only a Success result counts as voted; every other result reports 0.
			selectedAction = netManager.Result == WWWDef.Result.Success ? 1 : 0;
			loadPanel.Hide();
			Hide();
		}

		protected override void FinishHideAnimProcess() {
			PopUpActCallBack(selectedAction);
		}
	}
}
