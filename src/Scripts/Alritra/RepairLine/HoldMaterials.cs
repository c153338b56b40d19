/// <summary>
/// 所持資源(燃料・弾薬・鋼材)
/// </summary>
public class HoldMaterials : Mat {
}
