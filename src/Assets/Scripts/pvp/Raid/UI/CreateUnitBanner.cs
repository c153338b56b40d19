/*
 * Fills a fixed set of six unit banners for a party. CreateUnit instantiates six UnitBannerInfo
 * children at PVPDef.BannerPos positions, numbered 1 to 6 and empty. It then writes each member
 * into the slot given by its 1-based idx. UpdateUnit skips creation and rewrites the banners
 * already under this transform. Each member is converted to a UnitInfoData that carries its face
 * sprite, HP choice, leader flag and skill list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateUnitBanner : MonoBehaviour {

    private List<Sprite> faceList = new List<Sprite>();

    /// <summary>
    /// When false, banners show HP as full (hp = hp_max) regardless of current HP.
    /// </summary>
    public bool isHPDisp = true;

    void OnDestroy()
    {
        ReleaseList();
    }


    /// <summary>
    /// leaderIdx is compared against each member's 1-based idx, not its list position.
    /// </summary>
    public void CreateUnit(List<UnitMember> memList, List<Sprite> spriteFaceList, int leaderIdx = 1)
    {
        // Clears the previously stored sprite list in place; that is the same list object an
        // earlier caller passed in, since the assignment below keeps a reference rather than a
        // copy.
        ReleaseList();

        faceList = spriteFaceList;
        List<UnitBannerInfo> ubiList = CreateUnitBase();
        SetUnit(memList, ubiList, leaderIdx);
    }
    
    public void UpdateUnit(List<UnitMember> memList, List<Sprite> spriteFaceList, int leaderIdx = 1)
    {
        // Relies on CreateUnit having built the six banners; children come back in hierarchy
        // order, which matches slot order.
        UnitBannerInfo[] ubiList = transform.GetComponentsInChildren<UnitBannerInfo>();

        faceList = spriteFaceList;
        List<UnitBannerInfo> ubList = new List<UnitBannerInfo>(ubiList);
        SetUnit(memList, ubList, leaderIdx);
    }
    

    private List<UnitBannerInfo> CreateUnitBase()
    {
        List<UnitBannerInfo> ubiList = new List<UnitBannerInfo>();

        for (int i = 0; i < 6; ++i)
        {
            UnitBannerInfo ins = Instantiate(Resources.Load<UnitBannerInfo>("Prefabs/PVPView/charaBanner"));
            ins.transform.SetParent(transform);
            ins.transform.localScale = Vector3.one;
            ins.transform.localPosition = PVPDef.BannerPos[i];
            // Slot numbers are 1-based; passing null data hides the HP gauge for an empty slot.
            ins.SetUnitData((i + 1), null);

            ubiList.Add(ins);
        }
        return ubiList;
    }

    private void SetUnit(List<UnitMember> memList, List<UnitBannerInfo> ubiList, int leaderIdx = 1)
    {
        for (int i = 0; i < memList.Count; ++i)
        {
            // The face comes from the member's list position while the slot comes from idx; a
            // member at position 0 with idx 3 uses faceList[0] and banner index 2.
            UnitInfoData ud = CreateUserUnitInfoData(memList[i], faceList[i]);
            int idx = memList[i].idx;
            if (idx == leaderIdx)
            {
                ud.leader = 1;
            }
            // idx must be between 1 and 6 or this indexes outside the six banners.
            ubiList[idx - 1].ChangeTxtColor(PVPDef.PVPColorIndex.ally);
            ubiList[idx - 1].SetUnitData(idx, ud);
        }
    }

    private UnitInfoData CreateUserUnitInfoData(UnitMember memData, Sprite spriteFace)
    {
        UnitInfoData ud = new UnitInfoData();

        ud.lv = memData.lv;
        ud.kind = memData.kind;
        ud.mrg = memData.mrg;
        ud.hp_max = memData.hp_max;
        if (isHPDisp)
        {
            ud.hp = memData.hp;
        }
        else
        {
            ud.hp = memData.hp_max;
        }
        ud.state = memData.state;

        ud.striker = memData.striker;

        // With no skills, skillName stays unset and skill stays null, which UnitBannerInfo treats
        // as nothing to show or rotate.
        if(memData.skill.Count > 0)
        {
            ud.skillName = memData.skill[0].title;
            ud.skillDetail = memData.skill[0].info;

            ud.skill = new UnitInfoSkillData[memData.skill.Count];
            for(int i = 0; i < memData.skill.Count; ++i)
            {
                ud.skill[i] = new UnitInfoSkillData();
                ud.skill[i].lv = memData.skill[i].lv;
                ud.skill[i].cls = memData.skill[i].cls;
                ud.skill[i].title = memData.skill[i].title;
                ud.skill[i].info = memData.skill[i].info;
            }
        }

        ud.faceImg = spriteFace;

        return ud;
    }


    
    private void ReleaseList()
    {
        if(faceList.Count > 0)
        {
            faceList.Clear();
        }
    }
    

}
