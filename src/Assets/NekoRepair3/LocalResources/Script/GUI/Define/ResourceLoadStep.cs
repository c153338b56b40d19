using UnityEngine;


public enum ResourceLoadStep
{
    none,
    init,           // ロード処理初期化
    getData,        // データ取得
    waitResData,    // データ待ち
    receiveData,    // データ受け取り
    end,            // 終了

}
