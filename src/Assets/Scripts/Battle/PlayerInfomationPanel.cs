/*
 * Fills a battle HUD panel from one headquarters combat unit and from global app data. SetInfo
 * writes the turn counter, the HQ portrait, the owner's name and level, the squad name, and an HP
 * gauge whose colour follows the unit's damage state. SetPlayerData chooses player or enemy data
 * from the unit's position and recolours the turn label, so it has to run after the turn text is
 * written. ShowPanel sets a flag on the inherited animator and then calls the base show.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfomationPanel : PlayerAbilityPanel
{
    [Header("PlayerInfo")]
    [SerializeField]
    private Text lblPlayerName;
    [SerializeField]
    private Text lblSelectUnitName;

    [Header("HP")]
    [SerializeField]
    private Text lblHPInSlider;
    [SerializeField]
    private Image imgFillInSlider;
    [SerializeField]
    private Image imgGuageFrame;
    [SerializeField]
    private Slider hpGaugeSlider;
    [SerializeField]
    private UnitCommonParams hpColorInfo;

    [Header("Combat")]
    [SerializeField]
    private Text lblTurnNum;
    [SerializeField]
    private Image imgHQ;

    /// <summary>
    /// Hashed once, so showing the panel does not hash the parameter name each time.
    /// </summary>
    private readonly int HashIsPlayer = Animator.StringToHash("isPlayer");

    public void SetInfo(CombatUnitObj hqCombatObj)
    {
        var mode = AppData.Instance.combatGameData.combatType;
        // The turn limit is 10 in raid and 20 in every other mode, so turn 3 of a raid displays as
        // 3/10.
        switch (mode)
        {
            case CombatDef.CombatMode.raid:
                lblTurnNum.text = "ターン数" + " " + AppData.Instance.combatGameData.turnCount + "/" + 10;
                break;

            default:
                lblTurnNum.text = "ターン数" + " " + AppData.Instance.combatGameData.turnCount + "/" + 20;
                break;
        }


        imgHQ.sprite = hqCombatObj.ImageSD.sprite;

       		SetPlayerData(hqCombatObj.position == CombatUnitObj.Position.Player);

        lblHPInSlider.text = string.Format("{0}/{1}", hqCombatObj.Data.currentHp, hqCombatObj.Data.maxHp);
        // The float casts keep the division from truncating. For example, 30 of 120 HP gives 0.25,
        // where integer division would give 0.
        hpGaugeSlider.value = (float)hqCombatObj.Data.currentHp / (float)hqCombatObj.Data.maxHp;

        // This starting colour is kept for any state the switch below does not list.
        Color color = hpColorInfo.colorFine;
        var state = UnitDef.GetCurrentStateWithOnlyHP(hqCombatObj.Data.currentHp, hqCombatObj.Data.maxHp);
        switch (state)
        {
            case (UnitDef.UnitState.None):
                color = hpColorInfo.colorFine;
                break;

            case (UnitDef.UnitState.SlightDamaged):
                color = hpColorInfo.colorSlightDamaged;
                break;

            case (UnitDef.UnitState.HalfDamaged):
                color = hpColorInfo.colorHalfDamaged;
                break;

            case (UnitDef.UnitState.BadlyDamaged):
            // Crushed falls through and shares the badly damaged colour.
            case (UnitDef.UnitState.Crushed):
                color = hpColorInfo.colorBadlyDamaged;
                break;
        }

        imgFillInSlider.color = color;
        imgGuageFrame.color = color;

    }

    private void SetPlayerData(bool isPlayer)
    {
        if (isPlayer)
        {
            lblPlayerName.text = AppData.Instance.playerPersonalData.name + " " + "Lv." + AppData.Instance.playerPersonalData.lv;
            // Colour index 1 marks the player side and index 2 marks the enemy side.
            lblTurnNum.color = PVPDef.PVPSkillColor[1];
            SetSelectUnitName(AppData.Instance.combatGameData.playerUnitName);

        }
        else 
        {
            lblPlayerName.text = AppData.Instance.sortieStartData.enemy_unit.playerName + " " + "Lv." + AppData.Instance.sortieStartData.enemy_unit.playerLv;
            lblTurnNum.color = PVPDef.PVPSkillColor[2];
            SetSelectUnitName(AppData.Instance.combatGameData.enemyUnitName);

        }
    }

    private void SetSelectUnitName(string selectUnitName) {

        var mode = AppData.Instance.combatGameData.combatType;
        switch (mode)
        {
            // Only pvp and raid show a squad name. Other modes clear the label so text from an
            // earlier call does not remain.
            case CombatDef.CombatMode.pvp:
            case CombatDef.CombatMode.raid:
                lblSelectUnitName.text = "部隊名:" + selectUnitName;
                break;

            default:
                lblSelectUnitName.text = string.Empty;
                break;
        }

    }

    public void ShowPanel(bool isPlayer) 
    {
        // isPlayer comes from the caller and is not tied to the position check in SetInfo, so the
        // two calls must agree on the side.
        animator.SetBool(HashIsPlayer, isPlayer);
        base.ShowPanel();
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }
}
