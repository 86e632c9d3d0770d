/// <summary>
/// The maker's debug switch: when enabled, scripts log more and timers run short.
/// </summary>
public static class DebugU
{
	public static bool enabled = false;
}
