/*
 * Drives the combat camera rig: drag scrolling with inertia, wheel zoom, automatic following and
 * zooming toward a target, a vertical shake of the rig and a full-screen flash. The orthographic
 * size is kept between refCameraSize / MaxCameraSize and refCameraSize. After moves, the camera's
 * visible rectangle is clamped inside a BoxCollider whose size comes from the map and grows as the
 * view zooms out. SetBaseMapInfo has to run before scrolling or automatic moves, since those read
 * the map size and position. While a focus target is set or a forced zoom runs, ActionScroll does
 * nothing; the caller drives UpdateAutoCameraMove, UpdateShakeCamera and ChaseTarget frame by
 * frame.
 */
using UnityEngine;
using Quarotor.Foundation;

public class CombatCameraController : MonoBehaviour
{
    /// <summary>
    /// Pointer travel, in world units measured through Camera.main, that turns a press into a drag.
    /// </summary>
    private const float StartScrollDist = 0.05f;        // スクロール開始の長さ
    /// <summary>
    /// After release, scrollSpeed is multiplied by 0.9 each frame until its length is at most
    /// scrVertMinRate; a release speed of 0.1 stops after 31 frames.
    /// </summary>
    private const float scrVertDeceleration = 0.9f;     // スクロールの減速率
    private const float scrVertMinRate = 0.004f;        // スクロールが止まるスクロール速度
    /// <summary>
    /// A forced zoom snaps when within IgnoreSizeGap of its target size; following ends when a
    /// frame's step is shorter than IgnoreTargetGap.
    /// </summary>
    private const float IgnoreSizeGap = 0.01f;
    private const float IgnoreTargetGap = 0.001f;
    /// <summary>
    /// Value MaxCameraSize is reset to before raid scaling is applied.
    /// </summary>
    private const float MaxCameraSizeDefault = 3.0f;
    /// <summary>
    /// isReady is set on the first pressed frame so the next frame can measure pointer travel;
    /// isScroll is set once that travel exceeds StartScrollDist.
    /// </summary>
    private bool isReady;
    private bool isScroll;
    private Vector3 prevPosition;       // 最後記録したタッチ位置
    private Vector3 scrollSpeed;        // 上下移動量
    /// <summary>
    /// Rig local position taken at Start; the shake always returns the rig here.
    /// </summary>
    private Vector3 initPosition;
    private bool isShakeStart;
    private float waitShakeSeconds;
    private bool isFlash;
    private float waitFlashTime;
    [SerializeField]
    private Color flashColor;
    private CustomInputManager inputManager;
    private Camera castCamera;
    private BoxCollider limitCollider;
    /// <summary>
    /// Orthographic size at Awake and the widest zoom allowed; zoom ratios elsewhere are
    /// orthographicSize / refCameraSize.
    /// </summary>
    private float refCameraSize;        // カメラの高度
    private CombatHexMap refHexMap;     // 移動範囲取得用のマップ情報
    private Vector3 limitColBaseSize;   // 制限コライダーの基準サイズ
    private Rect limitColMarginRect;    // 制限コライダーのマージン距離
    private Vector3 cameraBottomLeft;   // カメラ左下
    private Vector3 cameraTopLeft;      // カメラ左上
    private Vector3 cameraBottomRight;  // カメラ右下
    private Vector3 cameraTopRight;     // カメラ右上
    /// <summary>
    /// Visible world width and height, refreshed by ForceLimitCameraPosition and read by
    /// CheckAutoCameraMoveEnd.
    /// </summary>
    public float cameraRangeWidth;      // カメラ幅
    public float cameraRangeHeight;     // カメラ高さ
    [SerializeField]
    private Transform focusTarget;      // 自動移動の際の注視ターゲット
    private Texture2D flashTexture;
    private float targetZoomSize;
    private bool isForceZooming;        // 自動ズーム中か
    private float shakeSeconds = 3.0f;  // シェイクを実行する時間
    private float shakeFreq = 4.0f;     // シェイクの周波数
    private float shakeAmp = 0.1f;      // シェイクの振幅
    [SerializeField]
    private float moveSmoothing = 5.0f; // 移動にかける時間
    [SerializeField]
    private float zoomSmoothing = 10.0f;// ズームにかける時間
    [SerializeField]
    private float forceChaseLimit = 0.05f;  // 無理くり追いかけを強制終了するポイント
    /// <summary>
    /// Zoom-in factor: refCameraSize 5 with MaxCameraSize 3 gives a smallest size of about 1.67.
    /// </summary>
    private float MaxCameraSize = 3.0f;
    /// <summary>
    /// Size saved by SetLimitedPinchOut for ResumePosition; it starts as the size at Awake.
    /// </summary>
    private float lastCamSize;      // ローカルカメラ退避用

