/*
 * Plays a scripted, visual-novel style event on the home screen. It loads a scenario text from an
 * asset bundle and parses it into two parallel lists: the message strings and one command per
 * line. It then loads the background and character sprites that the script names, and steps
 * through the lines as the player clicks. Update drives loading as a small state machine
 * (LoadScenario, then LoadResources, then Wait), with loadState switching between Ready and
 * Loading inside each stage. FinishShowAnimation shows the first line, and DecodeAction turns each
 * line's command into actor calls that toggle visibility, swap sprites, grey out characters
 * without focus and play named Animator states. ClickAction holds back advancing while an
 * interrupting animation plays, and FinishHideAnimation hands control back to HomeView and
 * destroys the object; Init must run first because it supplies the scenario name and the bundle
 * manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
using UnityEngine.UI;

/// <summary>
/// Expects an Animator on the same GameObject and child objects named MessageBox, imgOperator,
/// imgOperatorOp, imgBg, imgBgFade, imgBgFadeOut and imgOperatorOther1 to imgOperatorOther3, all
/// looked up by name through transform.Find.
/// </summary>
public class EventBase : MonoBehaviour
{
	/// <summary>
	/// ボイスパス
	/// </summary>
	private const string MgGuardsVoice = "Sounds/Voice/mg_guards/mg_50022_event_call";

	/// <summary>
	/// リソース（背景）
	/// </summary>
	private const int RESOURCE_BG     = 1;

	/// <summary>
	/// リソース（主人公側）
	/// </summary>
	private const int RESOURCE_CHARA_A   = 2;

	/// <summary>
	/// リソース（相手側）
	/// </summary>
	private const int RESOURCE_CHARA_B   = 3;

	/// <summary>
	/// ホームビューのインスタンス
	/// </summary>
	private HomeView homeView;
	public HomeView HomeView
	{
		get
		{
			// Caches the HomeView component found through the GameObject name "HomeView" on first
			// use. GameObject.Find searches only active objects, so if no active object has that
			// name, GetComponent is called on null and throws a NullReferenceException.
			return homeView = homeView == null ?
				GameObject.Find ("HomeView").GetComponent<HomeView> () :
					homeView;
		}
	}
	/// <summary>
	/// プラットフォーム別サフィックス
	/// </summary>
	private static readonly string[] PFSuffix = { 
		string.Empty         
		, "_rktn"      
		, "_ym"        
		, "_ios"       
		, "_njym"      
		, "_mixi"    
		, "_gstn"        
		, "_gc"        
		, "_hang"        
        , "_qap"
	};

    /// <summary>
    /// プラットフォーム別ファイル名修正取得
    /// </summary>
    /// <param name="type">マーケットタイプ</param>
    private static string GetPFSuffix(Quarotor.Common.Network.WWWDef.MarketType type)
    {
        // Returns the table's last entry, "_qap", which StartPreload appends to the background
        // bundle path.
        return PFSuffix[9];
    }

	/// <summary>行アクション</summary>
	public enum Action
	{
		/// <summary>プッシュ・バナー</summary>
		PushBannerEvent = 0,
		/// <summary>ホーム画面・イベント再生</summary>
		HomePlayEvent = 1,
	}

	/// <summary>キャラクター立ち位置</summary>
	public enum CharaPos
	{
		/// <summary>
		/// Each position maps to one Image: Left to imgOperator (1P), Right to imgOperatorOp (2P),
		/// and Other1 to Other3 to imgOther1 to imgOther3. None and WithoutA have no image of their
		/// own, and the actor methods ignore them except where a case names them.
		/// </summary>
		None   = -1, 
		Left   =  0, 
		Right  =  1,
		Other1 =  2,
		Other2 =  3,
		Other3 =  4,
		/// <summary>1P以外</summary>
		WithoutA = 10,
	}

	/// <summary>コマンド</summary>
	public enum Command
	{
		/// <summary>
		/// ReadStrings stores None for plain "Text" lines, so DecodeAction changes nothing on
		/// screen for them.
		/// </summary>
		None       = 0,
		/// <summary>1P表示</summary>
		ShowA      = 1, 
		/// <summary>2P表示</summary>
		ShowB      = 2, 
		/// <summary>3P表示</summary>
		ShowC      = 3,
		/// <summary>4P表示</summary>
		ShowD      = 4,
		/// <summary>5P表示</summary>
		ShowE      = 5, 
		/// <summary>1P非表示</summary>
		HideA      = 6, 
		/// <summary>2P非表示</summary>
		HideB      = 7,
		/// <summary>3P非表示</summary>
		HideC      = 8,
		/// <summary>4P非表示</summary>
		HideD      = 9,
		/// <summary>全キャラ非表示</summary>
		HideAll    = 10,
		/// <summary>1P以外非表示</summary>
		HideWithoutA = 11,
		/// <summary>1P非表示表示</summary>
		HideShowA  = 12,
		/// <summary>2P非表示表示</summary>
		HideShowB  = 13,
		/// <summary> 1P切り替え</summary>
		SwitchA    = 14,
		/// <summary>2P切り替え</summary>
		SwitchB    = 15,
		/// <summary>1P切り替え表示</summary>
		SwitchShowA  = 16, 
		/// <summary>2P切り替え表示</summary>
		SwitchShowB  = 17, 
		/// <summary>指定キャラ切り替え</summary>
		SetFace    = 18, 
		/// <summary>跳ねる</summary>
		Bounce = 19,
		/// <summary>1P跳ねる</summary>
		BounceA = 20,
		/// <summary>2P跳ねる</summary>
		BounceB = 21,
		/// <summary>3P跳ねる</summary>
		BounceC = 22,
		/// <summary>4P跳ねる</summary>
		BounceD = 23,
		/// <summary>5P跳ねる</summary>
		BounceE = 24,
		/// <summary>1Pフォーカス</summary>
		FocusA   = 25, 
		/// <summary>2Pフォーカス</summary>
		FocusB   = 26, 
		/// <summary>3Pフォーカス</summary>
		FocusC   = 27,
		/// <summary>4Pフォーカス</summary>
		FocusD   = 28,
		/// <summary>1P反転</summary>
		ReverseA = 29,
		/// <summary>2P反転</summary>
		ReverseB = 30, 
		/// <summary>1P表示</summary>
		ActiveA  = 31, 
		/// <summary>2P表示</summary>
		ActiveB  = 32,
		/// <summary>1P,2P以外表示</summary>
		ActiveOthers = 33,
		/// <summary>1P非表示</summary>
		DeActiveA  = 34, 
		/// <summary>2P非表示</summary>
		DeActiveB  = 35,
		/// <summary>特定のキャラ以外非表示</summary>
		DeActiveSp = 36,
		/// <summary>全員非表示</summary>
		DeActiveAll = 37, 
		/// <summary>1P音声</summary>
		VoiceA  = 38, 
		/// <summary>2P音声</summary>
		VoiceB  = 39,
		/// <summary>1P横移動</summary>
		AcrossA = 40,
		/// <summary>2P横移動</summary>
		AcrossB = 41,
		/// <summary>3P横移動</summary>
		AcrossC = 42,
		/// <summary>4P横移動</summary>
		AcrossD = 43,
		/// <summary>1Pジャンプ</summary>
		JumpInA = 44,
		/// <summary>2Pジャンプ</summary>
		JumpInB = 45,
		/// <summary>3Pジャンプ</summary>
		JumpInC = 46,
		/// <summary>4Pジャンプ</summary>
		JumpInD = 47,
		/// <summary>背景フェードイン</summary>
		FadeIn  = 48,
		/// <summary>背景フェードアウト</summary>
		FadeOut = 49,
		/// <summary>背景フェード白</summary>
        FadeWhite = 50,
		/// <summary> 背景切り替え</summary>
        ChangeBg = 51,
        /// <summary>BGM切り替え</summary>
        ChangeBGM = 52,
        /// <summary>アニメーション呼出</summary>
        Transaction = 53,
        /// <summary>画像演出</summary>
        Effect = 54,
	}

	/// <summary>リソース</summary>
	public enum ResIndex
	{
		/// <summary>背景</summary>
		Bg = 0,
		/// <summary>立絵1P</summary>
		CharaA = 1,
		/// <summary>立絵2P</summary>
		CharaB = 2,
		/// <summary>立絵3P</summary>
		CharaC = 3,
		/// <summary>立絵4P</summary>
		CharaD = 4,
		/// <summary>立絵5P</summary>
		CharaE = 5,
		/// <summary>汎用画像1</summary>
        GeneralResource1 = 6,
		/// <summary>汎用画像2</summary>
        GeneralResource2 = 7,
		/// <summary>汎用画像3</summary>
        GeneralResource3 = 8,
        /// <summary>汎用画像4</summary>
        GeneralResource4 = 9,
        /// <summary>汎用画像5</summary>
        GeneralResource5 = 10,
        /// <summary>汎用画像6</summary>
        GeneralResource6 = 11,
        /// <summary>汎用画像7</summary>
        GeneralResource7 = 12,
        /// <summary>汎用画像8</summary>
        GeneralResource8 = 13,
        /// <summary>汎用画像9</summary>
        GeneralResource9 = 14,
        /// <summary>リソース数</summary>
		Count = 15,
	}

	/// <summary>読み込み状況</summary>
	public enum ResLoadState
	{
		/// <summary>読み込み開始前</summary>
		Ready   = 0,
		/// <summary>読み込み開始</summary>
		Start   = 1,
		/// <summary>読み込み中</summary>
		Loading = 2,
	}

	/// <summary>ADV表示ステップ</summary>
	public enum ShowStep
	{
		/// <summary>動作待機</summary>
		Wait = 0,
		/// <summary>リソース読み込み</summary>
		LoadScenario = 1,
        /// <summary>リソース読み込み(顔、背景等)</summary>
        LoadResources = 2,
		/// <summary>表示パネル表示待ち</summary>
		PanelShowWait = 3,
		/// <summary>文章表示中</summary>
		TextMessage = 4,
		/// <summary>読み終了</summary>
		EndLine = 5,
	}
        
    /// <summary>カスタムコマンド</summary>
    public struct CommandEx
    {
        /// <summary>種類</summary>
        public Command type;
        /// <summary>引数</summary>
        public string[] arg;
    }

    /// <summary>フェード制御</summary>
    private enum FadeControl
    {
        /// <summary>常態</summary>
        None,
        /// <summary>フェードイン</summary>
        FadeIn,
        /// <summary>フェードアウト中</summary>
        FadeOut
    }

	/// <summary> 言語 </summary>
	public enum Lang
	{
		/// <summary>
		/// JP and EN choose the "_jp" or "_en" bundle suffix in the two-argument
		/// StartPreloadScenario.
		/// </summary>
		JP = 0,
		EN
	}

	#region Show

	/// <summary>
	/// オブジェクト表示
	/// </summary>
	/// <param name="charaID">キャラID</param>
	private void ShowActor( CharaPos charaID )
	{
		// Setting isAnimInterrupted makes ClickAction refuse to advance until the Animator's
		// current layer-0 state has played through.
		isAnimInterrupted = true;

		switch( charaID )
		{
		case CharaPos.Left:
			// Both the Image component and its GameObject are switched on, because Hide commands,
			// HideAll and DeActive may have turned off either one.
			imgOperator.enabled = true;
			imgOperator.gameObject.SetActive( true );
			SetFocus( CharaPos.Left );

			// Focus is set before the state starts, so the shown character is already white and
			// drawn in front when its show animation begins.
			Anim.Play( "EventAdvShowA" );

			break;

			case CharaPos.Right:
			imgOperatorOp.enabled = true;
			imgOperatorOp.gameObject.SetActive( true );
			SetFocus( CharaPos.Right );
                
			Anim.Play( "EventAdvShowB" );
			break;

		case CharaPos.Other1:
			imgOther1.enabled = true;
			imgOther1.gameObject.SetActive( true );
			SetFocus( CharaPos.Other1 );

			Anim.Play( "EventAdvShowC" );
			break;
		case CharaPos.Other2:
			imgOther2.enabled = true;
			imgOther2.gameObject.SetActive( true );
			SetFocus( CharaPos.Other2 );

			Anim.Play( "EventAdvShowD" );
			break;
		case CharaPos.Other3:
			imgOther3.enabled = true;
			imgOther3.gameObject.SetActive( true );
			SetFocus( CharaPos.Other3 );

			Anim.Play( "EventAdvShowE" );
			break;
		}
	}

    /// <summary>
    /// オブジェクト非表示
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void HideActor( CharaPos charaID )
    {
        isAnimInterrupted = true;
        // In scenarios whose name contains "muramasa", every character is lit white instead of
        // focusing only the one being hidden. A null or empty name takes the normal focus path.
        if (!string.IsNullOrEmpty(scenarioName) && scenarioName.Contains("muramasa")) {
            SetFocusAll();
        } else {
            SetFocus(charaID);
        }

        switch (charaID)
        {
            case CharaPos.Left:
                // The object is activated rather than deactivated so the hide animation can play
                // on it. The Image itself is turned off later, in ClickAction, when the player
                // advances past this HideA to HideD line. Other3 has no case here, so hiding it
                // only changes focus.
                imgOperator.gameObject.SetActive(true);
                
                Anim.Play("EventAdvHideA");
                break;

            case CharaPos.Right:
                imgOperatorOp.gameObject.SetActive(true);
                
                Anim.Play("EventAdvHideB");
                break;

            case CharaPos.Other1:
                imgOther1.gameObject.SetActive(true);

                Anim.Play("EventAdvHideC");
                break;

            case CharaPos.Other2:
                imgOther2.gameObject.SetActive(true);

                Anim.Play("EventAdvHideD");
                break;
        }
    }

    /// <summary>
    /// 1P以外非表示
    /// </summary>
    private void HideWithout(CharaPos charaID)
    {
        isAnimInterrupted = true;
        SetFocus(charaID);

        // Only Left has an animation; any other position only changes focus. For HideWithoutA,
        // ClickAction later disables the 2P and Other images.
        switch (charaID)
        {
            case CharaPos.Left:
                Anim.Play("EventAdvHideWithoutA");
                break;
        }
    }

    /// <summary>
    /// 全オブジェクト非表示
    /// </summary>
    private void HideAll()
    {
        // Turns off both the GameObjects and the Image components of all five slots at once, with
        // no animation and without setting isAnimInterrupted. 1P and 2P go through the lazy
        // properties, and the Other slots go through the fields filled in Awake.
        this.ImageOperator.gameObject.SetActive(false);
        this.ImageOperatorOp.gameObject.SetActive(false);
        this.imgOther1.gameObject.SetActive(false);
        this.imgOther2.gameObject.SetActive(false);
        this.imgOther3.gameObject.SetActive(false);

        ImageOperator.enabled = false;
        ImageOperatorOp.enabled = false;
        imgOther1.enabled = false;
        imgOther2.enabled = false;
        imgOther3.enabled = false;
    }

	/// <summary>
	/// オブジェクト非表示
	/// </summary>
	/// <param name="charaID">キャラID</param>
	public void HideActorEvent( CharaPos charaID )
	{
		// Disables only Image components and leaves the GameObjects active. WithoutA turns off
		// every slot except 1P.
		switch( charaID )
		{
		case CharaPos.Left:
			imgOperator.enabled = false;
			break;

		case CharaPos.Right:
			imgOperatorOp.enabled = false;
			break;

		case CharaPos.Other1:
			imgOther1.enabled = false;
			break;

		case CharaPos.Other2:
			imgOther2.enabled = false;
			break;

		case CharaPos.WithoutA:
			imgOperatorOp.enabled = false;
			imgOther1.enabled = false;
			imgOther2.enabled = false;
			imgOther3.enabled = false;
			break;
		}
	}

	/// <summary>
	/// キャラ画像変更
	/// </summary>
	/// <param name="charaID">キャラID</param>
	/// <param name="sprite">画像</param>
	private void SetFace( CharaPos charaID, Sprite sprite )
	{
		// Positions without a case, Other3 among them, leave every sprite unchanged, so a SetFace
		// command aimed at "E" only moves the focus.
		switch( charaID )
		{
		case CharaPos.Left:
			imgOperator.sprite = sprite;
			break;

		case CharaPos.Right:
			imgOperatorOp.sprite = sprite;
			break;

		case CharaPos.Other1:
			imgOther1.sprite = sprite;
			break;

		case CharaPos.Other2:
			imgOther2.sprite = sprite;
			break;
		}
	}

	/// <summary>
	/// 切り替え及びキャラクター立絵を表示
	/// </summary>
	/// <param name="charaID">キャラ名</param>
	private void SwitchAndShowActor( CharaPos charaID, Sprite sprite )
	{
		isAnimInterrupted = true;
		// ShowActor runs first so the focus and show animation start, and the sprite is swapped in
		// the same call.
		ShowActor( charaID );

		switch( charaID )
		{
		case CharaPos.Left:
			imgOperator.sprite = sprite;
			break;

		case CharaPos.Right:
			imgOperatorOp.sprite = sprite;
			break;

		case CharaPos.Other1:
			imgOther1.sprite = sprite;
			break;

		case CharaPos.Other2:
			imgOther2.sprite = sprite;
			break;
		}
	}

    /// <summary>
    /// 1P画像差し替え(イベント途中で行う場合に使用)
    /// </summary>
    /// <param name="poolIdx">画像プール番号</param>
    public void SwitchActorLeftImage(int poolIdx)
    {
        // poolIdx is a zero-based index into spritePoolList, which holds the GeneralResource
        // sprites. An index outside the list makes the List indexer throw
        // ArgumentOutOfRangeException.
        var sprite = spritePoolList[poolIdx];
        imgOperator.sprite = sprite;
    }

    /// <summary>
    /// 2P画像差し替え(イベント途中で行う場合に使用)
    /// </summary>
    /// <param name="poolIdx">画像プール番号</param>
    public void SwitchActorRightImage(int poolIdx)
    {
        // Uses the same zero-based pool indexing as SwitchActorLeftImage, applied to the 2P image.
        var sprite = spritePoolList[poolIdx];
        imgOperatorOp.sprite = sprite;
    }

    /// <summary>
    /// 非表示して表示
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void HideShowActor(CharaPos charaID)
    {
        isAnimInterrupted = true;

        // Only plays the state for the given slot. For Other3 and any value without a case, the
        // only effect is setting the interrupt flag.
        switch (charaID)
        {
            case CharaPos.Left:
                Anim.Play("EventAdvHideShowA");
                break;

            case CharaPos.Right:
                Anim.Play("EventAdvHideShowB");
                break;

            case CharaPos.Other1:
                Anim.Play("EventAdvHideShowC");
                break;

            case CharaPos.Other2:
                Anim.Play("EventAdvHideShowD");
                break;
        }
    }

	/// <summary>
	/// 跳ねる
	/// </summary>
	/// <param name="charaID">キャラID</param>
	private void Bounce( CharaPos charaID )
	{
		// Active switches the slot back on and moves it in front first, so a character hidden
		// earlier can bounce without a separate show command.
		Active( charaID );
		SetFocus( charaID );
             
		switch( charaID )
		{
		case CharaPos.Left:
			// isSpAction selects the SP animation set here and in ShowAnim; only the 1P bounce has
			// an SP variant.
			if( isSpAction )
			{
				Anim.Play( "SPEventAdvBounceA" );
			}
			else
			{
				Anim.Play( "EventAdvBounceA" );
			}
			break;

		case CharaPos.Right:
			Anim.Play( "EventAdvBounceB" );
			break;
			
		case CharaPos.Other1:
			Anim.Play( "EventAdvBounceC" );
			break;

		case CharaPos.Other2:
			Anim.Play( "EventAdvBounceD" );
			break;

		case CharaPos.Other3:
			Anim.Play( "EventAdvBounceE" );
			break;
		}
	}

	/// <summary>
	/// キャラ反転
	/// </summary>
	/// <param name="charaID">キャラ名</param>
	private void Reverse( CharaPos charaID )
	{
		switch( charaID )
		{
		case CharaPos.Left:
			// Left is reset to normal scale (1,1,1), while each other slot is mirrored
			// horizontally with an x scale of -1.
			ImageOperator.rectTransform.localScale = new Vector3(1,1,1);
			break;
                    
		case CharaPos.Right:
			ImageOperatorOp.rectTransform.localScale = new Vector3(-1,1,1);
			break;

		case CharaPos.Other1:
			imgOther1.rectTransform.localScale = new Vector3(-1,1,1);
			break;
                    
		case CharaPos.Other2:
			imgOther2.rectTransform.localScale = new Vector3(-1,1,1);
			break;
		}

		// Whichever slot was reversed, the colours afterwards light 1P and grey 2P, Other1 and
		// Other2. The Unity bool checks skip an Other image that is missing or destroyed, and
		// imgOther3 keeps its colour.
		ImageOperator.color = Color.white;

		ImageOperatorOp.color = Color.gray;

		if( imgOther1 )
		{
			imgOther1.color = Color.gray;
		}

		if( imgOther2 )
		{
			imgOther2.color = Color.gray;
		}
	}

	/// <summary>
	/// 主人公達表示
	/// </summary>
	/// <param name="charaID">キャラID</param>
	private void Active( CharaPos charaID )
	{
		switch( charaID )
		{
		case CharaPos.Left:
			imgOperator.enabled = true;
			imgOperator.gameObject.SetActive( true );
			// Sibling index 6 moves the image later among its parent's children, and later UI
			// siblings are drawn on top, so this slot appears in front.
			imgOperator.transform.SetSiblingIndex( 6 );
			break;

		case CharaPos.Right:
			imgOperatorOp.enabled = true;
			imgOperatorOp.gameObject.SetActive( true );
			imgOperatorOp.transform.SetSiblingIndex( 6 );
			break;

		case CharaPos.Other1:
			imgOther1.enabled = true;
			imgOther1.gameObject.SetActive( true );
			imgOther1.transform.SetSiblingIndex( 6 );
			break;
            
		case CharaPos.Other2:
			imgOther2.enabled = true;
			imgOther2.gameObject.SetActive( true );
			imgOther2.transform.SetSiblingIndex( 6 );
			break;
		}
	}

    /// <summary>
    /// 主人公達非表示
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void DeActive(CharaPos charaID)
    {
        switch (charaID)
        {
            // Only Left keeps its Image enabled. Every other value, including Other1 to Other3,
            // goes to the default branch and hides the 2P slot.
            case CharaPos.Left:
                imgOperator.gameObject.SetActive(false);
                break;

            default:
                imgOperatorOp.gameObject.SetActive(false);
                imgOperatorOp.enabled = false;
                break;
        }
    }

    /// <summary>
    /// 主人公・一部非表示
    /// </summary>
    private void DeActiveSp()
    {
        // Turns off the GameObjects of 1P and Other1 only, leaving their Image components and
        // colours as they were.
        imgOperator.gameObject.SetActive(false);
        imgOther1.gameObject.SetActive(false);
    }

    /// <summary>
    /// 主人公達非表示
    /// </summary>
    private void DeActiveAll()
    {
        // Gives the same result as HideAll. DecodeAction reaches this method through DeActiveAll
        // and reaches HideAll through the HideAll command.
        this.ImageOperator.gameObject.SetActive(false);
        this.ImageOperatorOp.gameObject.SetActive(false);
        this.imgOther1.gameObject.SetActive(false);
        this.imgOther2.gameObject.SetActive(false);
        this.imgOther3.gameObject.SetActive(false);
        ImageOperator.enabled = false;
        ImageOperatorOp.enabled = false;
        imgOther1.enabled = false;
        imgOther2.enabled = false;
        imgOther3.enabled = false;
    }

    /// <summary>
    /// 1P,2P以外表示
    /// </summary>
    private void ActiveOthers()
    {
        // Lights Other1 and Other2 and greys 1P and 2P, but only activates GameObjects, so an
        // Image component disabled earlier stays disabled.
        imgOther1.color = Color.white;
        imgOther2.color = Color.white;

        imgOperator.color = Color.gray;
        imgOperatorOp.color = Color.gray;

        imgOther1.gameObject.SetActive( true );
        imgOther2.gameObject.SetActive( true );
    }

    /// <summary>
    /// BGM開始
    /// </summary>
    private void PlayBGM()
    {
        // isReadBGM and readBgmPath come from a "BGM" line in the script. Resources.Load returns
        // null when nothing exists at the path, and that case falls back to HomeView.PlayAdvBgm
        // keyed by the scenario name, just like a script with no BGM line.
        if (isReadBGM)
        {
            var resourceBGM = Resources.Load<AudioClip>(readBgmPath);
            if (resourceBGM != null) {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(resourceBGM);
            } else {
                this.HomeView.PlayAdvBgm(scenarioName);
            }
        }
        else
        {
            this.HomeView.PlayAdvBgm(scenarioName);
        }
    }

    /// <summary>
    /// ボイス再生
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void Voice(CharaPos charaID)
    {
        // Focuses and activates the speaking side and plays its plain bounce state. Unlike the
        // other animated actions, this does not set isAnimInterrupted, so a click can advance
        // while the bounce still plays.
        SetFocus(charaID);
                
        switch (charaID)
        {
            case CharaPos.Left:
                imgOperator.gameObject.SetActive(true);
                Anim.Play("EventAdvBounceA");
                break;

            case CharaPos.Right:
                imgOperatorOp.gameObject.SetActive(true);
                Anim.Play("EventAdvBounceB");
                break;
        }

        // The same guard voice clip plays for either side and is loaded from Resources on every
        // call. The StopVoice call at the start of DecodeAction cuts it off when the next line's
        // command runs.
        soundManager.PlayVoice(Resources.Load<AudioClip>(MgGuardsVoice));
    }

    /// <summary>
    /// ジャンプ
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void JumpIn(CharaPos charaID)
    {
        // Jump-in blocks clicks until its animation ends. The Right case plays its state without
        // activating the 2P object first.
        isAnimInterrupted = true;

        switch (charaID)
        {
            case CharaPos.Left:
                imgOperator.gameObject.SetActive(true);
                Anim.Play("EventAdvJumpInA");
                break;

            case CharaPos.Right:
                Anim.Play("EventAdvJumpInB");
                break;

            case CharaPos.Other1:
                imgOther1.gameObject.SetActive(true);
                Anim.Play("EventAdvJumpInC");
                break;

            case CharaPos.Other2:
                imgOther2.gameObject.SetActive(true);
                Anim.Play("EventAdvJumpInD");
                break;
        }
        SetFocus(charaID);
    }

    /// <summary>
    /// 横移動
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void Across( CharaPos charaID )
    {
        // Across follows the same pattern as JumpIn: activate the slot, play its state, then focus
        // it, with clicks blocked until the state has played through.
        isAnimInterrupted = true;

        switch( charaID )
        {
        case CharaPos.Left:
            imgOperator.gameObject.SetActive( true );
            Anim.Play( "EventAdvAcrossA" );
            break;

        case CharaPos.Right:
            imgOperatorOp.gameObject.SetActive( true );
            Anim.Play( "EventAdvAcrossB" );
            break;

        case CharaPos.Other1:
            imgOther1.gameObject.SetActive( true );
            Anim.Play( "EventAdvAcrossC" );
            break;

        case CharaPos.Other2:
            imgOther2.gameObject.SetActive( true );
            Anim.Play( "EventAdvAcrossD" );
            break;
        }
        SetFocus( charaID );
    }

	/// <summary>
	/// オブジェクト非表示
	/// </summary>
	/// <param name="charaID">キャラID</param>
	public void DisappearActor( CharaPos charaID )
	{
		// Deactivates only the GameObject and leaves Image.enabled untouched, so Active or
		// ShowActor can bring the slot back.
		switch( charaID )
		{
		case CharaPos.Left:
			imgOperator.gameObject.SetActive( false );
			break;

		case CharaPos.Right:
			imgOperatorOp.gameObject.SetActive( false );
			break;

		case CharaPos.Other1:
			imgOther1.gameObject.SetActive( false );
			break;

		case CharaPos.Other2:
			imgOther2.gameObject.SetActive( false );
			break;
		}
	}

    /// <summary>
    /// フェードイン処理
    /// </summary>
    private void FadeIn()
    {
        // Only the scenario named "4shidan_op" fades through the Animator and records the FadeIn
        // state. All other scenarios tint the background in a one-second coroutine, which neither
        // blocks clicks nor changes fadeControl.
        if (scenarioName == "4shidan_op") {
            isAnimInterrupted = true;
            fadeControl = FadeControl.FadeIn;

            Anim.Play("EventAdvFadeIn");
        } else {
            StartCoroutine(WaitForFadeIn(1.0f));
        }
    }

    private IEnumerator WaitForFadeIn(float seconds)
    {
        // Image.color tints the sprite, so going from black to white brings the background up from
        // dark to its own colours. With seconds = 1 the loop ends once timer reaches 1, and at
        // timer 0.5 the tint is (0.5, 0.5, 0.5); Color.Lerp clamps t to 0..1, so the last frame
        // lands on plain white.
        float timer = 0;
        float normalizedTime = timer / seconds;

        while (normalizedTime < (seconds))
        {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;

            ImageBg.color = Color.Lerp(Color.black, Color.white, normalizedTime);

            yield return null;
        }
    }

    /// <summary> 白へフェード </summary> 
    private IEnumerator WaitForFadeWhite(float seconds)
    {
        float timer = 0;
        float normalizedTime = timer / seconds;

        while (normalizedTime < (seconds))
        {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;
            ImageBg.color = Color.Lerp(Color.white, Color.white, normalizedTime);
            yield return null;
        }
    }

    /// <summary>
    /// フェードアウト処理
    /// </summary>
    private void FadeOut()
    {
        isAnimInterrupted = true;
        // The FadeOut state is what HideAnim checks to choose "EventAdvFadeHide" over
        // "EventAdvHide" when the event closes.
        fadeControl = FadeControl.FadeOut;

        Anim.Play("EventAdvFadeOut");
    }

    /// <summary>
    /// フェード白処理
    /// </summary>
    private void FadeWhite()
    {
        isAnimInterrupted = true;
        // FadeWhite records the same FadeOut state, so HideAnim closes the event the same way as
        // after FadeOut.
        fadeControl = FadeControl.FadeOut;
        Anim.Play("EventAdvFadeWhite");
    }

    /// <summary> フェードアウト用背景の表示切替 </summary>
    public void SetFadeOutBg(int fadeFlag)
    {
        // Works on the field, so it acts only after imgBgFadeOut has been resolved through
        // ImageBgFadeOut. If the field is unset or destroyed, the Unity bool check skips the work.
        // Any fadeFlag above zero shows the image; zero or a negative value hides it.
        if(imgBgFadeOut)
        {
            imgBgFadeOut.enabled = fadeFlag > 0 ? true : false;
            imgBgFadeOut.gameObject.SetActive( fadeFlag > 0 ? true : false );
        }
    }

    /// <summary>
    /// フェードアウト待ち
    /// </summary>
    /// <param name="seconds">秒</param>
    private IEnumerator WaitForFadeOut(float seconds)
    {
        // The reverse of WaitForFadeIn: the tint goes from white to black. With seconds = 1 it is
        // mid-grey at 0.5 s and clamps to black on the last frame.
        float timer = 0;
        float normalizedTime = timer / seconds;

        while (normalizedTime < (seconds))
        {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;
                        
            ImageBg.color = Color.Lerp(Color.white, Color.black, normalizedTime);

            yield return null;
        }
    }

    /// <summary>
    /// 背景切り替え
    /// </summary>
    /// <param name="assetPath">アセットパス</param>
    private void ChangeBg(string assetPath)
    {
        // Resources.Load returns null when no sprite exists at the path, and that null is assigned
        // as is, leaving the background without a sprite.
        imgBg.sprite = Resources.Load<Sprite>(assetPath);
    }

    /// <summary>
    /// BGM切り替え
    /// </summary>
    /// <param name="assetPath">アセットパス</param>
    private void ChangeBgm(string assetPath)
    {
        // Unlike the script's BGM line, which PlayBGM loads through Resources.Load, the ChangeBGM
        // argument is passed unchanged to HomeView.PlayAdvBgm.
        this.HomeView.PlayAdvBgm(assetPath);
    }
	#endregion //Show

    /// <summary>
    /// フォーカスのあるキャラ設定
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void SetFocus(CharaPos charaID)
    {
        // The focused slot is moved in front and tinted white, and every other slot is tinted
        // Color.gray, which darkens it by half. None and WithoutA match no case and change
        // nothing.
        switch (charaID)
        {
            case CharaPos.Left:
                imgOperator.transform.SetSiblingIndex(6);
                imgOperator.color = Color.white;
                imgOperatorOp.color = Color.gray;
                imgOther1.color = Color.gray;
                imgOther2.color = Color.gray;
                imgOther3.color = Color.gray;
                break;

            case CharaPos.Right:
                imgOperatorOp.transform.SetSiblingIndex(6);
                imgOperator.color = Color.gray;
                imgOperatorOp.color = Color.white;
                imgOther1.color = Color.gray;
                imgOther2.color = Color.gray;
                imgOther3.color = Color.gray;
                break;

            case CharaPos.Other1:
                imgOther1.transform.SetSiblingIndex(6);
                imgOperator.color = Color.gray;
                imgOperatorOp.color = Color.gray;
                imgOther1.color = Color.white;
                imgOther2.color = Color.gray;
                imgOther3.color = Color.gray;
                break;
                    
            case CharaPos.Other2:
                imgOther2.transform.SetSiblingIndex(6);
                imgOperator.color = Color.gray;
                imgOperatorOp.color = Color.gray;
                imgOther1.color = Color.gray;
                imgOther2.color = Color.white;
                imgOther3.color = Color.gray;
                break;

            case CharaPos.Other3:
                imgOther3.transform.SetSiblingIndex(6);
                imgOperator.color = Color.gray;
                imgOperatorOp.color = Color.gray;
                imgOther1.color = Color.gray;
                imgOther2.color = Color.gray;
                imgOther3.color = Color.white;
                break;
        }
    }

    /// <summary>
    /// Lights every slot white without changing draw order; HideActor uses it for "muramasa"
    /// scenarios.
    /// </summary>
    private void SetFocusAll()
    {
        imgOperator.color = Color.white;
        imgOperatorOp.color = Color.white;
        imgOther1.color = Color.white;
        imgOther2.color = Color.white;
        imgOther3.color = Color.white;
    }

    /// <summary>トランザクション動作</summary>
    private void Transaction(string argv)
    {
        // Each key runs a fixed sequence, and the pool indices here are zero-based, unlike the
        // one-based SetFace argument. S3_KIGAE reads spritePoolList[6], so it needs at least seven
        // GeneralResource sprites loaded. OP_FUURAN hides every slot and then Bounce brings back
        // only 2P. An unknown key does nothing.
        switch (argv)
        {
            case "OP_SEKKOU_1":
                ChangeBg("Images/HomeView/Event/bg_event6");
                SetFace(CharaPos.Left, spritePoolList[0]);
                FadeIn();
                break;
            case "OP_SEKKOU_2":
                SetFace(CharaPos.Other1, spritePoolList[1]);
                ChangeBg("Images/HomeView/Event/bg_event7");
                break;
            case "OP_FUURAN":
                SetFace(CharaPos.Right, spritePoolList[2]);
                HideAll();
                Bounce(CharaPos.Right);
                break;
            case "OP_HONTAI":
                ChangeBg("Images/InvestigationView/giken_bg");
                HideAll();
                SetFace(CharaPos.Left, spritePoolList[3]);
                SetFace(CharaPos.Right, spritePoolList[4]);
                FadeIn();
                break;
            case "S3_KIGAE":
                HideAll();
                SetFace(CharaPos.Other1, spritePoolList[4]);
                SetFace(CharaPos.Other2, spritePoolList[5]);
                SetFace(CharaPos.Right, spritePoolList[6]);
                break;
        }
    }

    /// <summary>会話文更新</summary>
    /// <returns></returns>
    public virtual bool UpdateMessage()
    {
        // Returns false during loading and the Wait step; in TextMessage and EndLine the message
        // box's own update decides the result.
        if (showStep == ShowStep.Wait || showStep == ShowStep.LoadResources || showStep == ShowStep.LoadScenario
            || showStep == ShowStep.PanelShowWait)
        {
            return false;
        }

        return Message.UpdateMessage();
    }

    /// <summary> アクション判定 false:テキスト送り </summary>
    public virtual bool ClickAction()
    {
        // A click is swallowed while an interrupting animation is still playing. Once that
        // animation has finished, the flag is cleared so later clicks go straight through.
        if( isAnimInterrupted )
        {
            if( IsPlayingAnim )
            {
                return false;
            }
            else
            {
                isAnimInterrupted = false;
            }
        }

        // For the current line's Hide commands, the Image is disabled now, after HideActor kept
        // the object active and played its animation.
        switch( commandList[textIndex].type )
        {
        case Command.HideA:
            imgOperator.enabled = false;
            break;

        case Command.HideB:
            imgOperatorOp.enabled = false;
            break;

        case Command.HideC:
            imgOther1.enabled = false;
            break;

        case Command.HideD:
            imgOther2.enabled = false;
            break;

        case Command.HideWithoutA:
            imgOperatorOp.enabled = false;
            imgOther1.enabled = false;
            imgOther2.enabled = false;
            imgOther3.enabled = false;
            break;
        }

        // The result of the message box's ActionNext is returned unchanged.
        return Message.ActionNext();
    }

    /// <summary> 次の会話文へ</summary>
    public virtual void ShowNext()
    {
        // The index advances before the bounds check, so past the last line textIndex equals
        // textList.Count and the step becomes EndLine. The new line's command is not run here;
        // DecodeAction is public for that.
        textIndex ++;
        if( textIndex < textList.Count )
        {
            Message.ShowMessage( textList[textIndex] );

            showStep = ShowStep.TextMessage;
        }
        else
        {
            showStep = ShowStep.EndLine;
        }
    }

    public virtual bool IsLastLine()
    {
        // True on the last line and beyond: with 5 lines it is true from index 4. With no lines,
        // Count - 1 is -1, so it is true at once.
        return textIndex >= textList.Count - 1;
    }

    /// <summary> 表示アニメーション </summary> 
    public virtual void ShowAnim()
    {
        DebugEx.Log( "表示アニメーション（表示初期化）" );

        // Both background layers are switched on, and a "BgColor" script line turns the base
        // background black before the show animation starts.
        ImageBg.gameObject.SetActive( true );
        ImageBgFade.gameObject.SetActive( true );

        if( isBgColorDarkest )
        {
            ImageBg.color = Color.black;
        }

        // Starting visibility follows the script's default lines. 1P is visible unless
        // SetNoDefaultA appears; 2P, 3P and 4P stay hidden unless SetDefaultB, SetDefaultC or
        // SetDefaultD appears. imgOther3 is not touched here.
        ImageOperator.gameObject.SetActive( is1pDefault );
        ImageOperatorOp.gameObject.SetActive( is2pDefault );
        imgOther1.gameObject.SetActive( is3pDefault );
        imgOther2.gameObject.SetActive( is4pDefault );

        if( isSpAction )
        {
            Anim.Play( "SPEventAdvShow" );
        }
        else
        {
            Anim.Play( "EventAdvShow" );
        }
    }

    /// <summary> 非表示アニメーション呼び出し </summary>
    public virtual void HideAnim()
    {
        DebugEx.Log("非表示アニメーション");

        // FadeOut and FadeWhite leave fadeControl at FadeOut and get the fade variant of the hide
        // state; FadeIn, None and any other value get the plain one.
        switch (fadeControl)
        {
            case FadeControl.FadeOut:
                Anim.Play("EventAdvFadeHide");
                break;

            case FadeControl.FadeIn:
            case FadeControl.None:
            default:
                Anim.Play("EventAdvHide");
                break;
        }
    }

    /// <summary> 非表示&表示アニメーション呼び出し </summary>
    public virtual void HideAndShow( CharaPos charaID )
    {
        isAnimInterrupted = true;

        switch( charaID )
        {
        case CharaPos.Left:
            Anim.Play( "EventHideAndShowA" );
            break;

        case CharaPos.Right:
            Anim.Play( "EventHideAndShowB" );
            break;

        case CharaPos.Other1:
            Anim.Play( "EventHideAndShowC" );
            break;

        case CharaPos.Other2:
            Anim.Play( "EventHideAndShowD" );
            break;
        }
    }

    /// <summary>
    /// 同時に非表示&表示アニメーション呼び出し
    /// </summary>
    private void PlayHideAndShowAll()
    {
        isAnimInterrupted = true;

        Anim.Play("EventHideAndShowAll");
    }

    /// <summary> 立ち絵切り替え </summary>
    public void SwapActors()
    {
        imgOperator.sprite = spritePoolList[poolIndex];
        imgOperatorOp.sprite = spritePoolList[poolIndex];
    }

	/// <summary> 終了表示アニメーション </summary>
	public void FinishShowAnimation()
	{
		DebugEx.Log( "表示終了アニメーション" );

		// ResetMsgBoxText in Init disabled the label and text, so they are turned back on before
		// the first line is written.
		Message.LabelSpeaker.enabled = true;
		Message.MessageText.enabled  = true;

		// Only speakerName, taken from the last "Speaker" line read, is shown, and it is set here
		// once rather than for each line.
		Message.LabelSpeaker.text = speakerName;
		Message.ShowMessage ( textList[textIndex] );

		DebugEx.Log( "コマンド整合性チェック：(? テキスト数: " + textList.Count + " == コマンド数: " + commandList.Count + ")" );

        // ReadStrings builds textList and commandList in pairs, one entry each per message line. A
        // mismatch is only logged, and DecodeAction then indexes commandList with a textList
        // position.
        if (textList.Count != commandList.Count) { DebugEx.LogError("コマンドリスト生成エラー"); }

		// Only the first line's command runs here; textIndex is reset to 0 after loading, so this
		// is the event's opening command.
		if( textIndex == 0 )
		{
			DecodeAction();
		}

		showStep = ShowStep.TextMessage;
	}
    
    /// <summary>
    /// 非表示終了
    /// </summary>
	public virtual void FinishHideAnimation()
	{
		DebugEx.Log( "非表示終了アニメーション" );

		// The text is cleared and the object deactivated before HomeView switches back. Unity's
		// Destroy takes effect at the end of the frame, so act is still set during the switch.
		ResetMsgBoxText();
		gameObject.SetActive( false );
		HomeView.SwitchAdvToEventMain (act);

		Destroy(gameObject);
	}

    /// <summary>
    /// テキスト初期化
    /// </summary>
	protected virtual void ResetMsgBoxText() 
	{
		Message.LabelSpeaker.text = string.Empty;
		Message.MessageText.text  = string.Empty;

		Message.LabelSpeaker.enabled = false;
		Message.MessageText.enabled  = false;
	}

    /// <summary>
    /// コマンド文字列読み込み
    /// </summary>
    /// <param name="line">行</param>
    /// <returns>コマンド引数文字列</returns>
    private string[] ReadArgStrings(string line)
    {
        // Takes the text between the first '(' and the following ')' and splits it on commas,
        // trimming each part: SetFace(B, 3) "Hi" gives ["B", "3"]. A line without '(' makes Split
        // return one element, so the [1] index throws IndexOutOfRangeException.
        DebugEx.Log("line:" + line);
        string temp = line.Split('(')[1];
        temp = temp.Split(')')[0];
        temp = temp.Trim();
        var args = temp.Split(',');
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = args[i].Trim();
        }

        return args;
    }

    private void AddCommandEx(Command type_, string[] args_ = null)
    {
        // args_ stays null for commands without arguments. Only SetFace, ChangeBGM, ChangeBg and
        // Transaction receive arrays, and these are also the only commands whose arguments
        // DecodeAction reads.
        CommandEx ex;
        ex.type = type_;
        ex.arg = args_;
        commandList.Add(ex);
    }

    private void StartActorMove()
    {
        DebugEx.Log("移動処理開始");
        // Slides the 1P image to anchored position (0, 0) over one second.
        StartCoroutine(WaitForMove(CharaPos.Left, new Vector2(0, 0), 1.0f));
    }

    /// <summary>
    /// アクターを移動させます。
    /// </summary>
    private IEnumerator WaitForMove(CharaPos target, Vector2 dest, float seconds)
    {
        // Positions are anchoredPosition values, relative to the anchors. With start (200, 0),
        // dest (0, 0) and seconds 1, the actor is at (150, 0) after 0.25 s. The final assignment
        // leaves it exactly at dest. With seconds 0, 0/0 is NaN, the loop test fails, and the
        // actor jumps straight to dest.
        var targetActor = GetActor(target);

        // 開始座標取得
        Vector2 startPos = targetActor.rectTransform.anchoredPosition;

        // 終了座標
        Vector2 endPos = dest;

        float timer = 0;
        float normalizedTime = timer / seconds;

        // 線形移動
        while (normalizedTime < 1)
        {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;

            targetActor.rectTransform.anchoredPosition = Vector2.Lerp(startPos, endPos, normalizedTime);

            yield return null;
        }
        targetActor.rectTransform.anchoredPosition = endPos;
    }

    /// <summary>
    /// GameObjectを移動させます。
    /// </summary>
    private IEnumerator WaitForMove(
        GameObject obj,
        Vector2 dest,
        float seconds
    )
    {
        // 開始座標取得
        var startPos = (Vector2)obj.transform.localPosition;

        // 終了座標
        var endPos = dest;

        // Works on localPosition. The Vector3 is cut to a Vector2 and written back as a Vector3
        // with z = 0, so any z offset is lost. As in the other overload, seconds 0 gives NaN and
        // the object jumps straight to dest.
        float timer = 0;
        var normalizedTime = timer / seconds;

        // 線形移動
        while (normalizedTime < 1)
        {
            timer += Time.deltaTime;
            normalizedTime = timer / seconds;

            obj.transform.localPosition = Vector2.Lerp(startPos, endPos, normalizedTime);

            yield return null;
        }
        obj.transform.localPosition = endPos;
    }

    /// <summary>
    /// 跳ねる
    /// </summary>
	private IEnumerator WaitForBounce( CharaPos target, float seconds )
    {
        // y follows a downward parabola in absolute time t that does not depend on seconds. y =
        // -(40t - √20)² + 20 is 0 at t = 0, peaks at 20 when 40t = √20 (about 0.112 s), returns to
        // 0 near 0.224 s and goes negative after that. y is set directly rather than added to the
        // start position, x is kept, and the actor snaps back to its start when the loop ends.
        DebugEx.Log("Called WaitForBounce");
        var targetActor = GetActor(target);

        // 開始座標取得
        Vector2 startPos = targetActor.rectTransform.anchoredPosition;

        // 2次関数
        float t = 0;
        var normalizedTime = t / seconds;
        while (normalizedTime < 1)
        {
            t += Time.deltaTime;
            normalizedTime = t / seconds;

            float y = -(40 * t - Mathf.Sqrt(20)) * (40 * t - Mathf.Sqrt(20)) + 20;
                    
            DebugEx.Log( "y = " + y );
            targetActor.rectTransform.anchoredPosition = new Vector2( startPos.x , y );
            yield return null;
        }

        targetActor.rectTransform.anchoredPosition = startPos;
    }

    UnityEngine.UI.Image GetActor( CharaPos charaID )
    {
        // Other3, None and WithoutA all fall back to the 1P image.
        switch( charaID )
        {
        case CharaPos.Left:
            return imgOperator;

        case CharaPos.Right:
            return imgOperatorOp;

        case CharaPos.Other1:
            return imgOther1;

        case CharaPos.Other2:
            return imgOther2;

        default:
            return imgOperator;
        }
    }

    #region Component
    /// <summary> 現在の行番号 </summary>
    public int TextIndex
    {
        get
        {
            return textIndex;
        }
    }

    /// <summary> 行数 </summary>
    public int LineCount
    {
        get
        {
            // lineCount is set only when an "End" line is read; a script without one leaves it at
            // 0.
            return lineCount;
        }
    }

    /// <summary> メッセージボックスコンポーネント </summary> 
    public MessageBox Message 
    {
        get
        {
            // The ?? operator checks plain C# null. The == null form in the other getters also
            // treats destroyed Unity objects as null.
            messageBox = messageBox ?? transform.Find("MessageBox").GetComponent<MessageBox>();
            return messageBox;
        }
    }

    /// <summary> キャラクター画像1Pコンポーネント </summary> 
    public Image ImageOperator
    {
        get
        {
            // Each getter caches the child found by name on first use. A missing child makes
            // transform.Find return null, and the GetComponent call then throws.
            return imgOperator = imgOperator == null ?
                transform.Find("imgOperator").GetComponent<Image>() :
                                     imgOperator;
        }
    }

    /// <summary> キャラクター画像2Pコンポーネント </summary> 
    public Image ImageOperatorOp
    {
        get
        {
            return imgOperatorOp = imgOperatorOp == null ?
                transform.Find("imgOperatorOp").GetComponent<Image>() :
                                     imgOperatorOp;
        }
    }

    /// <summary> 背景画像コンポーネント </summary> 
    public Image ImageBg
    {
        get
        {
            return imgBg = imgBg == null ?
                transform.Find("imgBg").GetComponent<Image>() :
                                     imgBg;
        }
    }

    /// <summary> 背景画像コンポーネント </summary> 
    public Image ImageBgFade
    {
        get
        {
            return imgBgFade = imgBgFade == null ?
                transform.Find("imgBgFade").GetComponent<Image>() :
                                     imgBgFade;
        }
    }

    /// <summary> 背景画像コンポーネント </summary> 
    public Image ImageBgFadeOut
    {
        get
        {
            return imgBgFadeOut = imgBgFadeOut == null ?
                transform.Find("imgBgFadeOut").GetComponent<Image>() :
                                     imgBgFadeOut;
        }
    }

    /// <summary> 話者ラベルコンポーネント </summary> 
    public Text LabelSpeaker
    {
        get
        {
            // Looks under the messageBox field's "imgPanelBack/lblSpeaker" instead of going
            // through the Message property, so messageBox must already be set.
            return lblSpeaker = lblSpeaker == null ?
                messageBox.transform.Find("imgPanelBack/lblSpeaker").GetComponent<Text>() :
                                           lblSpeaker; 
        }
    }

    /// <summary>
    /// Animator コンポーネント
    /// </summary>
    public Animator Anim
    {
        get
        {
            return anim = anim == null ? GetComponent<Animator>() : anim;
        }
    }

    /// <summary>
    /// 現在アニメーション中か
    /// </summary>
    public bool IsPlayingAnim
    {
        get
        {
            // normalizedTime counts completed plays of the state: 0.4 means 40 % through, and 1 or
            // more means a non-looping state has finished.
            return Anim.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f;
        }
    }

    /// <summary> 現在のチャート進行状態 </summary>
    public ShowStep CurrentStep
    {
        get
        {
            return showStep;
        }
    }
    #endregion //Component

	void Awake()
	{
		// The three Other images have no lazy getters, so Awake must run before any method touches
		// them.
		soundManager = SingletonMonoBehaviour < SoundManager>.Instance;

		imgOther1 = transform.Find( "imgOperatorOther1" ).GetComponent<Image>();
		imgOther2 = transform.Find( "imgOperatorOther2" ).GetComponent<Image>();
		imgOther3 = transform.Find( "imgOperatorOther3" ).GetComponent<Image>();
	}
    
	void Update()
	{
		// Each stage first starts its load while loadState is Ready, then polls once per frame in
		// Loading, and resets loadState to Ready when it moves on. Before Init, showStep is Wait
		// (0), so neither branch runs.
		if( showStep == ShowStep.LoadScenario )
		{
			if( loadState == ResLoadState.Ready )
			{
				HomeView.ShowLoadCircle();

				DebugEx.Log( "シナリオロード開始" );

				ImageOperator.gameObject.SetActive( false );

				StartPreloadScenario( scenarioName );

				loadState = ResLoadState.Loading;
				// Returning here keeps the scenario load and the resource load in separate frames.
				return;
			}
			else if( loadState == ResLoadState.Loading )
			{
				if( IsPreloadScenario() )
				{
					DebugEx.Log( "シナリオロード完了" );

					// IsPreloadScenario has already taken textDat from the loader, so the loader
					// list can be released before parsing.
					bundleManager.ReleaseLoaderList();

					// The line cursor and the text list are reset before ReadStrings appends the
					// new script.
					textIndex = 0;
					textList.Clear();
					ReadStrings();

					loadState = ResLoadState.Ready;
					showStep = ShowStep.LoadResources;
				}
				return;
			}
		}

		if( showStep == ShowStep.LoadResources )
		{
			switch( loadState )
			{
			case ResLoadState.Ready:
				DebugEx.Log( "ADVリソースロード開始" );

				ImageOperator.gameObject.SetActive( false );

				StartPreload();

				loadState = ResLoadState.Loading;
				break;

			case ResLoadState.Loading:
				if( IsPreload() )
				{
					DebugEx.Log( "ADVリソースロード完了" );

					bundleManager.ReleaseLoaderList();

					// 1P is shown only when the script named a charaAID.
					if( assetNames[ (int)ResIndex.CharaA ] != null )
					{
						ImageOperator.gameObject.SetActive( true );
					}

					loadState = ResLoadState.Ready;
					// Wait keeps UpdateMessage returning false until FinishShowAnimation sets
					// TextMessage.
					showStep = ShowStep.Wait;

					HomeView.HideLoadCircle();

					// BGM starts before the show animation, in the same frame the load circle is
					// hidden.
					PlayBGM();
					ShowAnim(); 

				}
				break;
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="act">行動</param>
	/// <param name="scenario">シナリオ名</param>
	public virtual void Init(Action act, string scenario)
	{
		DebugEx.Log("イベント初期化開始");

		// Update does nothing until this runs, and bundleManager is only assigned here, so Init
		// must come before the first load.
		scenarioName = scenario;
		this.act = act;
		showStep = ShowStep.LoadScenario;

		bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Resource.AssetBundlesManager>.Instance;

		gameObject.SetActive(true);

		ResetMsgBoxText(); 

		// 1P and 2P start hidden; Update keeps 1P hidden during both load stages and ShowAnim
		// later applies the script's default visibility.
		ImageOperator.gameObject.SetActive( false );
		ImageOperatorOp.gameObject.SetActive( false );
	}

	/// <summary>
	/// シナリオ文取得
	/// </summary>
	protected void ReadStrings()
	{
		// 改行を区切りに文章読み込み
		string[] lines = textDat.text.Split( '\n' );

		// セクション内かどうか
		bool isInSection = false;

		// The script is read line by line. Everything before a line starting with "Section" is
		// ignored, and "End" stops parsing. Setting lines (Speaker, BGM, resourceID, charaXID,
		// GeneralResourceN, SetDefault...) only store values, while command lines each add one
		// command and their quoted text as a message line.
		for( int i = 0; i < lines.Length; ++i )
		{
			DebugEx.Log( "line[" + i + "]: " + lines[i] );

			string line = lines[ i ];

			if( line.Length <= 0 ) continue;
			// Trim removes surrounding whitespace, including a trailing '\r' from CRLF files. A
			// line that becomes empty matches no prefix and is skipped.
			line = line.Trim();

			// The text is whatever lies between the first and the last double quote: in Text
			// "Hello" the first quote is at 5 and the last at 11, giving Substring(6, 5) =
			// "Hello". With no quote, start is 0 and end is -1; with one quote, start passes end;
			// either way the text stays empty.
			int startTextPos = line.IndexOf( "\"" ) + 1;
			int endTextPos = line.LastIndexOf( "\"" );
			string text = string.Empty;

			if( 
				( startTextPos >= 0 ) && 
				( endTextPos >= 0 ) && 
				( startTextPos < endTextPos ) 
			)
			{
				text = line.Substring( startTextPos, endTextPos - startTextPos );
			}

			if( line.StartsWith( "Section" ) )
			{
				isInSection = true;
				continue;
			}

			if( !isInSection ) continue;

			// "SpeakerOp" also starts with "Speaker", so it is excluded here and handled by the
			// next branch.
			if( line.StartsWith( "Speaker" ) && !line.StartsWith( "SpeakerOp" ) )
			{
				speakerName = text;
			}
			else if( line.StartsWith( "SpeakerOp" ) )
			{
				speakerNameOp = text;
			}
			else if( line.StartsWith( "Text" ) )
			{
				// A "Text" line adds the None command so textList and commandList stay the same
				// length.
				AddCommandEx( Command.None );
				textList.Add( text );
			}
			else if( line.StartsWith( "End" ) )
			{
				lineCount = textList.Count;
				isInSection = false;
				break;
			}
			else if( line.StartsWith( "//" ) || line.StartsWith( "#" ) )
			{
				// 読み飛ばし
				continue;
			}
			else if( line.StartsWith( "SetNoDefaultA" ) )
			{
				is1pDefault = false;
			}
			else if( line.StartsWith( "SetDefaultB" ) )
			{
				is2pDefault = true;
			}
			else if( line.StartsWith( "SetDefaultC" ) )
			{
				is3pDefault = true;
			}
			else if( line.StartsWith( "SetDefaultD" ) )
			{
				is4pDefault = true;
			}
			else if( line.StartsWith( "SetLocalBg" ) )
			{
				// The local background is loaded from Resources at once, during parsing, and is
				// replaced if a "resourceID" bundle background loads later.
				ImageBg.sprite = Resources.Load<Sprite>( text );
			}
			else if( line.StartsWith( "ShowA" ) )
			{
				AddCommandEx( Command.ShowA );
				textList.Add( text );
			}
			else if( line.StartsWith( "ShowB" ) )
			{
				AddCommandEx( Command.ShowB );
				textList.Add( text );
			}
			else if( line.StartsWith( "ShowC" ) )
			{
				AddCommandEx( Command.ShowC );
				textList.Add( text );
			}
			else if( line.StartsWith( "ShowD" ) )
			{
				AddCommandEx( Command.ShowD );
				textList.Add( text );
			}
			else if( line.StartsWith( "ShowE" ) )
			{
				AddCommandEx( Command.ShowE );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideAll" ) )
			{
				// Prefix tests run in order, so "HideAll" must come before "HideA", which it also
				// starts with. "HideWithoutA" and "HideShowA" do not start with "HideA" and are
				// reached later.
				AddCommandEx( Command.HideAll );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideA" ) )
			{
				AddCommandEx( Command.HideA );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideB" ) )
			{
				AddCommandEx( Command.HideB );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideC" ) )
			{
				AddCommandEx( Command.HideC );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideD" ) )
			{
				AddCommandEx( Command.HideD );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideWithoutA" ) )
			{
				AddCommandEx( Command.HideWithoutA );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideShowA" ) )
			{
				AddCommandEx( Command.HideShowA );
				textList.Add( text );
			}
			else if( line.StartsWith( "HideShowB" ) )
			{
				AddCommandEx( Command.HideShowB );
				textList.Add( text );
			}
			else if( line.StartsWith( "SwitchAndShowA" ) )
			{
				// "SwitchAndShowA" also starts with "SwitchA", so these two branches must stay
				// ahead of the plain Switch branches.
				AddCommandEx( Command.SwitchShowA );
				textList.Add( text );
			}
			else if( line.StartsWith( "SwitchAndShowB" ) )
			{
				AddCommandEx( Command.SwitchShowB );
				textList.Add( text );
			}
			else if( line.StartsWith( "SwitchA" ) )
			{
				AddCommandEx( Command.SwitchA );
				textList.Add( text );
			}
			else if( line.StartsWith( "SwitchB" ) )
			{
				AddCommandEx( Command.SwitchB );
				textList.Add( text );
			}
			else if( line.StartsWith( "SetFace" ) )
			{
				AddCommandEx( Command.SetFace,
				            ReadArgStrings( line ) );
				textList.Add( text );
			}
			else if( line.StartsWith( "Reverse" ) )
			{
				// Every "Reverse" line becomes ReverseA; nothing here produces ReverseB.
				AddCommandEx( Command.ReverseA );
				textList.Add( text );
			}
			else if( line.StartsWith( "BounceA" ) )
			{
				AddCommandEx( Command.BounceA );
				textList.Add( text );
			}
			else if( line.StartsWith( "BounceB" ) )
			{
				AddCommandEx( Command.BounceB );
				textList.Add( text );
			}
			else if( line.StartsWith( "BounceC" ) )
			{
				AddCommandEx( Command.BounceC );
				textList.Add( text );
			}
			else if( line.StartsWith( "BounceD" ) )
			{
				AddCommandEx( Command.BounceD );
				textList.Add( text );
			}
			else if( line.StartsWith( "BounceE" ) )
			{
				AddCommandEx( Command.BounceE );
				textList.Add( text );
			}
			else if( line.StartsWith( "FocusA" ) )
			{
				AddCommandEx( Command.FocusA );
				textList.Add( text );
			}
			else if( line.StartsWith( "FocusB" ) )
			{
				AddCommandEx( Command.FocusB );
				textList.Add( text );
			}
			else if( line.StartsWith( "AcrossA" ) )
			{
				AddCommandEx( Command.AcrossA );
				textList.Add( text );
			}
			else if( line.StartsWith( "AcrossB" ) )
			{
				AddCommandEx( Command.AcrossB );
				textList.Add( text );
			}
			else if( line.StartsWith( "AcrossC" ) )
			{
				AddCommandEx( Command.AcrossC );
				textList.Add( text );
			}
			else if( line.StartsWith( "AcrossD" ) )
			{
				AddCommandEx( Command.AcrossD );
				textList.Add( text );
			}
			else if( line.StartsWith( "JumpInA" ) )
			{
				AddCommandEx( Command.JumpInA );
				textList.Add( text );
			}
			else if( line.StartsWith( "JumpInB" ) )
			{
				AddCommandEx( Command.JumpInB );
				textList.Add( text );
			}
			else if( line.StartsWith( "JumpInC" ) )
			{
				AddCommandEx( Command.JumpInC );
				textList.Add( text );
			}
			else if( line.StartsWith( "JumpInD" ) )
			{
				AddCommandEx( Command.JumpInD );
				textList.Add( text );
			}
			else if( line.StartsWith( "ActiveA"   ) )
			{
				AddCommandEx( Command.ActiveA );
				textList.Add( text );
			}
			else if( line.StartsWith( "ActiveB"   ) )
			{
				AddCommandEx( Command.ActiveB );
				textList.Add( text );
			}
			else if( line.StartsWith( "DeActiveA"   ) && !line.StartsWith( "DeActiveAll" ) )
			{
				// "DeActiveAll" also starts with "DeActiveA", so it is excluded here and falls
				// through to its own branch below.
				AddCommandEx( Command.DeActiveA );
				textList.Add( text );
			}
			else if( line.StartsWith( "DeActiveB"   ) )
			{
				AddCommandEx( Command.DeActiveB );
				textList.Add( text );
			}
			else if( line.StartsWith( "DeActiveSp" ) ) 
			{
				AddCommandEx( Command.DeActiveSp ); 
				textList.Add( text );
			}
			else if( line.StartsWith( "DeActiveAll" ) )
			{
				AddCommandEx( Command.DeActiveAll );
				textList.Add( text );
			}
			else if( line.StartsWith( "ActiveOthers" ) )
			{
				AddCommandEx( Command.ActiveOthers );
				textList.Add( text );
			}
			else if( line.StartsWith( "BGM" ) )
			{
				// Marks that the script names its own BGM path, which PlayBGM then tries to load
				// from Resources.
				isReadBGM = true;
				readBgmPath = text;
			}
			else if( line.StartsWith( "VoiceA" ) )
			{
				AddCommandEx( Command.VoiceA );
				textList.Add( text );
			}
			else if( line.StartsWith( "VoiceB" ) ) 
			{
				AddCommandEx( Command.VoiceB ); 
				textList.Add( text );
			}
			else if( line.StartsWith( "resourceID" ) )
			{
				// assetNames slots follow ResIndex: 0 is the background, 1 to 5 are the five
				// character slots and 6 to 14 are GeneralResource1 to 9. A slot left null is not
				// loaded.
				assetNames[0] = text;
			}
			else if( line.StartsWith( "BgColor" ) )
			{
				isBgColorDarkest = true;
			}
			else if( line.StartsWith( "charaAID" ) )
			{
				assetNames[1] = text;
			}
			else if( line.StartsWith( "charaBID" ) )
			{
				assetNames[2] = text;
			}
			else if( line.StartsWith( "charaCID" ) )
			{
				assetNames[3] = text;
			}
			else if( line.StartsWith( "charaDID" ) )
			{
				assetNames[4] = text;
			}
			else if( line.StartsWith( "charaEID" ) )
			{
				assetNames[5] = text;
			}
			else if( line.StartsWith( "GeneralResource1" ) )
			{
				assetNames[6] = text;
			}
			else if( line.StartsWith( "GeneralResource2" ) )
			{
				assetNames[7] = text;
			}
			else if( line.StartsWith( "GeneralResource3" ) )
			{
				assetNames[8] = text;
			}
			else if( line.StartsWith( "GeneralResource4" ) )
			{
				assetNames[9] = text;
			}
			else if( line.StartsWith( "GeneralResource5" ) )
			{
				assetNames[10] = text;
			}
			else if( line.StartsWith( "GeneralResource6" ) )
			{
				assetNames[11] = text;
			}
			else if( line.StartsWith( "GeneralResource7" ) )
			{
				assetNames[12] = text;
			}
			else if( line.StartsWith( "GeneralResource8" ) )
			{
				assetNames[13] = text;
			}
			else if( line.StartsWith( "GeneralResource9" ) )
			{
				assetNames[14] = text;
			}
            else if (line.StartsWith("FadeIn"))
            {
                AddCommandEx(Command.FadeIn);
                textList.Add(text);
            }
            else if (line.StartsWith("FadeOut"))
            {
                AddCommandEx(Command.FadeOut);
                textList.Add(text);
            }
            else if (line.StartsWith("FadeWhite"))
            {
                AddCommandEx(Command.FadeWhite);
                textList.Add(text);
            }
            else if (line.StartsWith("ChangeBGM"))
            {
                // The comparison is case-sensitive, so "ChangeBGM" and "ChangeBg" do not overlap.
                AddCommandEx(Command.ChangeBGM, ReadArgStrings(line));
                textList.Add(text);
            }
            else if (line.StartsWith("ChangeBg"))
            {
                AddCommandEx(Command.ChangeBg, ReadArgStrings(line));
                textList.Add(text);
            }
            else if (line.StartsWith("Transaction"))
            {
                AddCommandEx(Command.Transaction, ReadArgStrings(line));
                textList.Add(text);
            }
		}
	}

	/// <summary>
	/// プリロード処理開始
	/// </summary>
    /// <param name="theme">テーマ</param>
    void StartPreloadScenario(string theme)
    {
		bundleNames = new string[ 1 ];
		// Example: theme "abc" gives the bundle "/Data/EventScenario/event_abc_jp"; this overload
		// always loads the Japanese scenario.
		bundleNames[ 0 ] = "/Data/EventScenario/event_" + theme + "_jp";

		bundleManager.LoadAssetBundles( bundleNames , true );
    }

	void StartPreloadScenario(string theme, Lang lang)
	{
		// Unlike the one-argument overload, this path has no "event_" prefix. A lang value other
		// than JP or EN loads nothing.
		if( lang == Lang.JP )
		{
			bundleNames = new string[1];
			bundleNames[ 0 ] = "/Data/EventScenario/" + theme + "_jp";
			bundleManager.LoadAssetBundles( bundleNames , true );
		}
		else if( lang == Lang.EN )
		{
			bundleNames = new string[1];
			bundleNames[ 0 ] = "/Data/EventScenario/" + theme + "_en";
			bundleManager.LoadAssetBundles( bundleNames , true );
		}
	}

	/// <summary>
	/// プリロードが終わっているか
	/// </summary>
	/// <returns></returns>
	bool IsPreloadScenario()
	{
		// Any result other than Success returns false, and Update polls again on the next frame.
		Quarotor.Common.Resource.ABDef.LoadState result =
			bundleManager.UpdateLoadState ();

		// 読み込み成功
		if( result == Quarotor.Common.Resource.ABDef.LoadState.Success )
		{
			// The first TextAsset in the scenario bundle becomes textDat, replacing any serialized
			// value.
			textDat = 
				bundleManager.
					LoaderList[ bundleNames[ 0 ] ].
						GetBundleAssets < TextAsset >()[ 0 ];
			return true;
		}

		return false;
	}

	/// <summary>
	/// プリロード処理開始
	/// </summary>
	void StartPreload()
	{
		// The market directory is always resolved for QooApp, matching the "_qap" suffix added to
		// the background path.
		string marketDir = 
			Quarotor.Common.Network.WWWDef.ToMarketDir(
					Quarotor.Common.Network.WWWDef.MarketType.QooApp );

		if( assetNames[ (int)ResIndex.Bg ] != null )
		{
			// Only the background gets the market directory and the platform suffix: asset "bg01"
			// becomes "/Images/Event/" + marketDir + "bg/bg01_qap". dicBundleNames must start
			// empty, since Dictionary.Add throws on a key already present.
			dicBundleNames.Add( (int)ResIndex.Bg , "/Images/Event/" + marketDir + "bg/" + assetNames[ (int)ResIndex.Bg ] +
				GetPFSuffix(Quarotor.Common.Network.WWWDef.MarketType.QooApp));
		}

		if( assetNames[ (int)ResIndex.CharaA ] != null )
		{
			dicBundleNames.Add( (int)ResIndex.CharaA , "/Images/Character/Stand/" + assetNames[ (int)ResIndex.CharaA ] );
		}

		if( assetNames[ (int)ResIndex.CharaB ] != null )
		{
			dicBundleNames.Add( (int)ResIndex.CharaB , "/Images/Character/Stand/" + assetNames[ (int)ResIndex.CharaB ] );
		}

		if( assetNames[ (int)ResIndex.CharaC ] != null )
		{
			dicBundleNames.Add( (int)ResIndex.CharaC , "/Images/Character/Stand/" + assetNames[ (int)ResIndex.CharaC ] );
		}

		if( assetNames[ (int)ResIndex.CharaD ] != null )
		{
			dicBundleNames.Add( (int)ResIndex.CharaD , "/Images/Character/Stand/" + assetNames[ (int)ResIndex.CharaD ] );
		}

		if( assetNames[ (int)ResIndex.CharaE ] != null )
		{
			dicBundleNames.Add( (int)ResIndex.CharaE , "/Images/Character/Stand/" + assetNames[ (int)ResIndex.CharaE ] );
		}

		// General images are also loaded from the character stand folder, keyed by their ResIndex
		// value.
		for( int i = (int)ResIndex.GeneralResource1; i <= (int)ResIndex.GeneralResource9; ++i )
		{
			if( assetNames[ i ] != null )
			{
				dicBundleNames.Add( i , "/Images/Character/Stand/" + assetNames[ i ] );
			}
		}

		foreach( string bundleName in dicBundleNames.Values )
		{
			DebugEx.Log( GetType() + ": AB StartPreload(): " + bundleName );
		}

		// All bundles are requested in one call; IsPreload waits for the combined load state.
		bundleManager.LoadAssetBundles( dicBundleNames.Values.ToArray() , true );
	}

	/// <summary>
	/// プリロードが終わっているか
	/// </summary>
	/// <returns></returns>
	bool IsPreload()
	{
		Quarotor.Common.Resource.ABDef.LoadState result =
			bundleManager.UpdateLoadState ();
		
		// 読み込み成功
		if( result == Quarotor.Common.Resource.ABDef.LoadState.Success )
		{
			// Each loaded bundle's first Sprite goes to the Image for its ResIndex key, through
			// the lazy properties for 1P, 2P and the background and through the Awake fields for
			// the Other slots.
			foreach( int layer in dicBundleNames.Keys )
			{
				switch( layer )
				{
				case (int)ResIndex.Bg:
					ImageBg.sprite = 
						bundleManager.
						LoaderList[ dicBundleNames[ (int)ResIndex.Bg ] ].
						GetBundleAssets < Sprite >()[ 0 ];
					break;
				case (int)ResIndex.CharaA:
					ImageOperator.sprite = 
						bundleManager.
						LoaderList[ dicBundleNames[ (int)ResIndex.CharaA ] ].
						GetBundleAssets < Sprite >()[ 0 ];
					break;
				case (int)ResIndex.CharaB:
					ImageOperatorOp.sprite = 
						bundleManager.
						LoaderList[ dicBundleNames[ (int)ResIndex.CharaB ] ].
						GetBundleAssets < Sprite >()[ 0 ];
					break;
				case (int)ResIndex.CharaC:
					imgOther1.sprite = 
						bundleManager.
						LoaderList[ dicBundleNames[ (int)ResIndex.CharaC ] ].
						GetBundleAssets < Sprite >()[ 0 ];
					break;
				case (int)ResIndex.CharaD:
					imgOther2.sprite = 
						bundleManager.
						LoaderList[ dicBundleNames[ (int)ResIndex.CharaD ] ].
						GetBundleAssets < Sprite >()[ 0 ];
					break;
				case (int)ResIndex.CharaE:
					imgOther3.sprite = 
						bundleManager.
						LoaderList[ dicBundleNames[ (int)ResIndex.CharaE ] ].
						GetBundleAssets < Sprite >()[ 0 ];
					break;
				default:
					if( 
						( ResIndex.GeneralResource1 <= (ResIndex)layer ) && 
						( (ResIndex)layer <= ResIndex.GeneralResource9) 
					)
					{
						// Pool sprites are appended in the order the dictionary enumerates its
						// keys, so pool indices count only the general images that were named. If
						// a script skips GeneralResource2, GeneralResource3's sprite lands at
						// index 1.
						spritePoolList.Add(
							bundleManager.
							 LoaderList[ dicBundleNames[ layer ] ].
							 GetBundleAssets < Sprite >()[ 0 ]
						);
					}
					break;
				}
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// アクション
	/// </summary>
	public void DecodeAction()
	{
        DebugEx.Log("参照コマンド[" + textIndex + "]: " + commandList[textIndex].type);

        // Any voice still playing is stopped before each line's command runs.
        soundManager.StopVoice();

        var command = commandList[textIndex].type;
        var args = commandList[textIndex].arg;

		switch( command )
		{
		case Command.ShowA:
			ShowActor( CharaPos.Left );
			break;
                
		case Command.ShowB:
			ShowActor( CharaPos.Right );
			break;

		case Command.ShowC:
			ShowActor( CharaPos.Other1 );
			break;

		case Command.ShowD:
			ShowActor( CharaPos.Other2 );
			break;

		case Command.ShowE:
			ShowActor( CharaPos.Other3 );
			break;

		case Command.HideA:
			HideActor( CharaPos.Left );
			break;

		case Command.HideB:
			HideActor( CharaPos.Right );
			break;

		case Command.HideC:
			HideActor( CharaPos.Other1 );
			break;

		case Command.HideD:
			HideActor( CharaPos.Other2 );
			break;

		case Command.HideAll:
			HideAll();
			break;

		case Command.HideWithoutA:
			HideWithout( CharaPos.Left );
			break;
            
		case Command.HideShowA:
			HideShowActor( CharaPos.Left );
			break;

		case Command.HideShowB:
			HideShowActor( CharaPos.Right );
			break;

		case Command.SwitchA:
            
            // The pool is used as a ring: with 3 sprites and poolIndex 2, sprite 2 is used and
            // poolIndex wraps to 0. An empty pool skips the switch.
            if (spritePoolList.Count > 0)
            {
                var sprite = spritePoolList[poolIndex];
                poolIndex = ++poolIndex % spritePoolList.Count;
                SetFace(CharaPos.Left, sprite);
            }
			break;

		case Command.SwitchB:
            if (spritePoolList.Count > 0)
            {
                var sprite = spritePoolList[poolIndex];
                poolIndex = ++poolIndex % spritePoolList.Count;
                SetFace(CharaPos.Right, sprite);
            }
			break;
                
		case Command.SwitchShowA:
            if (spritePoolList.Count > 0)
            {
                var sprite = spritePoolList[poolIndex];
                poolIndex = ++poolIndex % spritePoolList.Count;
                SwitchAndShowActor(CharaPos.Left, sprite);
            }
			break;

		case Command.SwitchShowB:
            if (spritePoolList.Count > 0)
            {
                var sprite = spritePoolList[poolIndex];
                poolIndex = ++poolIndex % spritePoolList.Count;
                SwitchAndShowActor(CharaPos.Right, sprite);
            }
			break;

		case Command.SetFace:
			CharaPos pos = CharaPos.Left;
			// The first argument picks the slot: "B" to "E" map to Right, Other1, Other2 and
			// Other3, and "A" or any other value keeps Left.
			if( args[ 0 ] == "B" )
			{
				pos = CharaPos.Right;
			}
			if( args[ 0 ] == "C" )
			{
				pos = CharaPos.Other1;
			}
			if( args[ 0 ] == "D" )
			{
				pos = CharaPos.Other2;
			}
			if( args[ 0 ] == "E" )
			{
				pos = CharaPos.Other3;
			}
			// The second argument is one-based: "3" selects spritePoolList[2]. A non-numeric value
			// makes int.Parse throw FormatException, and "0" gives index -1, which the List
			// indexer rejects.
			int spriteIdx = int.Parse( args[ 1 ] );
			SetFace( pos , spritePoolList[ spriteIdx - 1 ] );
			SetFocus( pos );
			break;

		case Command.BounceA:
			Bounce( CharaPos.Left );
			break;

		case Command.BounceB:
			Bounce( CharaPos.Right );
			break;

		case Command.BounceC:
			Bounce( CharaPos.Other1 );
			break;

		case Command.BounceD:
			Bounce( CharaPos.Other2 );
			break;

		case Command.BounceE:
			Bounce( CharaPos.Other3 );
			break;

		case Command.ReverseA:
			Reverse( CharaPos.Left );
			break;

		case Command.ReverseB:
			Reverse( CharaPos.Right );
			break;

		case Command.ActiveA:
			Active( CharaPos.Left );
			break;

		case Command.ActiveB:
			Active( CharaPos.Right );
			break;
                
		case Command.DeActiveA:
			DeActive( CharaPos.Left );
			break;

		case Command.DeActiveB:
			DeActive( CharaPos.Right );
			break;

		case Command.DeActiveSp:
			DeActiveSp();
			break;

		case Command.DeActiveAll:
			DeActiveAll();
			break;

		case Command.ActiveOthers:
			ActiveOthers();
			break;

		case Command.VoiceA:
			Voice( CharaPos.Left );
			break;

		case Command.VoiceB:
			Voice( CharaPos.Right );
			break;

		case Command.AcrossA:
			Across( CharaPos.Left );
			break;

		case Command.AcrossB:
			Across( CharaPos.Right );
			break;

		case Command.AcrossC:
			Across( CharaPos.Other1 );
			break;

		case Command.AcrossD:
			Across( CharaPos.Other2 );
			break;

		case Command.JumpInA:
			JumpIn( CharaPos.Left );
			break;

		case Command.JumpInB:
			JumpIn( CharaPos.Right );
			break;

		case Command.JumpInC:
			JumpIn( CharaPos.Other1 );
			break;

		case Command.JumpInD:
			JumpIn( CharaPos.Other2 );
			break;

		case Command.FadeIn:
			FadeIn();
			break;

		case Command.FadeOut:
			FadeOut();
			break;

			case Command.FadeWhite:
			FadeWhite();
			break;

        case Command.ChangeBg:
            // The argument is a Resources path, loaded by ChangeBg.
            ChangeBg(args[0]);
            break;

        case Command.ChangeBGM:
            ChangeBgm(args[0]);
            break;

        case Command.FocusA:
            SetFocus(CharaPos.Left);
            break;

        case Command.FocusB:
            SetFocus(CharaPos.Right);
            break;

        case Command.FocusC:
            SetFocus(CharaPos.Other1);
            break;

        case Command.FocusD:
            SetFocus(CharaPos.Other2);
            break;

        case Command.Transaction:
            Transaction(args[0]);
            break;
		}
	}

    #region Member
    [SerializeField]
    protected TextAsset textDat;

    protected Quarotor.Common.Resource.AssetBundlesManager bundleManager;

    private SoundManager soundManager;

    /// <summary>
    /// Selects the SP variants in Bounce and ShowAnim.
    /// </summary>
    private bool isSpAction;

    /// <summary>
    /// Passed back to HomeView.SwitchAdvToEventMain when the event closes.
    /// </summary>
    private Action act;

    /// <summary>
    /// Besides building the bundle path, the scenario name selects special cases in FadeIn and
    /// HideActor and is the key for the fallback BGM.
    /// </summary>
    private string scenarioName;

    /// <summary>
    /// Index of the current line into both textList and commandList.
    /// </summary>
    protected int textIndex;

    protected int lineCount;

    protected MessageBox messageBox;

    protected Image imgOperator;
    protected Image imgOperatorOp;
    protected Image imgBg;
    protected Image imgBgFade;
    protected Image imgBgFadeOut;
    protected Text lblSpeaker;
    protected Animator anim;

    /// <summary>
    /// Starts as Wait (0), which keeps Update idle and UpdateMessage returning false.
    /// </summary>
    protected ShowStep showStep;

    /// <summary>
    /// Only Ready and Loading are used by Update; Start is never assigned in this class.
    /// </summary>
    public ResLoadState loadState;

    private Image imgOther1;
    private Image imgOther2;
    private Image imgOther3;

    private string[] bundleNames;

    /// <summary>
    /// Parallel lists: entry i of each describes the same script line, and ReadStrings always adds
    /// to both together.
    /// </summary>
    protected List< string > textList       = new List< string >();      
    protected List< CommandEx > commandList = new List< CommandEx >();

    protected string speakerName   = string.Empty;
    protected string speakerNameOp = string.Empty;
                    
    /// <summary>
    /// Sized by ResIndex.Count (15), with one slot per ResIndex value; entries stay null unless the
    /// script names them.
    /// </summary>
    private string[] assetNames = new string[ (int)ResIndex.Count ];

    /// <summary>
    /// Maps a ResIndex value to the bundle path requested for it; the same path is the key into the
    /// bundle manager's LoaderList.
    /// </summary>
    private Dictionary< int , string > dicBundleNames = new Dictionary< int , string >();
    
    /// <summary>
    /// Default visibility flags set by the script's SetNoDefaultA and SetDefaultB to D lines and
    /// applied in ShowAnim.
    /// </summary>
    private bool is1pDefault = true;
    
    private bool isBgColorDarkest = false;

    private bool is2pDefault = false;

    private bool is3pDefault = false;

    private bool is4pDefault = false;

    /// <summary>
    /// シナリオ指定のBGMを使うか
    /// </summary>
    private bool isReadBGM = false;
    private string readBgmPath = null;

    /// <summary> 言語 指定に応じて _jp か _en のシナリオを読み込む。</summary> 
    public Lang lang;

    /// <summary>
    /// Cursor into spritePoolList for the Switch commands and SwapActors; the Switch commands wrap
    /// it modulo the pool size.
    /// </summary>
    private int poolIndex;

    /// <summary>
    /// Set by FadeIn, FadeOut and FadeWhite and read by HideAnim to choose the closing animation.
    /// </summary>
    private FadeControl fadeControl;

    /// <summary>
    /// Set by the animated actor methods and cleared by ClickAction once the current animation
    /// state has finished.
    /// </summary>
    private bool isAnimInterrupted;

    /// <summary>
    /// Filled by IsPreload with the GeneralResource sprites; read by Switch, SetFace, Transaction
    /// and SwapActors.
    /// </summary>
    private List< Sprite > spritePoolList = new List< Sprite >();

    #endregion //Member
}
