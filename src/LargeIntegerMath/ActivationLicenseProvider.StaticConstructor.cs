/*
 * Sets up the provider's shared static state once, before first use: two lock objects, two sorted
 * lists, fixed-size byte buffers and string fields that each start empty beside a flag that starts
 * false.
 */
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LargeIntegerMath
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static ActivationLicenseProvider()
		{
			sharedState = new object();
			SyncRoot = new object();
			// SortedList keeps entries ordered by key, and its Add throws on a duplicate key.
			licenseTable = new SortedList();
			licenseIndex = new SortedList();
			KeyBytes = new byte[0];

			byte[] longKey = new byte[32];
			KeyMaterial = longKey;

			byte[] shortKey = new byte[16];
			SaltBytes = shortKey;

			DataPath = "";
			// ConfigText alone starts null rather than empty, so code reading it must handle null.
			ConfigText = null;
			secretText = "";
			modulePath = "";
			keyValue = "";
			keyValueSet = false;
			serverName = "";
			serverNameSet = false;
			token = "";
			tokenSet = false;
			signature = "";
			signatureSet = false;
			tag = "";
			tagSet = false;
			label = "";
			labelSet = false;
		}
	}
}
