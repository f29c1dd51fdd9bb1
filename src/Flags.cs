/// <summary>
/// A set of up to 31 flags kept as the bits of one int.
/// </summary>
public struct Flags
{
	private int bits;

	public Flags(int value)
	{
		bits = value;
	}

	public int Int
	{
		get { return bits; }
	}

	public void Set(int index)
	{
		bits |= 1 << index;
	}

	public bool IsSet(int index)
	{
		return (bits & (1 << index)) != 0;
	}

	public void UnsetAll()
	{
		bits = 0;
	}

	public int Count()
	{
		int count = 0;
		for (int value = bits; value != 0; value &= value - 1)
		{
			count++;
		}
		return count;
	}

	public static Flags Union(Flags a, Flags b)
	{
		return new Flags(a.bits | b.bits);
	}

	public override string ToString()
	{
		return System.Convert.ToString(bits, 2);
	}
}
