/*
 * Loads the assets for the character-obtained effect. StartPreloadAssetBundles builds two parallel
 * lists from the character data on the sibling InvestigationView: index 0 holds the character's
 * stand image and index 1 its lobby voice. It then hands the bundle paths to the shared bundle
 * manager. IsPreloadFinished is polled until the load succeeds, then takes the sprite and builds a
 * voice manager from those indices. GetObtainCharaSprite and GetCharaVoice serve the results, and
 * the static Instance lets other views reach them.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 概要：獲得演出のリソース設定スクリプト
/// </summary>
public class GetDeliResManager : MonoBehaviour
{
    //シーン開始時のアセットバンドルはPathの配列にする
    private Quarotor.Common.Resource.AssetBundlesManager bundleManager;         //バンドルマネージャ
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance; GetDeliverablesEffect
    /// reads the sprite through it.
    /// </summary>
    public static GetDeliResManager Instance = null;
    private InvestigationView _InvestigationView;
    private Sprite deliCharaSprite;      //表示するキャラクター画像
    //  デリバラブル配布画面では配布キャラ情報をリストで保持
    public List<UnitVoiceManager> charaVoiceList = new List<UnitVoiceManager>();      //キャラクターのボイスリスト

    private List<string> assetNamesList = new List<string>();       //  ロードする各アセットの名前を格納しておくリスト
    private List<string> bundlePathList = new List<string>();           // ロードするバンドルのパスを格納しておくリスト

    // Use this for initialization
    void Awake()
    {
        bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Resource.AssetBundlesManager>.Instance;
        // StartPreloadAssetBundles reads wgMakeGetCharaData from this component, so an
        // InvestigationView must sit on the same GameObject.
        _InvestigationView = this.GetComponent<InvestigationView>();

        Instance = this;

    }

    /// <summary>
    /// プリロード開始
    /// シーン開始時に呼んでください。
    /// </summary>
    public void StartPreloadAssetBundles()
    {
        assetNamesList = new List<string>();
        bundlePathList = new List<string>();

        // Frees the sprite and voices from any earlier preload before new ones are requested.
        ReleaseImage();
        ReleaseVoice();

        //キャラスプライトの指定
        string assetName = "";
        string bundlePath = "";

        assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None,_InvestigationView.wgMakeGetCharaData.img);
        bundlePath = assetName;

        assetNamesList.Add(assetName);
        bundlePathList.Add(bundlePath);

        //ボイスの指定

        //ロビー、パーティ編成ボイスは必ず1つ以上持たせるようにしてます
        //1つ目のボイスをロビーボイスとして設定する
        // 「ボイス再生時は 最初の(0番目の) ボイスを再生してください 」と直接は関係ない機能ですが
        // 念のため伝えておきます

        assetName = VoiceDef.GetVoiceAssetBaseName(_InvestigationView.wgMakeGetCharaData.voice);    // aow_0034_0
        assetName += VoiceDef.VoiceClass._usualy_voice.ToString();    // aow_0034_0_lob007 (ロビーボイス１番目
        assetName = VoiceDef.ConvertAssetBaseName(assetName,0);   // cvvoice_aow_0034_0_lob007

        bundlePath = VoiceDef.GetVoiceRootPath(_InvestigationView.wgMakeGetCharaData.voice) + assetName;      //  Assets/Resources/Data/Voice/0/cvvoice_aow_0034_0

        // The voice entry must be added second, because IsPreloadFinished reads index 1 as the
        // voice and index 0 as the image.
        assetNamesList.Add(assetName);
        bundlePathList.Add(bundlePath);

        //ロードするバンドルを登録
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(),true);

    }

    /// <summary>
    /// プリロードが終わったかどうかの確認
    /// </summary>
    /// <returns></returns>
    public bool IsPreloadFinished()
    {
        Quarotor.Common.Resource.ABDef.LoadState loadState = bundleManager.UpdateLoadState();

        // Replaced on every poll, so the list stays empty until the call that sees Success fills
        // it.
        charaVoiceList = new List<UnitVoiceManager>();

        if (loadState == Quarotor.Common.Resource.ABDef.LoadState.Success)
        {
            //キャラクター画像
            int i = 0;
            deliCharaSprite = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];

            i++;

            // ボイス
            var uvm = new UnitVoiceManager();
            // Removes the usual-voice class text from the asset name, and the remainder is passed
            // to CreateVoiceDict as the base name.
            var tmp = assetNamesList[i].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), "");
            uvm.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[i]].Bundle, VoiceDef.VoiceClass._usualy_voice, tmp, 0);
            charaVoiceList.Add(uvm);                                                                 //      ボイスをリストに追加

            i++;

            // Called only after both LoaderList lookups above have been made.
            bundleManager.ReleaseLoaderList();
            return true;
        }

        // Any other load state returns false with no assets taken.
        return false;
    }

    /// <summary>
    /// キャラクター画像の解放
    /// </summary>
    public void ReleaseImage()
    {
        ReleaseImage(deliCharaSprite);
    }

    void ReleaseImage(Sprite sp)
    {
        if (sp != null)
        {
            Resources.UnloadAsset(sp.texture);
            // Clears the field whatever sprite was passed in, so GetObtainCharaSprite returns null
            // afterwards.
            deliCharaSprite = null;
        }
    }

    /// <summary>
    /// ボイスの解放
    /// </summary>
    public void ReleaseVoice()
    {
        ReleaseVoice(charaVoiceList);
    }

    /// <summary>
    /// Null entries are skipped, and the list itself is not cleared here.
    /// </summary>
    void ReleaseVoice(List<UnitVoiceManager> voiceList)
    {
        foreach (var v in voiceList)
        {
            if (v != null)
            {
                v.UnloadAllVoices();
            }
        }
    }

    public Sprite GetObtainCharaSprite() { return deliCharaSprite; }

    public AudioClip GetCharaVoice() { 
        AudioClip audio = null;
        if( charaVoiceList.Count > 0 )
        {
            // Only the first voice manager is used, and the join voice type is requested from it;
            // with an empty list the method returns null.
            return charaVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._join);
        }
        return audio;
    }
}
