using System;
using System.Reflection;

namespace Support
{
	/// <summary>
	/// The code's hidden string table, read by offset. Its data is not part of this source and is
	/// not decoded here, so every lookup gives no text: the messages that go through it stay empty.
	/// </summary>
	internal static class StringTable
	{
		/// <summary>
		/// The entries of the table's predicate area (read in steps of four) that are set. They
		/// decide control flow, not text.
		/// </summary>
		private static readonly int[] enabledOffsets = new int[] { 8, 88, 92 };

		/// <summary>
		/// Empty rather than null, since ResourceManager.GetString refuses a null name.
		/// </summary>
		internal static string LookupString(int offset)
		{
			return string.Empty;
		}

		internal static string Get(int offset)
		{
			return LookupString(offset);
		}

		internal static bool IsEnabled(int offset)
		{
			return Array.IndexOf(enabledOffsets, offset) >= 0;
		}

		internal static string GetAssemblyLocation(Assembly assembly)
		{
			return assembly.Location;
		}
	}
}
