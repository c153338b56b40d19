using UnityEngine;

[System.Serializable]
public class UnitCommonParams : ScriptableObject
{
    /// <summary>
    /// 正常状態を表す色。
    /// </summary>
    public Color colorFine = new Color(66f / 255f, 183f / 255f, 44f / 255f);
    /// <summary>
    /// 小破状態を表す色。
    /// </summary>
    public Color colorSlightDamaged = new Color(0f / 255f, 179f / 255f, 172f / 255f);
    /// <summary>
    /// 中破状態を表す色。
    /// </summary>
    public Color colorHalfDamaged = new Color(255f / 255f, 86f / 255f, 0f / 255f);
    /// <summary>
    /// 大破状態を表す色。
    /// </summary>
    public Color colorBadlyDamaged = new Color(240f / 255f, 0f / 255f, 0f / 255f);
}
