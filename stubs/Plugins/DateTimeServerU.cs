// Stand-in for the time-server client: no time server here, so the machine's UTC clock (plus a test's offset) answers.
using System;

public static class DateTimeServerU
{
	public static bool synced;
	public static TimeSpan offset = TimeSpan.Zero;

	public static DateTime Now
	{
		get { return DateTime.UtcNow + offset; }
	}

	public static void SyncTime()
	{
		synced = true;
	}
}
