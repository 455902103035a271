/*
 * Forwards six flags, reordered, to BuildBoolFlags.
 */
namespace Helpers
{
	[ObfuscationAttributes.ExclusionAttribute(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
	internal class BoolStringFormatter
	{
		public static string FormatBooleans(bool first, bool second, bool third, bool fourth, bool fifth, bool sixth)
		{
			// BuildBoolFlags receives the flags as first, third, fourth, second, fifth, sixth, so
			// the second argument moves to fourth place.
			return LargeIntegerMath.ActivationLicenseProvider.BuildBoolFlags(first, third, fourth, second, fifth, sixth);
		}

		public BoolStringFormatter()
		{
			RuntimeInit.InitHelper.EnsureInitialized();
		}
	}
}
