/*
 * Shows a two-ring target marker tinted by marker type. Show picks one colour for both rings and
 * makes them visible, Hide turns them off, and Update spins the rings in opposite directions only
 * while they are visible. Awake finds the two child renderers, caches the outer ring's starting
 * material and the built-in sprite default material, then hides the marker, so Show and
 * SetMaterialChange can be used from the first frame. SetMaterialChange swaps the outer ring
 * between these two cached materials.
 */
using UnityEngine;

public class TargetMarker : MonoBehaviour
{
    // 標的の種類
    public enum MarkerType
    {
        Attackabale,   // 攻撃可
        Releasable,   // 解除可
        Captureble,    // 拠点制圧
    }
    
    /// <summary>
    /// Mirrors the enabled state of both renderers and is set only through SetVisible; Update
    /// returns early while it is false.
    /// </summary>
    private bool isVisible = false;
    
    private SpriteRenderer imgOutCircle = null;
    private SpriteRenderer imgInCircle = null;
    
    private Material defaultShaderMaterial = null;      // デフォルトシェーダのマテリアル
    private Material additiveShaderMaterial = null;     // 加算シェーダのマテリアル
    private bool currentFocus = false;                  // 現在セットされているマテリアルがフォーカス時のものか

    [SerializeField]
    private Color attackableColor = Color.red;
    [SerializeField]
    private Color releasableColor = Color.blue;
    [SerializeField]
    private Color capturableColor = Color.green;
    
    public float aRoundTime = 2.0f;

    void Awake()
    {
        // Both child objects must exist under these exact names with a SpriteRenderer, since the
        // results are used without checks.
        imgOutCircle = transform.FindChild("imgOutCircle").GetComponent<SpriteRenderer>();
        imgInCircle = transform.FindChild("imgInCircle").GetComponent<SpriteRenderer>();
        // デフォルトシェーダのマテリアルを読み込んでおく
        defaultShaderMaterial = Resources.GetBuiltinResource(typeof(Material),"Sprites-Default.mat") as Material;
        // 加算シェーダのマテリアルを保持しておく
        additiveShaderMaterial = imgOutCircle.material;
        
        // Starts unfocused, so the first SetMaterialChange(true) swaps in the default material,
        // while a call with false is ignored as a no-op.
        currentFocus = false;
        Hide();
    }
    
    void Update()
    {
        if(isVisible == false) return;
        
        // 回転係数
        float rotRate = 360.0f / aRoundTime;
        // 角度
        float z = imgOutCircle.transform.localEulerAngles.z + (rotRate * Time.deltaTime);
        if (z > 360.0f) {
            z -= 360.0f;
        }
        Vector3 eulerAngles = new Vector3(0f, 0f, z);
        imgOutCircle.transform.localEulerAngles = eulerAngles;

        // 内側の○は回転方向を逆にする
        z = imgInCircle.transform.localEulerAngles.z + (rotRate * Time.deltaTime);
        if (z > 360.0f) {
            z -= 360.0f;
        }
        // The inner ring takes the negated outer angle, so both rings turn at the same rate in
        // opposite directions.
        imgInCircle.transform.localEulerAngles = -eulerAngles;
    }
    
    // 標的アイコンの表示
    public void Show(MarkerType type)
    {
        // A type with no case leaves the ring colours as they were but still shows the marker.
        switch(type)
        {
            case MarkerType.Attackabale: 
                this.imgOutCircle.color = this.attackableColor;
                this.imgInCircle.color = this.attackableColor;
                break;
            case MarkerType.Releasable:
                this.imgOutCircle.color = this.releasableColor;
                this.imgInCircle.color = this.releasableColor;
                break;
            case MarkerType.Captureble:
                this.imgOutCircle.color = this.capturableColor;
                this.imgInCircle.color = this.capturableColor;
                break;
        }
        
        SetVisible(true);
    }
    
    // 標的アイコンの非表示
    public void Hide()
    {
        SetVisible(false);  
    }
    
    // 表示状態を指定
    private void SetVisible(bool _isVisible)
    {
        isVisible = _isVisible;
        imgOutCircle.enabled = _isVisible;
        imgInCircle.enabled = _isVisible;
    }   

    // シェーダの状態を切り替える
    public void SetMaterialChange(bool isFoucus)
    {
        // 指定した状態值現在セットされているマテリアルの状態が一緒であれば処理しない
        if(isFoucus == currentFocus)
            return;
            
        currentFocus = isFoucus;
        
        if(currentFocus)
        {
            // カレントのフォーカスが false だったので、デフォルトシェーダのマテリアルに変更する
            imgOutCircle.material = this.defaultShaderMaterial;
        }
        else
        {
            // カレントのフォーカスが true だったので、加算シェーダのマテリアルに変更する
            imgOutCircle.material = this.additiveShaderMaterial;
        }
    }
}
