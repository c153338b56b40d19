/// <summary>
/// 整数の3次元座標（ヘックスマップのキューブ座標）
/// </summary>
[System.Serializable]
public struct IntVector3
{
	public int x;
	public int y;
	public int z;

	public static readonly IntVector3 zero = new IntVector3(0, 0, 0);

	public IntVector3(int _x, int _y, int _z)
	{
		x = _x;
		y = _y;
		z = _z;
	}

	public override bool Equals(object obj)
	{
		// A boxed value of any other type, or null, compares unequal.
		if (!(obj is IntVector3))
		{
			return false;
		}
		IntVector3 other = (IntVector3)obj;
		return x == other.x && y == other.y && z == other.z;
	}

	public override int GetHashCode()
	{
		// Shifting z right drops its low two bits, so (0,0,1) and (0,0,0) both hash to 0; Equals
		// still tells them apart.
		return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
	}
}
