/*
 * Calls HexAreaSel.Debug_DoLiberate half a second after a tap, then turns its own 2D collider back
 * on one second later through Invoke.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Foundation.IOUtil;
using Quarotor.Common.Audio;
using Quarotor.Foundation;
using MiniJSON;
using LitJson;
using GenApi;
using static GenAudioRes;
using GenDefine;
using GenMaster;
using GenApi.GenResponse.BattleService;
using GenGraphicsRes;

public class Debug_LeberationBtn : MonoBehaviour {
    //環境
    protected GameObject env;
    //  戦果選択     
    private HexAreaSel hexAreaSel;

    //初期化
    void Start() {
        // エリア選択関連
        env = GameObject.Find("HexAreaSelect");
        if (env != null) {
            hexAreaSel = env.GetComponent<HexAreaSel>();
        }
    }

    /// <summary>
    /// タップ時の処理
    /// </summary>
    void OnMouseDown() {
       
        StartCoroutine(ButtonAction(0.5f));
    }

    /// <summary>
    /// ボタンアクションs
    /// </summary>
    IEnumerator ButtonAction(float sec) {
        // With the collider off, OnMouseDown no longer fires, so further taps are ignored for
        // about 1.5 seconds in total.
        gameObject.GetComponent<Collider2D>().enabled = false;

        yield return new WaitForSeconds(sec);

        if (hexAreaSel != null) {
            hexAreaSel.Debug_DoLiberate();
        }

        // Invoke finds the method by its name string, so renaming SetBtnEnabled stops the collider
        // from being re-enabled.
        Invoke("SetBtnEnabled", 1.0f);
    }

    public void SetBtnEnabled() {
        gameObject.GetComponent<Collider2D>().enabled = true;
    }






}
