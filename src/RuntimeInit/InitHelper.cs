namespace RuntimeInit
{
	/// <summary>
	/// The runtime's one-time start-up.
	/// </summary>
	internal static class InitHelper
	{
		internal static void EnsureInitialized()
		{
			// It would set up the hidden string table, which is not decoded here, so there is
			// nothing to do.
		}
	}
}
