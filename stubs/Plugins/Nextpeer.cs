// Stand-in for the Nextpeer multiplayer plug-in: no match is played; it counts the launches.
public static class NextpeerGameManager
{
	public static int launches;

	public static void LaunchNextpeerGame()
	{
		launches++;
	}
}
