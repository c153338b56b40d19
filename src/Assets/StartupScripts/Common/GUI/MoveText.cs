/*
 * Scrolls a UI Text sideways inside its area, like a ticker. Start anchors the text to one side,
 * chosen by isRightMove, and places it at startPos. SetStringAndStartMove sets the string, widens
 * the text by its character count and computes movedPos, the x at which the text jumps back to
 * startPos. While IsMove is true, Update moves the text each frame by Dir times MoveSpeed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveText : MonoBehaviour {

	[SerializeField]
	private Text dispText;

	public Text DispText{
		get{
			if(dispText == null){
				dispText = GetComponentInChildren<Text>();
			}
			return dispText;
		}
	}

	private RectTransform dispTextRT;
	public RectTransform DispTextRT{
		get{
			if(dispTextRT == null){
				dispTextRT = DispText.GetComponent<RectTransform>();
			}
			return dispTextRT;
		}
	}

	/// <summary>
	/// Fixed width per character that is used to size the text; the glyphs are not measured.
	/// </summary>
	[SerializeField]
	private int wordSize = 35;

	public int WordSize{
		get{
			return wordSize;
		}
	}

	private bool isMove;

	public bool IsMove{
		get{
			return isMove;
		}
		set{
			isMove = value;
		}
	}

	[SerializeField]
	private float moveSpeed;

	public float MoveSpeed{
		get{
			return moveSpeed;
		}
		set{
			moveSpeed = value;
		}
	}

	[SerializeField]
	private RectTransform dispArea;

	public RectTransform DispArea{
		get{
			if(dispArea == null){
				dispArea = GetComponent<RectTransform>();
			}
			return dispArea;
		}
	}


	private Vector3 startPos = Vector3.zero;
	private Vector3 movedPos = Vector3.zero;

	private float adj = 10f;


	[SerializeField]
	private bool isRightMove;
	/// <summary>
	/// +1 moves toward positive x and -1 toward negative x. The same sign is applied to the wrap
	/// point in CountString.
	/// </summary>
	public int Dir{
		get{
			if(isRightMove){
				return 1;
			}else{
				return -1;
			}
		}
	}

	// Use this for initialization
	void Start () {
		// Right movers are anchored to the left edge with the pivot on the text's right side. Left
		// movers are anchored to the right edge with the pivot on the left side.
		if(isRightMove){
			DispTextRT.anchorMax = new Vector2(0,0.5f);
			DispTextRT.anchorMin = new Vector2(0,0.5f);
			DispTextRT.pivot = new Vector2(1,0.5f);
			Vector3 localPos = (DispText.transform as RectTransform).localPosition;
			startPos = new Vector3(DispArea.sizeDelta.x + adj, localPos.y,0);
		}else{
			DispTextRT.anchorMax = new Vector2(1,0.5f);
			DispTextRT.anchorMin = new Vector2(1,0.5f);
			DispTextRT.pivot = new Vector2(0,0.5f);
			Vector3 localPos = (DispText.transform as RectTransform).localPosition;
			startPos = new Vector3(DispArea.sizeDelta.x/2 + adj, localPos.y,0);
		}
		DispTextRT.transform.localPosition = startPos;
	}
	
	// Update is called once per frame
	void Update () {
		if(!IsMove)return;
		
		TextMove();
		
	}

	private void TextMove(){

		// Scaling by Time.deltaTime keeps MoveSpeed in units per second, whatever the frame rate.
		DispText.transform.Translate(Dir *MoveSpeed * Time.deltaTime,0,0);

		if(isRightMove){
			if(DispText.transform.localPosition.x > movedPos.x){
				SetStartPos();
			}
		}else{
			if(DispText.transform.localPosition.x < movedPos.x){
				SetStartPos();
			}
		}

	}

	private void CountString(string str){

		DispText.text = str;

		float xSize = str.Length * WordSize ;
		float ySize = DispText.rectTransform.sizeDelta.y;
		
		DispText.rectTransform.sizeDelta = new Vector2(xSize,ySize);

		// Example: 5 characters at 35 give an xSize of 175. With an area 400 wide, the wrap point
		// is (175 + 200) * Dir, which is 375 or -375.
		float xPos = (xSize + DispArea.sizeDelta.x/2) * Dir;
		movedPos = new Vector3(xPos, ySize,0);


	}

	public void SetStringAndStartMove(string str){
		CountString(str);
		StartMove();
	}

	public void SetStringAndStartMove(string str,Color color){
		SetStringAndStartMove(str);
		SetTxtColor(color);
	}

	public void SetTxtColor(Color color){
		DispText.color = color;
	}

	public void StartMove(){
		IsMove = true;
	}

	public void StopMove(){
		IsMove = false;
	}

	public void SetStartPos(){
		DispText.transform.localPosition = startPos;
	}

	/// <summary>
	/// Resetting before stopping leaves the text at its starting edge for the next StartMove.
	/// </summary>
	public void HideText(){
		SetStartPos();
		StopMove();
	}
}
