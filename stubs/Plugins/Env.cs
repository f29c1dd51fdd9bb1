// Stand-in settings: what the plug-ins would get from their services, read from environment variables.
using System;

internal static class Env
{
	public static string Get(string name)
	{
		return Environment.GetEnvironmentVariable(name);
	}

	public static bool Flag(string name, bool whenUnset)
	{
		string v = Get(name);
		return string.IsNullOrEmpty(v) ? whenUnset : v != "0" && !v.Equals("false", StringComparison.OrdinalIgnoreCase);
	}
}
