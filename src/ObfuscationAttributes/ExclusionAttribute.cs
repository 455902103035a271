/*
 * Defines an attribute with three boolean settings, each defaulting to true; it may be repeated on
 * assemblies, types, members, parameters and delegates but is not inherited.
 */
using System;

namespace ObfuscationAttributes
{
	/// <summary>
	/// The attribute is applied to its own declaration, with every setting true.
	/// </summary>
	[Exclusion(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true, Inherited = false)]
	[System.Runtime.InteropServices.ComVisible(true)]
	internal sealed class ExclusionAttribute : Attribute
	{
		private bool applyToMembers;

		private bool exclude;

		private bool stripAfterObfuscation;

		public bool ApplyToMembers
		{
			get
			{
				return this.applyToMembers;
			}
			set
			{
				this.applyToMembers = value;
			}
		}

		public bool Exclude
		{
			get
			{
				return this.exclude;
			}
			set
			{
				this.exclude = value;
			}
		}

		public bool StripAfterObfuscation
		{
			get
			{
				return this.stripAfterObfuscation;
			}
			set
			{
				this.stripAfterObfuscation = value;
			}
		}

		public ExclusionAttribute()
		{
			RuntimeInit.InitHelper.EnsureInitialized();
			// These are set after the shared initialization, so a usage that sets no property acts
			// as if all three were true.
			this.applyToMembers = true;
			this.exclude = true;
			this.stripAfterObfuscation = true;
		}
	}
}
