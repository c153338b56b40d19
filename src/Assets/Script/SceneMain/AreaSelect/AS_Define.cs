/*
 * Holds integer codes for the area-select flow: main modes (ASGM_), statuses (ASGS_) and a
 * separate BK step sequence. Sub-status codes are grouped by tens to match their mode. For
 * example, mode 3 (hex area) uses 30–35, so a sub-status's tens digit names its mode. The class
 * only carries constants and the EventArea enum.
 */
using UnityEngine;

public class ASDefine : MonoBehaviour
{
	public enum EventArea
	{
		non,
		/// <summary>
		/// ev is pinned to 1, while non takes 0 by default.
		/// </summary>
		ev = 1
	}

	//! メインポーズ
	public const int ASGM_INIT = 0;
	
	//! メインステータス
	public const int ASGS_ERROR = -1;
	/// <summary>
	/// Common statuses 0–4 sit below every mode's sub-status range, and -1 marks an error.
	/// </summary>
	public const int ASGS_INIT = 0;
	public const int ASGS_DOWNLOAD = 1;
	public const int ASGS_AUTH = 2;
	public const int ASGS_LOAD = 3;
	public const int ASGS_LOADCHECK = 4;

    //==================================================
    // 管轄選択(JURISDICTION_SEL)
    //==================================================
    public const int ASGM_JURISDICTION_SEL = 1;

    /** サブステータス **/
    public const int ASGS_JRS_LOAD = 10;
    public const int ASGS_JRS_INIT = 11;
    public const int ASGS_JRS_TUTORIAL_INIT = 12;
    public const int ASGS_JRS_SEL = 13;

    //==================================================
    // 県(PREFECTURES_SEL)
    //==================================================
    public const int ASGM_PREFECTURES_SEL = 2;

    /** サブステータス **/
    public const int ASGS_PRF_INIT = 20;
    public const int ASGS_PRF_EFF_ZOOM = 21;
    public const int ASGS_PRF_SEL = 22;

    //==================================================
    // 六角エリア(HEXAREA_SEL)
    //==================================================
    public const int ASGM_HEXAREA_SEL = 3;

    /** サブステータス **/
    public const int ASGS_HEX_LOAD = 30;
    public const int ASGS_HEX_INIT = 31;
    public const int ASGS_HEX_EVENT_LOAD = 32;
    public const int ASGS_HEX_SEL = 33;
    /// <summary>
    /// Tutorial sub-statuses 34 and 35 come after ASGS_HEX_SEL in value, unlike the jurisdiction
    /// tutorial at 12, which precedes ASGS_JRS_SEL.
    /// </summary>
    public const int ASGS_HEX_TUTORIAL_INIT = 34;
    public const int ASGS_HEX_TUTORIAL = 35;

    //==================================================
    // 派遣選択(EXPEDITION)
    //==================================================
    public const int ASGM_EXPEDITION = 4;

    /** サブステータス **/
    public const int ASGS_EXPD_DONE_EFF = 40;
    public const int ASGS_EXPD_LOAD = 41;
    public const int ASGS_EXPD_INIT = 42;
    public const int ASGS_EXPD_SEL = 43;

    //==================================================
    // 派遣選択(シーン変更.出撃部隊選択へ)
    //==================================================
    public const int ASGM_CHANGE_SCENE_SALLY_UNIT_SEL = 5;

    //==================================================
    // ホームへ(シーン変更.ホームへ)
    //==================================================
    public const int ASGM_CHANGE_SCENE_HOME = 6;

    //==================================================
    // 派遣選択(シーン変更.ホームへ)
    //==================================================
    public const int ASGM_BK_INIT = 0;
    /// <summary>
    /// BK codes restart at 0, so their values overlap ASGM_INIT through ASGM_HEXAREA_SEL and are
    /// only distinct within their own sequence.
    /// </summary>
    public const int ASGM_BK_REQUEST = 1;
    public const int ASGM_BK_GET_JSON = 2;
    public const int ASGM_BK_SET_INFO = 3;
}
