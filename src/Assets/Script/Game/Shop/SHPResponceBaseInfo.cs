/// <summary>
/// Holds a shop response in public fields: state code, goods arrays, materials, tuto and vm_now.
/// </summary>
public class SHPResponseBaseInfo
{
	public int state;
	public SHPItem[] goods;
	public SHPOwnItem[] pl_goods;
	public Materials mat;
	public int tuto;
	public int vm_now;
}
