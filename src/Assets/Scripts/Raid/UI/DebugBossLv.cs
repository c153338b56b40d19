/*
 * Modal for picking a boss level. It has plus and minus buttons, a level slider with its label,
 * and a request button. ReqParam carries one level value.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

namespace Quarotor.Raid
{
    public class DebugBossLv : BaseModal
    {
        private class ReqParam
        {
            public int lv { get; set; }
        }

        [SerializeField]
        private UGUIMenuButton btnPlus;

        [SerializeField]
        private UGUIMenuButton btnMinus;

        [SerializeField]
        private Slider sliderLv;

        [SerializeField]
        private UGUIMenuButton btnRequest;

        [SerializeField]
        private Text lblLv;

        private RaidMainWindow raidMainWindow;
    }
}
