/// <summary>
/// Response container that pairs the reward array with a Materials value.
/// </summary>
public class HMRewardResponseRoot
{
	public HMRewardData[] rewards;

	public Materials mat;
}
