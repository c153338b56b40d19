/*
 * Stores an actor's id and name given through Init, and caches the Image and Animator on the same
 * GameObject, fetching them eagerly in Init or lazily on first property access.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class EventActor : MonoBehaviour {
	public int ID {
		get {
			return id;
		}
	}
	public string Name {
		get {
			// Returns the field set by Init, which hides the inherited object name, so it stays
			// null until Init runs.
			return name;
		}
	}
	private int id;
	private string name;


	private Image ImageStand {
		get {
			// Fetched on first use so the property works even before Init has run.
			if (imgStand == null) {
				imgStand = GetComponent<Image> ();
			}
			return imgStand;
		}
	}

	/// <summary>
	/// 立ち絵UI: View側でセットしておく。
	/// </summary>
	private Image imgStand;
	/// <summary>
	/// 立ち絵アニメーション: 上下にゆれる。顔アップ:表情変化。player:武器切替.
	/// </summary>
	private Animator AnimStand {
		get {
			if (animStand == null) {
				animStand = GetComponent<Animator> ();
			}
			return animStand;
		}
	}
	private Animator animStand;
	#region 初期化処理

	/// <summary>
	/// コンポーネントの取得
	/// </summary>
	private void GetComponentsInst() {
		imgStand = GetComponent<Image> ();
		animStand = GetComponent<Animator> ();
	}
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="id_">Identifier.</param>
	public void Init(int id_, string name_) {
		id = id_;
		name = name_;
		GetComponentsInst ();
	}
	/// <summary>
	/// 初期位置指定対応版.
	/// </summary>
	/// <param name="id_">Identifier.</param>
	/// <param name="pos_">Position.</param>
	public void Init(int id_, string name_, Vector3 pos_) {
		Init (id_, name_);
		// Position is relative to the parent transform.
		transform.localPosition = pos_;
	}

	private void InitDefaultPosition(int pos) {
		switch (pos) {
		case 0:
		case 1:
		case 2:
			break;
		}
	}
	#endregion 初期化処理
}
