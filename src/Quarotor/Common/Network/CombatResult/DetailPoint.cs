/*
 * Data holder pairing a name string with an integer pt; no logic.
 */
namespace Quarotor.Common.Network.CombatResult
{
	public class DetailPoint
	{
		public string name { get; set; }
		public int pt { get; set; }

	}
}