    public Camera CastCamera { get { return castCamera; } }

    private void Awake()
    {
        inputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
        castCamera = GetComponentInChildren<Camera>();
        limitCollider = GetComponent<BoxCollider>();
        // Start copies refCameraSize into targetZoomSize, so this value must be read here first.
        refCameraSize = castCamera.orthographicSize;    //カメラサイズを参照
        lastCamSize = refCameraSize;
        limitColMarginRect = new Rect();
    }

    private void Start()
    {
        initPosition = transform.localPosition;
        targetZoomSize = refCameraSize;
        isForceZooming = false;
        isReady = false;
        // The flash texture is built once from the serialized flashColor.
        flashTexture = CreateFlashTexture(flashColor);
    }

    /// <summary>
    /// Takes the map's world size and margins for the limit collider. On raid maps, both the widest
    /// size and the zoom factor are multiplied by MapScale, so the widest size grows while the
    /// closest size stays the same. With refCameraSize 5 and scale 2, the range becomes 10/6 to 10.
    /// </summary>
    public void SetBaseMapInfo(CombatHexMap map)
    {
        refHexMap = map;
        limitColBaseSize = refHexMap.MapWorldSize;
        limitColMarginRect = refHexMap.MapWorldMargine;

        // レイド戦のマップサイズ適正化対応
        CombatGameData combatData = SingletonMonoBehaviour<AppData>.Instance.combatGameData;
        if (combatData.combatType == CombatDef.CombatMode.raid) {
            MaxCameraSize = MaxCameraSizeDefault;
            MaxCameraSize *= refHexMap.MapScale;
            refCameraSize *= refHexMap.MapScale;
        }
    }

    #region スクロール制御

