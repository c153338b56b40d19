/*
 * A clickable map cell that stores an area ID and shifts itself along x by that ID. On a tap it
 * plays a sound and, after half a second, sends the confirm action to HexAreaSel. The tap also
 * turns off its 2D collider and never turns it back on by itself. The cell stays unclickable until
 * another object calls SetBtnEnabled(true).
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using System.Collections;
using static GenAudioRes;

public class HexAreaCell : MonoBehaviour {
    //環境
    protected GameObject env;
    //  戦果選択     
    private HexAreaSel hexAreaSel;

    //戦域ID
    private int sallyAreaID;
    //抗争地域ID
    private int prefectureAreaID;
    //戦域の名前
    private int sallyAreaName;
    //戦域の概要
    private int sallyOperationsName;
    //戦果マップの名前
    private int battleMapFileName;
    //戦果発生時の配置情報
    private int enemyDispositionInfo;
    //取得経験値
    private int gainExp;
    //ドロップキャラ
    private int dropChara;
    //カウンター確率
    private int counterProbability;
    //敵発見率
    private int enemyHidingVal;
    //敵部隊ID
    private int enemyUnitID;
    
    //初期化
    private void Start() {
        // エリア選択関連
        env = GameObject.Find("HexAreaSelect");
        if (env != null) {
            hexAreaSel = env.GetComponent<HexAreaSel>();
        }
    }
    
    /// <summary>
    /// セルの情報を反映する
    /// </summary>
    public void SetInfo(int hexAreaID) {
        // SetImage moves the cell relative to where it is now, so calling SetInfo twice with ID 2
        // moves it 8 units left in total.
        sallyAreaID = hexAreaID;
        SetImage();
    }
    
    /// <summary>
    /// セルの画像を反映する
    /// </summary>
    public void SetImage() {
        // ID 0 writes back the same position, ID 1 moves the cell 2 units left, ID 2 moves it 4
        // units left, and any other ID leaves it where it is.
        switch (sallyAreaID) {
        case 0:
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
            break;
        case 1:
            gameObject.transform.position = new Vector3(gameObject.transform.position.x - 2 , gameObject.transform.position.y, gameObject.transform.position.z);
            break;
        case 2:
            gameObject.transform.position = new Vector3(gameObject.transform.position.x - 4 , gameObject.transform.position.y, gameObject.transform.position.z);
            break;
        }
    }
    
    /// <summary>
    /// カーソルがオブジェクトの上に来た際の実行内容
    /// </summary>
    void OnMouseEnter() {
    }

    /// <summary>
    /// カーソルがオブジェクトから出て行った際の実行内容
    /// </summary>
    void OnMouseExit() {
    }

    /// <summary>
    /// タップ時の処理
    /// </summary>
    void OnMouseDown() {
        // The sound plays at once on the tap, before the half-second delay.
        SoundManager.Instance.PlaySE(SEClips.DecideNormal);
        StartCoroutine(ButtonAction(0.5f));
    }

    /// <summary>
    /// ボタンアクションs
    /// </summary>
    IEnumerator ButtonAction(float sec) {
        // Unlike the debug button, nothing in this coroutine re-enables the collider afterwards.
        gameObject.GetComponent<Collider2D>().enabled = false;

        yield return new WaitForSeconds(sec);

        if (hexAreaSel != null) {
            // This sends the same action as ComfirmMapBtn, so tapping a cell has the same effect
            // in HexAreaSel as pressing that button.
            hexAreaSel.ActionSelBtn(HexAreaSel.HEX_AREA_BTN_CONFIRM);
        }
    }
    
    /// <summary>
    /// This needs a Collider2D on the same object, the same one that OnMouseDown depends on.
    /// </summary>
    public void SetBtnEnabled(bool isEnable) {
        if (isEnable) {
            gameObject.GetComponent<Collider2D>().enabled = true;
        } else {
            gameObject.GetComponent<Collider2D>().enabled = false;
        }
    }
   
}
