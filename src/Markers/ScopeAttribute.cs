/*
 * Declares a marker attribute that is not inherited and can be used once per class or struct.
 */
using System;

namespace Markers
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
	[ObfuscationAttributes.ExclusionAttribute(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
	internal sealed class ScopeAttribute : Attribute
	{
		public ScopeAttribute()
		{
			RuntimeInit.InitHelper.EnsureInitialized();
		}
	}
}
