/*
 * One unit banner slot. It shows a face, level, leader mark, type icon, HP gauge, state icon,
 * order number and skill text. Child elements are looked up by name on first use and cached.
 * SetUnitData fills them from a UnitInfoData, or hides the HP gauge when given no data. Every
 * frame Update counts down 3.5 seconds, then alternates the skill text between the unit's job or
 * compound skill and its striker skill.
 */
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.UI;


public class UnitBannerInfo : MonoBehaviour
{
    //遷移時間
    const float IntervalInfoChange = 3.5f;

    /// <summary>
    /// Count is the number of real states and is used as the modulus when cycling.
    /// </summary>
    public enum ExtraInfo
    {
        Skill,
        Striker,
        Count
    }
    /// <summary>
    /// Values match UnitInfoSkillData.cls as compared in ChangeInfo.
    /// </summary>
    public enum SkillClass
    {
        None = 0,
        Job,
        Compound,
        Striker,
        Count
    }


    Image refFaceImg = null;
    /// <summary>
    /// Each getter finds its child by name once and caches it; Unity's null comparison also treats
    /// a destroyed component as null, which triggers a fresh lookup.
    /// </summary>
    public Image FaceImg
    {
        get
        {
            if (refFaceImg == null)
            {
                refFaceImg = transform.FindChild("unitFace").GetComponent<Image>();
            }
            return refFaceImg;
        }
    }

    Text refLvTxt = null;
    public Text LvTxt
    {
        get
        {
            if (refLvTxt == null)
            {
                refLvTxt = transform.FindChild("lvNum").GetComponent<Text>();
            }
            return refLvTxt;
        }
    }

    Image refLeaderIconImg = null;
    public Image LeaderIconImg
    {
        get
        {
            if (refLeaderIconImg == null)
            {
                refLeaderIconImg = transform.FindChild("leaderIcon").GetComponent<Image>();
            }
            return refLeaderIconImg;
        }
    }

    Image refTypeImg = null;
    public Image TypeImg
    {
        get
        {
            if (refTypeImg == null)
            {
                refTypeImg = transform.FindChild("charaType").GetComponent<Image>();
            }
            return refTypeImg;
        }
    }

    GameObject refHPObj = null;
    public GameObject HPObj
    {
        get
        {
            if (refHPObj == null)
            {
                refHPObj = transform.FindChild("hpGauge").gameObject;
            }
            return refHPObj;
        }
    }

    Image refHPGauge = null;
    public Image HPGauge
    {
        get
        {
            if (refHPGauge == null)
            {
                // The fill image is searched under the HP gauge object, not directly under this
                // banner.
                refHPGauge = HPObj.transform.FindChild("gaugeVal").GetComponent<Image>();
            }
            return refHPGauge;
        }
    }

    Image refDamageImg = null;
    public Image DamageImg
    {
        get
        {
            if (refDamageImg == null)
            {
                refDamageImg = transform.FindChild("damageIcon").GetComponent<Image>();
            }
            return refDamageImg;
        }
    }

    Text refOrderTxt = null;
    public Text OrderTxt
    {
        get
        {
            if (refOrderTxt == null)
            {
                refOrderTxt = transform.FindChild("orderNum").GetComponent<Text>();
            }
            return refOrderTxt;
        }
    }

    Image refSkillPanel = null;
    public Image SkillPanel
    {
        get
        {
            if (refSkillPanel == null)
            {
                refSkillPanel = transform.FindChild("skillFrame").GetComponent<Image>();
            }
            return refSkillPanel;
        }
    }

    Text refSkillNameTxt = null;
    public Text SkillNameTxt
    {
        get
        {
            if (refSkillNameTxt == null)
            {
                refSkillNameTxt = transform.FindChild("skillName").GetComponent<Text>();
            }
            return refSkillNameTxt;
        }
    }

    Text refSkillInfoTxt = null;
    public Text SkillInfoTxt
    {
        get
        {
            if (refSkillInfoTxt == null)
            {
                refSkillInfoTxt = transform.FindChild("skillDetail").GetComponent<Text>();
            }
            return refSkillInfoTxt;
        }
    }


    [SerializeField]
    private Image imgStriker;


    //**************
    //private


    UnitInfoData unitInfoData;
    /// <summary>
    /// Starts at Skill, so the first switch after the interval shows the striker skill.
    /// </summary>
    ExtraInfo unitInfoState;

    float waitTime = IntervalInfoChange;