    /// <summary>
    /// Handles one frame of manual input. It returns true while a drag is in progress and on the
    /// frame the drag is released; taps, idle frames, inertia frames and frames during an automatic
    /// move return false. Wheel zoom is applied every frame before the drag logic.
    /// </summary>
    public bool ActionScroll(bool isPointerIn)
    {
        // 自動移動中は動かさない
        if (isForceZooming || focusTarget != null) {
            return false;
        }

        // ホイール操作によるズーム
        castCamera.orthographicSize += SingletonMonoBehaviour<CustomInputManager>.Instance.GetWheelScroll();

        // ズームインしすぎ判定
        if (castCamera.orthographicSize < refCameraSize / MaxCameraSize) {
            // Clamp the wheel result to the allowed zoom range.
            castCamera.orthographicSize = refCameraSize / MaxCameraSize;
        }

        // 引きすぎ判定
        if (castCamera.orthographicSize > refCameraSize) {
            castCamera.orthographicSize = refCameraSize;
        }

        // 現在移動状態にない場合
        if (!isScroll && isPointerIn) {
            // A drag can only start while the first touch is in a state other than None or
            // Release.
            bool isScr = (inputManager.Touches[0].currentEvent != CustomInputManager.TouchState.None);
            isScr &= (inputManager.Touches[0].currentEvent != CustomInputManager.TouchState.Release);

            // 左クリックを押しているかどうかで、ドラッグされている判定にする。
            if (isScr) {
                Vector3 nowPosition = Camera.main.ScreenToWorldPoint(inputManager.Touches[0].touchPosition);

                if (!isReady) {
                    // 前回のタッチ位置を確認する。
                    isReady = true;
                } else if (Vector3.Distance(prevPosition, nowPosition) > StartScrollDist) {
                    // 前のタッチ位置と今のタッチ位置の差がスクロールの開始位置を超えたらドラッグ開始判定。
                    isScroll = true;
                    isReady = false;
                }
                prevPosition = nowPosition;
            }
        }

        // ドラッグ判定が出ていない場合、処理を終了する。
        if (!isScroll && isReady) {
            // Pressed and released without moving far enough counts as a tap: the reference point
            // is dropped and nothing else runs this frame.
            if (inputManager.Touches[0].currentEvent == CustomInputManager.TouchState.Release
                || inputManager.Touches[0].currentEvent == CustomInputManager.TouchState.None) {
                isReady = false;
                return false;
            }
        }

        // ドラッグ操作
        if (isScroll) {

            // マウスカーソルドラッグ量とスクロールvectorを計算する。
            Vector3 inputWorldPos = Camera.main.ScreenToWorldPoint(inputManager.Touches[0].touchPosition);
            // 前回のタッチ位置と今回のタッチ位置の差分をスクロール量とする。
            scrollSpeed = prevPosition - inputWorldPos;
            // scrollSpeed holds the last frame's delta so that, after release, it carries on as
            // inertia.
            prevPosition = inputWorldPos;

            // 左クリック終了でドラッグを解除する。
            if (inputManager.Touches[0].currentEvent == CustomInputManager.TouchState.Release) {
                isScroll = false;
                // The release frame returns before moving or clamping; the inertia branch uses the
                // stored scrollSpeed from the next frame on.
                return true;
            }

            // カメラを移動する
            CalcScroll(scrollSpeed);
        }

        // ドラッグ操作中では無い。
        if (!isScroll && scrollSpeed != Vector3.zero) {
            // ドラッグしてからスクロールの速度を減速する。
            scrollSpeed *= scrVertDeceleration;

            // スクロールの計算ができない場合
            if (!CalcScroll(scrollSpeed)) {
                scrollSpeed = Vector3.zero;
            }

            // スクロールが止まるスクロール速度を下回った場合は停止する。
            if (Mathf.Abs(scrollSpeed.magnitude) <= scrVertMinRate) {
                scrollSpeed = Vector3.zero;
            }
        }

        // The collider is resized first because the clamp reads its size and center for the
        // current zoom.
        UpdateColliderRect();
        ForceLimitCameraPosition();

        return isScroll;
    }

    // カメラ移動を計算する
    bool CalcScroll(Vector3 vertMoveAmount)
    {
        // カメラ高度割合を求める
        float cameraHeightRate = castCamera.orthographicSize / refCameraSize;

        // カメラが移動した先の座標を求める
        Vector3 camPos = castCamera.transform.localPosition;
        // The move is scaled by half the zoom ratio: at full zoom-out, a delta of 0.2 moves 0.1;
        // at ratio 0.5 it moves 0.05.
        castCamera.transform.localPosition = camPos + (vertMoveAmount * (cameraHeightRate / 2.0f));

        return true;
    }

    // 移動領域コライダーのサイズを調整する
    private void UpdateColliderRect()
    {
        // 視点の高さに合わせて移動範囲を調整する
        float cameraHeightRate = castCamera.orthographicSize / refCameraSize;

        // 基準のサイズからマージンを適応した分の大きさに変更する
        Vector3 size = limitColBaseSize;
        // Margins scale with the zoom ratio: at ratio 1 the full margins are added, at ratio 0.5
        // half of them.
        size.x += (limitColMarginRect.xMin + limitColMarginRect.xMax) * cameraHeightRate;
        size.y += (limitColMarginRect.yMin + limitColMarginRect.yMax) * cameraHeightRate;
        limitCollider.size = size;

        // コライダーの中心点をずらす
        Vector3 center = Vector3.zero;
        // The center moves by half of (yMax − yMin) times (1 − ratio), so it is 0 when fully
        // zoomed out; with yMin 1, yMax 3 and ratio 0.5 it is 0.5.
        center.y = -limitColMarginRect.yMin + limitColMarginRect.yMax;
        center.y *= 1.0f - cameraHeightRate;
        center.y /= 2.0f;
        limitCollider.center = center;
    }
    #endregion

    #region 自動カメラ処理

