using Prime31;

/// <summary>Counts game events with the game services while the player is signed in.</summary>
public static class PlayEvents
{
	public static void IncrementEvent(string eventId)
	{
		IncrementEvent(eventId, 1);
	}

	/// <summary>
	/// An item event: one id per item type, item index and upgrade level, counted by quantity.
	/// </summary>
	public static void IncrementItemEvent(int type, int index, int level, int quantity)
	{
		IncrementEvent(string.Format("YOUR_ITEM_{0}_{1:00}_LEVEL_{2}_EVENT_ID", type, index, level), quantity);
	}

	static void IncrementEvent(string eventId, int steps)
	{
		if (PlayGameServices.isSignedIn())
		{
			PlayGameServices.incrementEvent(eventId, steps);
		}
	}
}
