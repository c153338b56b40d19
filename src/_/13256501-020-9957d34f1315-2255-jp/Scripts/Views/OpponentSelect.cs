/*
 * Runs the opponent-selection window. CreateOpponentList instantiates the scroll-list prefab under
 * Canvas, scrolled to the top with clamped movement. It fills the list with OpponentNode rows from
 * ManeuverView's sorted opponentListData. Rows report a choice through ActionSelBtn, which writes
 * the code and row index into ManeuverView's mnvstat and selOpponentID for its Update to act on.
 * Closing the window destroys the list, so reopening shows no rows until CreateOpponentList runs
 * again.
 */
using UnityEngine;

using Quarotor.Common.GUI;

public class OpponentSelect : MNVBaseView
{
    //演習リストのボタンのIDリスト
    public const int OPP_SEL_BTN_NONE = 0;      //何もなし
    public const int OPP_SEL_BTN_DECIDE = 1;    //選択に成功

    //一覧のリストのプレハブ
    public GameObject maneuverListViewPrefab;

    public GameObject opponentNodePrefab;

    protected GameObject env;

    private ManeuverView main;
    private ManeuverView Main
    {
        get
        {
            if (main == null)
            {
                // ManeuverView is looked up on the object named MainCamera and cached after the
                // first success.
                env = GameObject.Find("MainCamera");
                if (env != null)
                {
                    main = env.GetComponent<ManeuverView>();
                }
            }
            return main;
        }
    }

    private GameObject maneuverListViewObj;

    // ゲーム開始直後に実行される
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //演習相手リストの作成
    public void CreateOpponentList()
    {
        GameObject canvasObj = GameObject.Find("Canvas");

        if (canvasObj != null)
        {
            maneuverListViewObj = (GameObject)Instantiate(maneuverListViewPrefab);

            maneuverListViewObj.transform.SetParent(canvasObj.transform);
            maneuverListViewObj.transform.localScale = Vector3.one;
            // After parenting, the x and y of the local position are divided by 100 and z is set
            // to 0; for example, x 250 becomes 2.5.
            maneuverListViewObj.transform.localPosition = new Vector3(maneuverListViewObj.transform.localPosition.x / 100, maneuverListViewObj.transform.localPosition.y / 100, 0);
            // A vertical normalized position of 1 is the top of a ScrollRect.
            maneuverListViewObj.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 1;
            maneuverListViewObj.GetComponent<UnityEngine.UI.ScrollRect>().movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;

            CreateListView();
        }
    }

    //演習相手リスト削除
    public void DeleteOpponentList()
    {
        if (maneuverListViewObj != null)
        {
            Destroy(maneuverListViewObj);
        }
    }

    //演習相手リストの作成
    public void CreateListView()
    {
        int max = Main.opponentListData.opponents.Count;
        // Only the first five sorted opponents get rows; for example, seven opponents give rows 0
        // to 4.
        if (max > 5)
        {
            max = 5;
        }

        for (int i = 0; i < max; i++)
        {
            GameObject opponentNodeObj = (GameObject)Instantiate(opponentNodePrefab);
            opponentNodeObj.transform.SetParent(maneuverListViewObj.transform.FindChild("Content"));
            opponentNodeObj.transform.localScale = Vector3.one;
            // The row index i becomes the node ID that OpponentSelBtn later reports as
            // selOpponentID.
            opponentNodeObj.transform.FindChild("opponentNodeBody").GetComponent<OpponentNode>().SetInfo(i,Main.opponentListData.opponents[i]);
        }
    }

    //丸ボタンを押した時
    public void ActionSelBtn(int selBtn, int selOppID)
    {
        Main.mnvstat = selBtn;
        Main.selOpponentID = selOppID;
    }

    // ウィンドウ表示
    public override void Open()
    {
        base.Open();
    }

    // ウィンドウ非表示
    public override void Close()
    {
        base.Close();
        DeleteOpponentList();
    }
}
