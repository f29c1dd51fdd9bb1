public static class GlobalEnums
{
	// Indexed by (int)axis.
	public enum Axis
	{
		Horizontal = 0,
		Vertical = 1
	}

	// Used as a multiplier on the level gravity per axis.
	public enum GravityMode
	{
		None = 0,
		Regular = 1,
		Locked
	}
}
