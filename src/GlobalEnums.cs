public static class GlobalEnums
{
	// Indexed by (int)axis; x is the same axis as Horizontal.
	public enum Axis
	{
		Horizontal = 0,
		Vertical = 1,
		x = Horizontal
	}

	// Used as a multiplier on the level gravity per axis.
	public enum GravityMode
	{
		None = 0,
		Regular = 1,
		Locked
	}
}
