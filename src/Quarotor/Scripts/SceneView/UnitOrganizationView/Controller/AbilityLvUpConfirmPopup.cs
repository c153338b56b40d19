/*
 * Shows a confirmation popup for acquiring or levelling up one ability and reports the outcome to
 * the PlayerAbilityPopup found under the same parent. Init fills the texts and icon from the
 * AbilityInfo and the player's points. Update then polls every frame and listens to the two
 * buttons until the screen is locked. OK posts the level-up request and waits for the network to
 * finish. On success the returned ability list is copied into the player data, and an error gives
 * up. Cancel, success and error all play the same close animation, whose end event calls
 * BattalionDissolveAnimationEnd to hand popAction to the parent.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;
using System.Collections.Generic;
using Quarotor.Common.Network;
using DataDef;

public class AbilityLvUpConfirmPopup : BasePopup
{
	/// <summary>
	/// 現在のスキルデータ
	/// </summary>
	private PlayerAbilityPopup.AbilityInfo skillData;

	private PlayerAbilityPopup parentPopup;

	/// <summary>
	/// Tells OnWWWResponded which handler to run. It is set to None after a success so the finished
	/// request is not handled again on later frames while the screen stays locked.
	/// </summary>
	private APIType apiType;

	private PlayerAbilityPopup ParentPopup
	{
		get
		{
			if (parentPopup == null)
			{
				// Looked up once on first use among the parent object and its children, then
				// cached.
				parentPopup = this.transform.parent.GetComponentInChildren<PlayerAbilityPopup>();
			}
			return parentPopup;
		}
	}

	/// <summary>
	///　強化ボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnOk;
	/// <summary>
	/// キャンセルボタン
	/// </summary>
	[SerializeField]
	private UGUIMenuButton btnCancel;

	/// <summary>
	/// スキル名
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text txtSkillName;
	/// <summary>
	/// 現在のスキルレベル
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text txtSkillLv;
	/// <summary>
	/// スキル説明
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text txtSkillInfo;
	/// <summary>
	/// スキル説明ヘッダー
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text txtSkillInfoCaption;
	/// <summary>
	/// 強化前スキルポイント
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text txtSkillPrevPoint;
	/// <summary>
	/// 強化後スキルポイント
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text txtSkillNextPoint;

    /// <summary>
    /// スキルアイコン
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image imgSkillIcon;

	/// <summary>
	/// 終了フラグ
	/// </summary>
	private bool isFinished;
	/// <summary>
	/// 終了時の挙動を制御するためのフラグ
	/// </summary>
	private PopupAction popAction = PopupAction.Cancel;
	/// <summary>
	/// OK is an alias with the same value as Ok, so either name compares equal.
	/// </summary>
	public enum PopupAction
	{
		Ok,
		Cancel,
		OK = Ok,
	}

	/// <summary>
	/// Order matters here. Once the screen is locked, a finished network state is dispatched before
	/// anything else, and buttons are only read while unlocked. After an error, isFinished stops
	/// all further work.
	/// </summary>
	private void Update()
	{
		//終了している場合
		if (isFinished)
		{
            return;
		}
		
		//アニメーション中などの暗転が必要な場合
		if (isLockScreen && netManager.WWWState == WWWDef.WWWState.Finish)
		{
			//タイムアウトなどで回線が死んでいる場合
			if (netManager.Result == WWWDef.Result.Timeout)
			{
				// Timeout and server error both close the popup and report Cancel.
				OnWWWRespondedError();
			}
			//サーバ内部のエラー 実行している処理に起因するとは限らないが、操作不能になるのでエラーにしておく
			if (netManager.Result == WWWDef.Result.SurverError)
			{
				OnWWWRespondedError();
			}
			//成功時専用の戻り値
			if (netManager.Result == WWWDef.Result.Success)
			{
				OnWWWResponded();
			}
			return;
		}

		//通信中などで画面がロックされている間はボタンを受け付けない
		if (isLockScreen)
		{
			return;
		}

		ListenOKButton();
		ListenCancelButton();
	}

	/// <summary>
	/// 強化ボタンが押されたかをチェック
	/// </summary>
	private void ListenOKButton()
	{
		// Once an enabled OK reports a click-up, the cancel button is locked so only one choice
		// can go ahead. The action itself runs when ClickAction reports the click.
		if (btnOk.IsEnable && btnOk.ActionClickUp())
		{
			LockButtonsWithout(btnOk);
		}

		if (btnOk.ClickAction())
		{
			//すべてのボタンを触れないようにする
			isLockScreen = true;
			// Set before the request so that, on success, the close animation reports Ok to the
			// parent.
			popAction = PopupAction.Ok;
			WWWRequestLvup();//スキル強化リクエストを生成

        }
	}

	/// <summary>
	/// 戻るボタンが押されたかをチェック
	/// </summary>
	private void ListenCancelButton()
	{
		if (btnCancel.IsEnable && btnCancel.ActionClickUp())
		{
			LockButtonsWithout(btnCancel);
		}

		if (btnCancel.ClickAction())
		{
			//すべてのボタンを触れないようにする
			isLockScreen = true;
			popAction = PopupAction.Cancel;
			// Closing goes through the animation; the parent is told only when its end event calls
			// BattalionDissolveAnimationEnd.
			this.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
			return;
		}
	}
	private void LockButtonsWithout(UGUIMenuButton focusButton)
	{
		if (focusButton != btnOk)
		{
			this.btnOk.SetLock(true);
		}

		if (focusButton != btnCancel)
		{
			this.btnCancel.SetLock(true);
		}
	}
	private void UnlockAnyButtons()
	{
		this.btnOk.SetLock(false);
		this.btnCancel.SetLock(false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(int ownPoint, PlayerAbilityPopup.AbilityInfo skillData_)
	{
        GetComponentInsts();
        if (skillData_ == null)
		{
			txtSkillName.text      = "NULL";
			txtSkillLv.text        = "NULL";
			txtSkillPrevPoint.text = "NULL";
			txtSkillNextPoint.text = "NULL";
			txtSkillInfo.text      = "NULL";
            return;
		}

		skillData              = skillData_;

		txtSkillName.text      = skillData_.name;
		// Shows the level after this step, e.g. lv 2 shows 3. For lv 0 this is replaced just below
		// by a yellow NEW and the acquire label.
		txtSkillLv.text        = (skillData_.lv + 1).ToString();
		txtSkillInfo.text      = skillData_.info;

		//初取得時
		if (skillData_.lv == 0)
		{
			txtSkillLv.GetComponent<UnityEngine.UI.Text>().color = Color.yellow;
			txtSkillLv.text = "NEW";
			btnOk.Label.text = "習得する";
		}
		else
		{
			btnOk.Label.text = "強化する";
        }
		txtSkillInfo.text      = skillData_.next_info;
		txtSkillPrevPoint.text = ownPoint.ToString();
		// Points left after paying: with ownPoint 10 and next_point 4 the texts read 10 and 6. A
		// cost above ownPoint shows a negative number.
		txtSkillNextPoint.text = (ownPoint - skillData_.next_point).ToString();

		SetSkillIcon(skillData_);

		//スキルポイントが足りない場合、確定ボタンを無効にする
		if (skillData_.can_lv_up <= 0)
		{
			// A can_lv_up of zero or below leaves OK disabled, so the request can't be sent from
			// this popup.
			btnOk.IsEnable = false;
		}

		//すでに最大レベルの場合、説明項目を表示しない
		if (skillData_.lv == skillData_.max_lv)
		{
			// At max level the caption and the next-level description are hidden.
			txtSkillInfoCaption.gameObject.SetActive(false);
			txtSkillInfo.gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// スキルアイコン表示
	/// </summary>
	private void SetSkillIcon(PlayerAbilityPopup.AbilityInfo data)
	{
		if (data == null || this.imgSkillIcon == null)
		{
            DebugEx.Log("FAILED TO SET SKILLICON");
			return;
		}
		
		// The icon is chosen by the ability's kind and target, cast to the CombatSkillDef enums.
		imgSkillIcon.sprite = CombatSkillDef.GetSkillListIcon((CombatSkillDef.Kind)data.kind, (CombatSkillDef.Target)data.target);
	}


    /// <summary>
    /// サーバに確認を送信
    /// </summary>
    private void WWWRequestLvup()
    {
        RequestLvUpSkillParam param = new RequestLvUpSkillParam();
        // Requires Init to have been called with non-null data, since skillData is dereferenced
        // here.
        param.abid = skillData.next_id;

        netManager.PostRequest<RequestLvUpSkillParam>(WWWDef.APIType.AbilityAcquireDo, param);

        // This local APIType records which handler to run when the response arrives, separate from
        // the WWWDef API id posted above.
        apiType = APIType.LvUpSkill;

        loadPanel.ShowUp();
    }

    /// <summary>
    /// WoWが終わるのを待ち、結果によって対応する処理へ進める
    /// </summary>
    private void OnWWWResponded()
    {
        switch (apiType)
        {
            case APIType.LvUpSkill:
                {
                    if (netManager.WWWState == WWWDef.WWWState.Finish)
                        OnWWWRespondedLvUpSkill();
                break;
                }
        }
    }

    private void OnWWWRespondedError()
    {
        loadPanel.Hide();

        isFinished = true;
        // Forced to Cancel even though OK was pressed, so the parent receives Cancel for a failed
        // request.
        this.popAction = PopupAction.Cancel;
        this.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    }

    /// <summary>
    /// スキルアップレスポンス
    /// </summary>
    private void OnWWWRespondedLvUpSkill()
    {
        loadPanel.Hide();

        string responceJson = netManager.GetReponsJSON();
        JsonResponseGetSkill responce = JsonUtil.Deserialize<JsonResponseGetSkill>(responceJson);

        // The player's whole ability list is replaced by the one the server returned, and the main
        // screen is then asked to refresh it.
        appData.playerPersonalData.abl = responce.abl;

        //パーソナルデータをメインに渡す
        mainFunction.UpdatePlayerAbl();

        apiType = APIType.None;
        this.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    }

    /// <summary>
    /// 拡大消去アニメーションが終了したタイミングで実行
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        // Called by the close animation's end event. popAction stays Cancel unless OK was pressed
        // and the request did not fail.
        ParentPopup.NotifyLvUpConfirmPopupClose(popAction);
    }

    /// <summary>
    /// 回線のAPIのため、リクエスト用クラスを用意しておく
    /// </summary>
    private class RequestLvUpSkillParam
    {
        public int abid { get; set; }
    }

    /// <summary>
    /// 回線のAPIから返ってくるJson
    /// </summary>
    public class JsonResponseGetSkill
    {
        public List<PlayerAbility> abl { get; set; }
    }

	private enum APIType
	{
		None,
		LvUpSkill,
	}
}