    /// <summary>
    /// Eases the camera toward a point above focusTarget and drops the target once a step is
    /// shorter than IgnoreTargetGap; isSkip jumps straight to the point.
    /// </summary>
    private void UpdateFollowTarget(bool isSkip)
    {
        if (focusTarget == null) {
            return;
        }

        Vector3 target = Vector3.zero;
        target.x = focusTarget.position.x;
        target.z = transform.position.z;

        // 注視対象座標
        Vector3 focusPos = focusTarget.position;
        // x is zeroed on both points so the distance below is measured in the y–z plane only.
        focusPos.x = 0.0f;

        // 現在のカメラ座標
        Vector3 nowCameraPos = castCamera.transform.position;
        nowCameraPos.x = 0.0f;

        // カメラ座標と注視対象座標の距離
        float toFocal = Vector3.Distance(focusPos, nowCameraPos);
        // カメラと注視対象のz座標誠差
        float focalGapZ = focusPos.z - nowCameraPos.z;

        // 数値は45度
        target.y = Mathf.Sqrt((Mathf.Pow(toFocal, 2) + Mathf.Pow(focalGapZ, 2)) - (2 * toFocal * focalGapZ * Mathf.Cos(-Mathf.PI / 4.0f)));
        // The square root is the law of cosines with sides toFocal and focalGapZ and 45° between
        // them; the map's height times cos 45° is then added.
        target.y += refHexMap.transform.position.y * Mathf.Cos(-Mathf.PI / 4.0f);

        // Lerp covers a fixed share of the remaining distance each frame: moveSmoothing 5 at 60
        // fps is about 0.083 of it.
        Vector3 camMovePos = Vector3.Lerp(castCamera.transform.position, target, moveSmoothing * Time.deltaTime);
        if (isSkip) {
            camMovePos = target;
        }

        // 距離が一定以下になったら、強制移動にしてカメラとの相対座標を一致させる。
        if (Vector3.Distance(camMovePos, castCamera.transform.position) < IgnoreTargetGap) {
            camMovePos = target;
            focusTarget = null;
        }

        castCamera.transform.position = camMovePos;

        Vector3 empty = castCamera.transform.localPosition;
        castCamera.transform.localPosition = empty;
    }

    // 強制スクロール
    private void ForceLimitCameraPosition()
    {
        Vector3 empty = castCamera.transform.localPosition;
        Vector3 pos;
        float tempX = 0.0f;
        float tempY = 0.0f;

        // ビューポート座標をワールド座標に変換して、カメラの可視領域を算出する
        cameraBottomLeft = castCamera.ViewportToWorldPoint(new Vector3(castCamera.rect.xMin, castCamera.rect.yMin, 0));
        cameraTopRight = castCamera.ViewportToWorldPoint(new Vector3(castCamera.rect.xMax, castCamera.rect.yMax, 0));
        cameraTopLeft = new Vector3(cameraBottomLeft.x, cameraTopRight.y, cameraBottomLeft.z);
        cameraBottomRight = new Vector3(cameraTopRight.x, cameraBottomLeft.y, cameraTopRight.z);

        // Width and height of the visible area in world units, kept for CheckAutoCameraMoveEnd.
        cameraRangeWidth = Vector3.Distance(cameraBottomLeft, cameraBottomRight);
        cameraRangeHeight = Vector3.Distance(cameraBottomLeft, cameraTopLeft);

        // カメラの可視領域がコライダーからはみ出ないようにする。
        float minX = (-limitCollider.size.x / 2.0f) + cameraRangeWidth / 2.0f;
        float maxX = limitCollider.size.x / 2.0f - cameraRangeWidth / 2.0f;
        float minY = (-limitCollider.size.y / 2.0f - limitCollider.center.y) + cameraRangeHeight / 2.0f;
        float maxY = limitCollider.size.y / 2.0f - limitCollider.center.y - cameraRangeHeight / 2.0f;

        // The local position is clamped so half the view fits inside each side of the collider,
        // with the y limits shifted by the collider center. With a collider 20 wide and a view 8
        // wide, x stays within -6 to 6.
        tempX = Mathf.Clamp(empty.x, minX, maxX);
        tempY = Mathf.Clamp(empty.y, minY, maxY);

        pos = new Vector3(tempX, tempY, castCamera.transform.localPosition.z);
        castCamera.transform.localPosition = pos;
    }

