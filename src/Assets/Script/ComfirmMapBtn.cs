/*
 * A menu button that, once pressed, locks into an on state with its own sprite and reports the
 * confirm action to the HexAreaSel component found on the object named HexAreaSelect. That
 * component is looked up in Start, so if the object is missing, the button still changes its own
 * state but sends no notifications. While on, ActionDone returns early and hover events are not
 * passed to the base class, so the button stays fixed until something outside sets IsOn to false.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using static GenAudioRes;

public class ComfirmMapBtn : SpriteMenuButton {
    //環境
    protected GameObject env;
    //  戦果選択     
    private HexAreaSel hexAreaSel;

    // スプライトには[SerializeField]をつけて外側から登録する
    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;

    //状態
    private bool isOn;

    /// <summary>
    /// ラベルのソーティングレイヤーを設定する
    /// </summary>
    protected override void Awake() {
        base.Awake();
        Label.GetComponent<Renderer>().sortingLayerName = "UI";
    }

    /// <summary>
    /// エリア選択のコンポーネントを取得する
    /// </summary>
    protected override void Start() {
        base.Start();
        // 戦果選択関連
        env = GameObject.Find("HexAreaSelect");
        // If no object named HexAreaSelect exists, hexAreaSel stays null and every notification
        // below is skipped.
        if (env != null) {
            hexAreaSel = env.GetComponent<HexAreaSel>();
        }

    }

    //状態取得用プロパティ
    public bool IsOn {
        get {
            return isOn;
        }
        //通常状態からボタン状態に変化させる
        set {
            isOn = value;
            if (isOn) {
                ButtonImage.sprite = onSprite;
                // Turning on hides the overlay by setting its alpha to 0; turning off only swaps
                // the sprite back and leaves that alpha at 0.
                Color col = OverlaySprite.color;
                col.a = 0;
                OverlaySprite.color = col;
            } else {
                ButtonImage.sprite = offSprite;
            }

        }
    }

    protected override void OnClickUp() {
        if (hexAreaSel != null) {
            // The flag is set and clickable objects are locked before the base click handling
            // runs.
            hexAreaSel.isPushConfBtn = true;
        }
        SetIsLockClickableObj(true);

        base.OnClickUp();
    }
    /// <summary>
    /// アクションの実行
    /// </summary>
    protected override void ActionDone() {
        //もしも現在のボタンがONなら、なにもせず終了して良い。
        if (isOn) {
            return;
        }

        isFocuce = false;
        // ON/OFFを切り替える
        IsOn = !isOn;

        if (hexAreaSel != null) {
            // This is the same confirm constant that HexAreaCell sends, so both trigger the same
            // HexAreaSel action.
            hexAreaSel.ActionSelBtn(HexAreaSel.HEX_AREA_BTN_CONFIRM);
        }
    }

    //スプライトの入れ替え
    protected override void OnPointerEnter() {
        //もしも現在のボタンがONなら、なにもせず終了して良い。
        if (!isOn) {
            // Hover effects run only while off, so an on button does not react to the pointer.
            base.OnPointerEnter();
        }
    }

    protected override void OnPointerExit() {
        //もしも現在のボタンがONなら、なにもせず終了して良い。
        if (!isOn) {
            base.OnPointerExit();
        }
    }
}