    void Update()
    {
        UpdateChangeSkillInfo();
    }


    public void SetUnitData(int orderNum, UnitInfoData uid = null)
    {
        unitInfoData = uid;

        OrderTxt.text = orderNum.ToString();

        // With no data only the HP gauge is hidden; face, level and other elements keep whatever
        // they showed before.
        if (uid == null)
        {
            HPObj.SetActive(false);
        }
        else
        {
            HPObj.SetActive(true);

            SetUnitImage(uid.faceImg);
            LvTxt.enabled = true;
            LvTxt.text = "Lv." + uid.lv;

            // Any nonzero leader value shows the icon.
            if (uid.leader == 0)
            {
                LeaderIconImg.enabled = false;
            }
            else
            {
                LeaderIconImg.enabled = true;
            }

            TypeImg.enabled = true;
            TypeImg.sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(uid.kind - 1, uid.mrg));

            // Example: hp 30 and hp_max 120 give a fill of 0.25; an hp_max of 0 gives a NaN or
            // infinite float.
            float hpVal = uid.hp / (float)uid.hp_max;
            HPGauge.fillAmount = hpVal;

            int state = uid.state;
            DamageImg.sprite = Resources.Load<Sprite>(UnitDef.GetUnitStateIconPath(state));
            // A state with no loadable icon leaves the sprite null, so the icon is hidden.
            if (DamageImg.sprite != null)
            {
                DamageImg.enabled = true;
            }
            else
            {
                DamageImg.enabled = false;
            }

            // The skill panel is only ever enabled here, never disabled, so an earlier unit's
            // skill text stays visible if the new data has none.
            if (!string.IsNullOrEmpty(uid.skillName))
            {
                SkillPanel.enabled = true;
                SkillNameTxt.enabled = true;
                SkillInfoTxt.enabled = true;

                SkillNameTxt.text = uid.skillName;
                SkillInfoTxt.text = uid.skillDetail;
            }

            if (uid.striker > 0)
            {
                imgStriker.enabled = true;
            }
        }

    }

    public void SetUnitImage(Sprite unitImage)
    {
        FaceImg.enabled = true;
        FaceImg.sprite = unitImage;
    }

    public void ChangeTxtColor(PVPDef.PVPColorIndex colorIndex)
    {
        // The enum value is used directly as the index into PVPDef.PVPSkillColor.
        SkillNameTxt.color = PVPDef.PVPSkillColor[(int)colorIndex];
        SkillInfoTxt.color = PVPDef.PVPSkillColor[(int)colorIndex];
    }

    void UpdateChangeSkillInfo()
    {
        if (waitTime > 0.0f)
        {
            waitTime -= Time.deltaTime;
        }
        else
        {
            // Cycles 0, 1, 0, …: Skill (0) + 1 mod 2 gives Striker, and Striker (1) + 1 mod 2
            // gives Skill.
            unitInfoState = (ExtraInfo)(((int)unitInfoState + 1) % (int)ExtraInfo.Count);
            waitTime = IntervalInfoChange;
            ChangeInfo(unitInfoState, unitInfoData);
        }
    }

    public void ChangeInfo(ExtraInfo infoState, UnitInfoData uid)
    {
        // The state still advances on the timer even when there is nothing to show.
        if(uid == null || uid.skill == null)
        {
            return;
        }

        switch (infoState)
        {
        case ExtraInfo.Skill:
            UnitInfoSkillData job = null;
            foreach (UnitInfoSkillData usd in uid.skill)
            {
                // Takes the first job or compound skill in array order.
                if (usd.cls == (int)SkillClass.Job || usd.cls == (int)SkillClass.Compound)
                {
                    job = usd;
                    break;
                }
            }
            // If no matching skill exists, the previous text and color stay unchanged.
            if (job != null)
            {
                SkillNameTxt.text = job.title;
                SkillInfoTxt.text = job.info;
                ChangeTxtColor(PVPDef.PVPColorIndex.ally);
            }
            break;

        case ExtraInfo.Striker:
            UnitInfoSkillData str = null;
            foreach (UnitInfoSkillData usd in uid.skill)
            {
                if (usd.cls == (int)SkillClass.Striker)
                {
                    str = usd;
                    break;
                }
            }
            if (str != null)
            {
                SkillNameTxt.text = str.title;
                SkillInfoTxt.text = str.info;
                ChangeTxtColor(PVPDef.PVPColorIndex.striker);
            }
            break;
        }
    }

}