    // 自動カメラ移動が終了しているか判定する。
    private bool CheckAutoCameraMoveEnd()
    {
        // forceでのズーム処理中は終わらない
        if (isForceZooming) {
            return false;
        }

        // ターゲットがない場合は終了扱い
        if (focusTarget == null) {
            return true;
        }

        // ターゲットに向かっている場合
        Vector3 empty = castCamera.transform.localPosition;
        // An axis counts as finished when the camera sits on or past its clamp limit, using the
        // same limits as ForceLimitCameraPosition.
        float minX = (-limitCollider.size.x / 2.0f) + cameraRangeWidth / 2.0f;
        float maxX = limitCollider.size.x / 2.0f - cameraRangeWidth / 2.0f;
        bool isEndX = (empty.x <= minX || empty.x >= maxX);

        float minY = (-limitCollider.size.y / 2.0f - limitCollider.center.y) + cameraRangeHeight / 2.0f;
        float maxY = limitCollider.size.y / 2.0f - limitCollider.center.y - cameraRangeHeight / 2.0f;
        bool isEndY = (empty.y <= minY || empty.y >= maxY);

        // まだ完了していない場合はfalse
        if (!isEndX && !isEndY) {
            return false;
        }

        // XとYの移動が両方完了していたら終了扱い
        if (isEndX && isEndY) {
            focusTarget = null;
            return true;
        }

        // 片方だけ移動中 -> 定期移動は終わらない想定
        Vector3 target = Vector3.zero;
        // With only one axis pinned, the next follow step is recomputed as in UpdateFollowTarget;
        // the move ends when the free axis would move less than IgnoreTargetGap.
        target.x = focusTarget.position.x;
        target.z = transform.position.z;

        // 注視対象座標
        Vector3 focusPos = focusTarget.position;
        focusPos.x = 0.0f;

        // 現在のカメラ座標
        Vector3 nowCameraPos = castCamera.transform.position;
        nowCameraPos.x = 0.0f;

        // カメラ座標と注視対象座標の距離
        float toFocal = Vector3.Distance(focusPos, nowCameraPos);
        // カメラと注視対象のz座標誠差
        float focalGapZ = focusPos.z - nowCameraPos.z;

        // 数値は45度
        target.y = Mathf.Sqrt((Mathf.Pow(toFocal, 2) + Mathf.Pow(focalGapZ, 2)) - (2 * toFocal * focalGapZ * Mathf.Cos(-Mathf.PI / 4.0f)));
        target.y += refHexMap.transform.position.y * Mathf.Cos(-Mathf.PI / 4.0f);

        Vector3 camMovePos = Vector3.Lerp(castCamera.transform.position, target, moveSmoothing * Time.deltaTime);

        // 横移動していたら、yが一定以下になったらX値はもう見ない
        if (isEndX) {
            if (Mathf.Abs(camMovePos.y - castCamera.transform.position.y) < IgnoreTargetGap) {
                focusTarget = null;
                return true;
            }
        }

        // 縦移動していたら、Xが一定以下になったらY値はもう見ない
        if (isEndY) {
            if (Mathf.Abs(camMovePos.x - castCamera.transform.position.x) < IgnoreTargetGap) {
                focusTarget = null;
                return true;
            }
        }

        return false;
    }

