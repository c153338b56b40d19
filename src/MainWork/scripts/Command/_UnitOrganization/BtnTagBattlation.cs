using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// タブボタン
/// </summary>
public class BtnTagBattlation : UGUIMenuButton {
	[SerializeField] private int battalionNo;
	public int BattalionNo {
		get { return battalionNo; }
	}

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// Start
	/// </summary>
	protected override void Start() {
		base.Start();
	}

	/// <summary>
	/// 毎フレーム
	/// </summary>
	protected override void Update() {
		base.Update();
	}

	/// <summary>
	/// 選択
	/// </summary>
	protected override void ActionDone() {
		isSelect = true;
		base.Prepare();
	}
}
