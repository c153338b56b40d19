/*
 * Plays a repair line animation state by effect number. For the two completion effects it watches
 * that state each frame until it ends, then tells the parent RLRepairLine to release the line.
 * Start effects also trigger the arm sound through the line's view. Only one completion is awaited
 * at a time, and a later completion replaces the awaited state name.
 */
using UnityEngine;

/// <summary>
/// 修理ラインの演出を動かす
/// 解放済みライン(PurchasedLine)のオブジェクトに付いていて、RLRepairLineから演出番号を受け取る
/// </summary>
public class RLLineMove : MonoBehaviour
{
    // 演出番号ごとのアニメーションのステート名
    static readonly string[] LineAnimState = {
        "Idle",             // 0 待機
        "RepairStart",      // 1 修理開始（ユニットがラインに入る）
        "Repairing",        // 2 修理中（画面を開いた時に修理中だった）
        "RepairEnd",        // 3 修理完了（ユニットがラインを出る）
        "FastRepair",       // 4 高速修復
        "FastRepairEnd",    // 5 高速修復完了（ユニットがラインを出る）
    };

    /// <summary>
    /// Indices into LineAnimState; 0 (Idle) and 2 (Repairing) need no extra handling.
    /// </summary>
    const int AnimRepairStart = 1;
    const int AnimRepairEnd = 3;
    const int AnimFastRepair = 4;
    const int AnimFastRepairEnd = 5;

    // 完了演出が終わるのを待っている
    private bool isEndWait = false;
    private string endStateName;

    private Animator refAnim;
    public Animator LineAnim{
        get{
            if (refAnim == null) {
                refAnim = GetComponent<Animator> ();
            }
            return refAnim;
        }
    }

    private RLRepairLine refRepairLine;
    public RLRepairLine RepairLine{
        get{
            if (refRepairLine == null) {
                // The RLRepairLine is expected on the parent object.
                refRepairLine = transform.parent.GetComponent<RLRepairLine> ();
            }
            return refRepairLine;
        }
    }

    /// <summary>
    /// ラインの演出を開始する
    /// </summary>
    /// <param name="animNo">1:修理開始 2:修理中 3:修理完了 4:高速修復 5:高速修復完了</param>
    public void StartLineAnim (int animNo)
    {
        // animNo indexes LineAnimState directly, so it must be from 0 to 5.
        LineAnim.Play (LineAnimState [animNo]);

        switch (animNo) {
            case AnimRepairStart:
            case AnimFastRepair:
                // ロボットアームが動き出す
                RepairLine.LineView.SetArmSE ();
                break;
            case AnimRepairEnd:
            case AnimFastRepairEnd:
                isEndWait = true;
                endStateName = LineAnimState [animNo];
                break;
        }
    }

    void Update ()
    {
        // 完了演出が終わったらユニットをラインから出す
        if (!isEndWait) {
            return;
        }
        AnimatorStateInfo stateInfo = LineAnim.GetCurrentAnimatorStateInfo (0);
        // normalizedTime reaches 1 at the end of one play of the state. The name check keeps any
        // other state, such as the one still playing before Play takes effect, from ending the
        // wait.
        if (stateInfo.IsName (endStateName) && stateInfo.normalizedTime >= 1.0f) {
            // The flag is cleared first so ReleaceLine runs once per completion.
            isEndWait = false;
            RepairLine.ReleaceLine ();
        }
    }
}
