/// <summary>
/// Request payload that holds a single present_id value.
/// </summary>
public class HMRewardGetRequest
{
	public int present_id { get; set; }
}
