/*
 * Raid reward response pairing a MagumaMaterial, which holds fuel, amm and steel integers, with a
 * list of RewardItem.
 */
using System.Collections.Generic;

namespace Quarotor.Common.Network
{
    public class ResRaidReward
    {
        public MagumaMaterial mg_mat { get; set; }
        public List<RewardItem> rwd { get; set; }

    }
    public class MagumaMaterial
    {
        public int fuel { get; set; }
        public int amm { get; set; }
        public int steel { get; set; }

    }
}
