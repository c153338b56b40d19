/*
 * Raid alarm data: three integer properties, var, per and encount.
 */
namespace Quarotor.Common.Network
{
    public class RaidAlarm
    {
        public int var { get; set; }
        public int per { get; set; }
        public int encount { get; set; }
    }
}
