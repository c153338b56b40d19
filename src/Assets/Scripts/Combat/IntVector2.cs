/// <summary>
/// 整数の2次元座標（ヘックスマップのオフセット座標）
/// </summary>
[System.Serializable]
public struct IntVector2
{
	public int x;
	public int y;

	public static readonly IntVector2 zero = new IntVector2(0, 0);

	public IntVector2(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public override bool Equals(object obj)
	{
		if (!(obj is IntVector2))
		{
			return false;
		}
		IntVector2 other = (IntVector2)obj;
		return x == other.x && y == other.y;
	}

	public override int GetHashCode()
	{
		// Shifting y by two bits before the XOR keeps swapped pairs apart: (1,2) hashes to 1^8 =
		// 9, while (2,1) hashes to 2^4 = 6.
		return x.GetHashCode() ^ (y.GetHashCode() << 2);
	}
}
