/*
 * Drags the hex map with the left mouse button while a press on this object's collider is active,
 * moving the map by the pointer's world-space travel. Every new position, whether from dragging or
 * from SetMapCenter, is clamped by CheckLimit to the rectangle that CalcMoveLimit derives from the
 * map size in chips.
 */
using UnityEngine;

public class HexMapFlickMove : MonoBehaviour {

	private Vector3 clickStartPos = new Vector3();
	private Vector3 transStartPos = new Vector3();
	private bool isDragging = false;
	private Vector3 fixMousePos = new Vector3();

	protected GameObject env;

	private GameObject mapObj;

	private bool isOnPress = false;

	public static int MOVE_LIMIT_CHIP_W = 7;
	public static int MOVE_LIMIT_CHIP_H = 6;
	public static float MOVE_LIMIT_BASE_X = -0.8f;
	public static float MOVE_LIMIT_BASE_Y = -0.4f;
	public static float SHIP_SIZE_W = 0.81000006f;
	public static float SHIP_SIZE_H = 0.63f;

	public float limit_r; //X_max
	public float limit_l; //X_min
	public float limit_u; //Y_max
	public float limit_d; //Y_min

	// Use this for initialization
	void Start () {
		// mapObj is looked up only when the area select root exists; if it is not found, Update
		// returns at once.
		env = GameObject.Find("HexAreaSelect");
		if (env != null) {
			mapObj = GameObject.Find("PrfHexMap(Clone)");
		}
		isOnPress = false;
	}

	private void OnMouseDown()
	{
		isOnPress = true;
	}
	
	private void OnMouseUp()
	{
		isOnPress = false;
	}


	public void SetMapCenter(Vector3 hexPos) {
		var mapObj = GameObject.Find("PrfHexMap(Clone)");
		if(mapObj != null) {
			var _ctnPos = new Vector3(mapObj.transform.position.x - hexPos.x, mapObj.transform.position.y - hexPos.y, mapObj.transform.position.z);
			mapObj.transform.position = this.CheckLimit(_ctnPos);
		}
	}

	// Update is called once per frame
	void Update () {

		if (mapObj == null) {
			return;
		}

		if (!isOnPress) {
			return;
		}

		Vector3 worldClkPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);

		if (Input.GetMouseButtonDown(0)) { // 左クリックした時
			clickStartPos = worldClkPos;
			transStartPos = mapObj.transform.position;
			isDragging = true; // ドラッグ中を有効に
		}

		if (Input.GetMouseButtonUp(0)) { // 左クリックをやめた時
			isDragging = false; //ドラッグ中を無効に
		}

		
		
		if (isDragging) { // ドラッグ中なら
			// The map follows the pointer's world delta since the press: a map starting at (1,0)
			// with a click at (2,2) dragged to (3,1) moves to (2,-1) before clamping.
			fixMousePos = transStartPos + worldClkPos - clickStartPos;
			mapObj.transform.position = CheckLimit(fixMousePos);
		}
		else {
			
		}
	}


	public void CalcMoveLimit(int width, int height) {
		
		// For width 9 the spread is (9-7)*0.81/2 = 0.81, so x runs from -1.61 to 0.01; a width of
		// 7 or less pins x at -0.8. Height works the same way with 6 and 0.63.
		if (width <= MOVE_LIMIT_CHIP_W) {
			limit_r = MOVE_LIMIT_BASE_X;
			limit_l = MOVE_LIMIT_BASE_X;
		} else {
			limit_r = MOVE_LIMIT_BASE_X + (width - MOVE_LIMIT_CHIP_W) * SHIP_SIZE_W / 2f;
			limit_l = MOVE_LIMIT_BASE_X + -1 * ((width - MOVE_LIMIT_CHIP_W) * SHIP_SIZE_W / 2f);
		}

		if (height <= MOVE_LIMIT_CHIP_H) {
			limit_u = MOVE_LIMIT_BASE_Y;
			limit_d = MOVE_LIMIT_BASE_Y;
		} else {
			limit_u = MOVE_LIMIT_BASE_Y + (height - MOVE_LIMIT_CHIP_H) * SHIP_SIZE_H / 2f;
			limit_d = MOVE_LIMIT_BASE_Y + -1 * ((height - MOVE_LIMIT_CHIP_H) * SHIP_SIZE_H / 2f);
		}
	}

	/// <summary>
	/// Clamps only x and y into the current limits; z passes through unchanged.
	/// </summary>
	public Vector3 CheckLimit(Vector3 nowPos) {
		Vector3 limit_pos = nowPos;
		if (limit_pos.x < limit_l)
			limit_pos.x = limit_l;
		if (limit_pos.x > limit_r)
			limit_pos.x = limit_r;
		if (limit_pos.y < limit_d)
			limit_pos.y = limit_d;
		if (limit_pos.y > limit_u)
			limit_pos.y = limit_u;
		return limit_pos;
	}
}