    // ズーム処理
    public void UpdateForceZoom(bool isSkip)
    {
        if (!isForceZooming) {
            return;
        }

        // スキップ時は即座に目標サイズにする
        if (isSkip) {
            castCamera.orthographicSize = targetZoomSize;
            isForceZooming = false;
            return;
        }

        // Eases the size by a share of the gap each frame: going from 5 toward 2.5 with
        // zoomSmoothing 10 and a 0.016 s frame, t is 0.16 and the size becomes 4.6.
        float zoomValue = Mathf.Lerp(castCamera.orthographicSize, targetZoomSize, zoomSmoothing * Time.deltaTime);
        castCamera.orthographicSize = zoomValue;

        // 一定容量以上進んだらズーム終了
        if (Mathf.Abs(targetZoomSize - castCamera.orthographicSize) <= IgnoreSizeGap) {
            castCamera.orthographicSize = targetZoomSize;
            isForceZooming = false;
        }
    }
    /// <summary>
    /// 特定ターゲットに向けて強制スクロールを実行する
    /// </summary>
    /// <param name="target">スクロール目標transform</param>
    public void ChaseTarget(Transform target)
    {
        // Does one frame of chasing without touching focusTarget, so the caller repeats it until
        // the camera arrives. It snaps once a step is shorter than forceChaseLimit, then clamps to
        // the collider without resizing it.
        Vector3 targetPos = Vector3.zero;
        targetPos.x = target.position.x;
        targetPos.z = transform.position.z;

        // 注視対象座標
        Vector3 focusPos = target.position;
        focusPos.x = 0.0f;

        // 現在のカメラ座標
        Vector3 nowCameraPos = castCamera.transform.position;
        nowCameraPos.x = 0.0f;

        // カメラ座標と注視対象座標の距離
        float toFocal = Vector3.Distance(focusPos, nowCameraPos);
        // カメラと注視対象のz座標誠差
        float focalGapZ = focusPos.z - nowCameraPos.z;

        // 数値は45度
        targetPos.y = Mathf.Sqrt((Mathf.Pow(toFocal, 2) + Mathf.Pow(focalGapZ, 2)) - (2 * toFocal * focalGapZ * Mathf.Cos(-Mathf.PI / 4.0f)));
        targetPos.y += refHexMap.transform.position.y * Mathf.Cos(-Mathf.PI / 4.0f);

        Vector3 camMovePos = Vector3.Lerp(castCamera.transform.position, targetPos, moveSmoothing * Time.deltaTime);

        // 距離が一定以下になったら、強制移動にしてカメラとの相対座標を一致させる。
        if (Vector3.Distance(camMovePos, castCamera.transform.position) < forceChaseLimit) {
            camMovePos = targetPos;
        }

        castCamera.transform.position = camMovePos;

        Vector3 empty = castCamera.transform.localPosition;
        castCamera.transform.localPosition = empty;
        ForceLimitCameraPosition();
    }

    /// <summary>
    /// カメラの自動追従を目標地点に合わせて行う。
    /// </summary>
    /// <param name="target">目標地点のtransform</param>
    public void SetTarget(Transform target)
    {
        // Following happens only while UpdateAutoCameraMove runs; a set target also blocks
        // ActionScroll.
        focusTarget = target;
    }

    /// <summary>
    /// カメラの自動追従を解除する。
    /// </summary>
    public void RemoveTarget()
    {
        focusTarget = null;
    }

    /// <summary>
    /// 移動とズームを目標地点に合わせて行う。
    /// </summary>
    /// <param name="target">目標地点のtransform</param>
    /// <param name="size">カメラにうつしたい大きさの割合</param>
    public void SetTargetAndZoom(Transform target, float size)
    {
        isForceZooming = true;
        focusTarget = target;
        // size is how much larger the target should appear: size 2 with refCameraSize 5 gives 2.5,
        // and size 0.5 gives 10, which is clamped to 5. A size of 0 yields infinity, which the
        // upper clamp turns into refCameraSize.
        targetZoomSize = 1 / size * refCameraSize;

        // ズームインしすぎ判定
        if (targetZoomSize < refCameraSize / MaxCameraSize) {
            targetZoomSize = refCameraSize / MaxCameraSize;
        }

        // 引きすぎ判定
        if (targetZoomSize > refCameraSize) {
            targetZoomSize = refCameraSize;
        }
    }

    /// <summary>
    /// カメラを元のズームに戻す
    /// </summary>
    public void SetPinchOut()
    {
        isForceZooming = true;
        // Zooms back to the widest size without following anything.
        focusTarget = null;
        targetZoomSize = refCameraSize;
    }

    /// <summary>
    /// 特殊演出用の、カメラズーム値を保存しながら元に戻す
    /// </summary>
    public void SetLimitedPinchOut()
    {
        // The current size is saved before zooming out so ResumePosition can return to it.
        lastCamSize = castCamera.orthographicSize;
        isForceZooming = true;
        focusTarget = null;
        targetZoomSize = refCameraSize;
    }

