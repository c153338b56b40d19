/*
 * Sets a UI Slider from current and maximum HP and, outside experience mode, tints its background
 * and fill by the percentage remaining, using colors from UnitCommonParams.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユニットリスト及び、情報ウィンドウ用のHPバー制御クラスです。
/// </summary>
public class HpBarCtrl : MonoBehaviour
{
  [SerializeField]
  private UnitCommonParams commonParams;

  private int _hp;
  private int _maxHp;

  /// <summary>
  /// 初期化処理です。
  /// </summary>
  void Start()
  {

  }
  void OnDestroy()
  {
    Resources.UnloadUnusedAssets();
  }

  // Update is called once per frame
  void Update()
  {

  }

  /// <summary>
  /// HP値を更新します
  /// </summary>
  public void HpVarUpdate()
  {
    Slider hpBarSlider = GetComponent<Slider>();
    hpBarSlider.value = _hp;
  }

  /// <summary>
  /// 最大HPを設定します。
  /// </summary>
  /// <param name="hp">現在のHP</param>
  /// <param name="maxHp">最大HP</param>
  public void setHp(int hp, int maxHp)
  {
    // Defaults to HP mode, so the bar is recolored.
    setHp(hp, maxHp, false);
  }

  /// <summary>
  /// HP、最大HPを設定します。
  /// バーがHPの割合を表しているためメモリの表示はありません。
  /// </summary>
  /// <param name="hp">現在のHP</param>
  /// <param name="maxHp">最大HP</param>
  /// <param name="isExp">経験値ゲージモード</param>
  public void setHp(int hp, int maxHp, bool isExp)
  {
    _hp = hp;
    _maxHp = maxHp;

    Slider hpBarSlider = GetComponent<Slider>();

    GameObject backgroundObj = transform.FindChild("Background").gameObject;
    Image background = backgroundObj.GetComponent<Image>();

    GameObject fillObj = transform.FindChild("FillArea/Fill").gameObject;
    Image fill = fillObj.GetComponent<Image>();

    // value is assigned before maxValue, so HpVarUpdate at the end re-applies _hp and the Slider's
    // clamping to the old range does not stick.
    hpBarSlider.value = _hp;
    hpBarSlider.maxValue = _maxHp;

    if (!isExp)
    {
      // colorFine stays for anything over 75. Integer division truncates: hp 51 of 200 gives 25,
      // which is colorBadlyDamaged, and hp 30 of 100 gives 30, which is colorHalfDamaged. maxHp
      // must be nonzero here.
      Color fillColor = commonParams.colorFine;
      // ％算出
      int percent = _hp * 100 / _maxHp;
      // 25以下→25~50→51~75→76~100を赤→黄色→青→緑にする
      if (percent <= 25)
      {
        fillColor = commonParams.colorBadlyDamaged;
      }
      else if (percent <= 50)
      {
        fillColor = commonParams.colorHalfDamaged;
      }
      else if (percent <= 75)
      {
        fillColor = commonParams.colorSlightDamaged;
      }

      // バーの色を変える
      background.color = fillColor;
      fill.color = fillColor;

    }

    // 更新
    HpVarUpdate();
  }
}