    /// <summary>
    /// 特殊演出用のカメラズーム値に戻す
    /// </summary>
    public void ResumePosition(Transform target)
    {
        isForceZooming = true;
        focusTarget = target;
        // Without an earlier SetLimitedPinchOut, this is the size from Awake.
        targetZoomSize = lastCamSize;

        // ズームインしすぎ判定
        if (targetZoomSize < refCameraSize / MaxCameraSize) {
            targetZoomSize = refCameraSize / MaxCameraSize;
        }

        // 引きすぎ判定
        if (targetZoomSize > refCameraSize) {
            targetZoomSize = refCameraSize;
        }
    }

    /// <summary>
    /// 自動カメラ移動を行う。
    /// </summary>
    /// <returns>移動が終了していればtrue</returns>
    public bool UpdateAutoCameraMove(bool isSkip)
    {
        // Order matters: the zoom changes the ratio the collider uses, the clamp reads the resized
        // collider, and the end check reads the view size the clamp just measured.
        UpdateFollowTarget(isSkip);
        UpdateForceZoom(isSkip);
        UpdateColliderRect();
        ForceLimitCameraPosition();
        return CheckAutoCameraMoveEnd();
    }

    #endregion

    #region カメラ演出
    /// <summary>
    /// カメラを振動させる処理の呼び出し
    /// </summary>
    /// <param name="seconds">振動時間</param>
    /// <param name="amp">振動の幅</param>
    /// <param name="freq">振動の周期</param>
    public void StartShakeCamera(float seconds, float amp, float freq)
    {
        waitShakeSeconds = 0;
        shakeSeconds = seconds;
        shakeAmp = amp;
        shakeFreq = freq;

        // カメラの位置を初期の位置に戻しておく(振れたカメラの位置を戻すため)
        transform.localPosition = initPosition;
        isShakeStart = true;
    }

    /// <summary>
    /// カメラを振動処理
    /// </summary>
    public bool UpdateShakeCamera()
    {
        // 振動処理の中でない場合は何もせずリターンする
        if (!isShakeStart) {
            return false;
        }

        waitShakeSeconds += Time.deltaTime;

        // 振動終了判定
        if (waitShakeSeconds > shakeSeconds) {
            isShakeStart = false;
            waitShakeSeconds = 0;

            // カメラの位置を初期の位置に戻しておく(振れたカメラの位置を戻すため)
            transform.localPosition = initPosition;
            // Returns true only on the frame the shake ends.
            return true;
        }

        // Time is normalised to 0–1, so freq counts whole cycles over the entire shake: freq 4
        // gives four up-down cycles whether the shake lasts 3 s or 1 s.
        float time = waitShakeSeconds / shakeSeconds;

        float timeVal = Mathf.Sin(shakeFreq * (2 * Mathf.PI) * time);
        // 縦方向揺れ
        transform.localPosition = initPosition;
        // Translate works in the rig's own space by default, so the offset runs along its local up
        // axis with amplitude shakeAmp.
        transform.Translate(0, shakeAmp * timeVal, 0);

        return false;
    }

    public void StartFlashCamera()
    {
        // OnGUI advances this timer and draws the flash; calling this again restarts the timer
        // from zero.
        waitFlashTime = 0.0f;
        isFlash = true;
    }

    private Texture2D CreateFlashTexture(Color pixelColor)
    {
        // A small solid texture in flashColor, stretched over the whole screen when drawn.
        Texture2D texture = new Texture2D(4, 4);
        for (int v = 0; v <= 4; ++v) {
            for (int u = 0; u <= 4; ++u) {
                texture.SetPixel(u, v, pixelColor);
            }
        }
        texture.Apply();

        return texture;
    }

    void OnGUI()
    {
        if (isFlash) {
            float time = waitFlashTime;
            waitFlashTime += Time.deltaTime;

            // The flash shows between 0.25 and 0.30 s and between 0.65 and 0.75 s after it starts;
            // the effect ends after 1 s.
            bool isVisible = (0.25f < time && time < 0.30f);
            isVisible |= (0.65f < time && time < 0.75f);
            if (time > 1.0f) {
                isFlash = false;
            }

            if (isVisible) {
                // Alpha blending is on, so the alpha of flashColor sets how opaque the flash is.
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), flashTexture, ScaleMode.StretchToFill, true);
            }
        }
    }

    #endregion
}
