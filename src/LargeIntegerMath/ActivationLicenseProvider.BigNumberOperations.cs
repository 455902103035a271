using System;
using System.Management;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Web.Services;
using System.Runtime.InteropServices;
using Support;

namespace LargeIntegerMath
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		private partial class BigNumber
		{
			internal sealed partial class BigNumberOperations
			{
				public static unsafe void MultiplyRowInto(uint[] left, uint leftOffset, uint leftLength, uint[] right, uint rightOffset, uint rightLength, uint[] result, uint resultOffset)
				{
					if (StringTable.IsEnabled(88))
					{
						fixed (uint* leftBase = left, rightBase = right, resultBase = result)
						{
							uint* leftPtr = leftBase + leftOffset;
							uint* leftEnd = leftPtr + leftLength;
							uint* rightStart = rightBase + rightOffset;
							uint* rightEnd = rightStart + rightLength;
							uint* resultRow = resultBase + resultOffset;
							for (; leftPtr < leftEnd; leftPtr++, resultRow++)
							{
								if (*leftPtr != 0u)
								{
									ulong carry = 0uL;
									uint* target = resultRow;
									for (uint* rightPtr = rightStart; rightPtr < rightEnd; rightPtr++, target++)
									{
										carry += (ulong)(*leftPtr) * (ulong)(*rightPtr) + *target;
										*target = (uint)carry;
										carry >>= 32;
									}
									if (carry != 0uL)
									{
										*target = (uint)carry;
									}
								}
							}
						}
					}
				}

				public static unsafe void MultiplyAccumulate(uint[] left, int leftOffset, int leftLength, uint[] right, int rightOffset, int rightLength, uint[] result, int resultOffset, int resultLength)
				{
					if (StringTable.IsEnabled(92))
					{
						fixed (uint* leftBase = left, rightBase = right, resultBase = result)
						{
							uint* leftPtr = leftBase + leftOffset;
							uint* leftEnd = leftPtr + leftLength;
							uint* rightStart = rightBase + rightOffset;
							uint* rightEnd = rightStart + rightLength;
							uint* resultRow = resultBase + resultOffset;
							uint* resultEnd = resultRow + resultLength;
							for (; leftPtr < leftEnd; leftPtr++, resultRow++)
							{
								if (*leftPtr != 0u)
								{
									ulong carry = 0uL;
									uint* target = resultRow;
									for (uint* rightPtr = rightStart; rightPtr < rightEnd && target < resultEnd; rightPtr++, target++)
									{
										carry += (ulong)(*leftPtr) * (ulong)(*rightPtr) + *target;
										*target = (uint)carry;
										carry >>= 32;
									}
									if (carry != 0uL && target < resultEnd)
									{
										*target = (uint)carry;
									}
								}
							}
						}
					}
				}

				public static unsafe void SquareInto(BigNumber value, ref uint[] buffer)
				{
					if (StringTable.IsEnabled(96))
					{
						return;
					}
					uint[] target = buffer;
					buffer = value.words;
					uint[] source = value.words;
					uint count = value.wordCount;
					value.words = target;
					fixed (uint* sourceBase = source, targetBase = target)
					{
						uint* targetEnd = targetBase + target.Length;
						for (uint* clearPtr = targetBase; clearPtr < targetEnd; clearPtr++)
						{
							*clearPtr = 0u;
						}
						uint* sourcePtr = sourceBase;
						for (uint index = 0u; index < count; index++, sourcePtr++)
						{
							if (*sourcePtr != 0u)
							{
								ulong carry = 0uL;
								uint factor = *sourcePtr;
								uint* nextSource = sourcePtr + 1;
								uint* targetPtr = targetBase + 2u * index + 1;
								for (uint inner = index + 1u; inner < count; inner++, targetPtr++, nextSource++)
								{
									carry += (ulong)factor * (ulong)(*nextSource) + *targetPtr;
									*targetPtr = (uint)carry;
									carry >>= 32;
								}
								if (carry != 0uL)
								{
									*targetPtr = (uint)carry;
								}
							}
						}
						uint* shiftPtr = targetBase;
						uint carryBit = 0u;
						for (; shiftPtr < targetEnd; shiftPtr++)
						{
							uint current = *shiftPtr;
							*shiftPtr = current << 1 | carryBit;
							carryBit = current >> 31;
						}
						if (carryBit != 0u)
						{
							*shiftPtr = carryBit;
						}
						sourcePtr = sourceBase;
						shiftPtr = targetBase;
						uint* sourceEnd = sourceBase + count;
						while (sourcePtr < sourceEnd)
						{
							ulong square = (ulong)(*sourcePtr) * (ulong)(*sourcePtr) + *shiftPtr;
							*shiftPtr = (uint)square;
							square >>= 32;
							shiftPtr++;
							*shiftPtr += (uint)square;
							if (*shiftPtr < (uint)square)
							{
								uint* carryPtr = shiftPtr + 1;
								(*carryPtr)++;
								while (*carryPtr++ == 0u)
								{
									(*carryPtr)++;
								}
							}
							sourcePtr++;
							shiftPtr++;
						}
						value.wordCount <<= 1;
						while (targetBase[value.wordCount - 1u] == 0u && value.wordCount > 1u)
						{
							value.wordCount--;
						}
					}
				}

				public static BigNumber GreatestCommonDivisor(BigNumber first, BigNumber second)
				{
					uint small = 0u;
					uint rest = 0u;
					int shift = 0;
					if (!StringTable.IsEnabled(100))
					{
						BigNumber current = first;
						BigNumber other = second;
						BigNumber previous = other;
						for (; current.wordCount > 1u; current = other % current, other = previous)
						{
							previous = current;
						}
						if (current == 0u)
						{
							return previous;
						}
						small = current.words[0];
						rest = other % small;
					}
					while (((rest | small) & 1u) == 0u)
					{
						rest >>= 1;
						small >>= 1;
						shift++;
					}
					while (rest != 0u)
					{
						while ((rest & 1u) == 0u)
						{
							rest >>= 1;
						}
						while ((small & 1u) == 0u)
						{
							small >>= 1;
						}
						if (rest >= small)
						{
							rest = rest - small >> 1;
						}
						else
						{
							small = small - rest >> 1;
						}
					}
					return small << shift;
				}

				public static uint InverseModuloSmall(BigNumber value, uint modulus)
				{
					if (StringTable.IsEnabled(104))
					{
						return 0u;
					}
					uint divisor = modulus;
					uint remainder = value % modulus;
					uint lower = 0u;
					uint upper = 1u;
					while (remainder != 0u)
					{
						if (remainder == 1u)
						{
							return upper;
						}
						lower += divisor / remainder * upper;
						divisor %= remainder;
						if (divisor == 0u)
						{
							break;
						}
						if (divisor == 1u)
						{
							return modulus - lower;
						}
						upper += remainder / divisor * lower;
						remainder %= divisor;
					}
					return 0u;
				}

				public static BigNumber InverseModuloBig(BigNumber value, BigNumber modulus)
				{
					BigNumber[] coefficients = null;
					BigNumber[] quotients = null;
					BigNumber[] remainders = null;
					int step = 0;
					BigNumber divisor = null;
					BigNumber remainder = null;
					ab ring = null;
					bool resumeWithUpdate = StringTable.IsEnabled(108);
					if (!resumeWithUpdate)
					{
						if (modulus.wordCount == 1u)
						{
							return InverseModuloSmall(value, modulus.words[0]);
						}
						coefficients = new BigNumber[]
						{
							0u, 1u
						};
						quotients = new BigNumber[2];
						remainders = new BigNumber[]
						{
							0u, 0u
						};
						step = 0;
						divisor = modulus;
						remainder = value;
						ring = new ab(modulus);
					}
					while (resumeWithUpdate || remainder != 0u)
					{
						if (resumeWithUpdate || step > 1)
						{
							BigNumber next = ring.vg(coefficients[0], coefficients[1] * quotients[0]);
							coefficients[0] = coefficients[1];
							coefficients[1] = next;
						}
						resumeWithUpdate = false;
						BigNumber[] division = DivideAndRemainder(divisor, remainder);
						quotients[0] = quotients[1];
						quotients[1] = division[0];
						remainders[0] = remainders[1];
						remainders[1] = division[1];
						divisor = remainder;
						remainder = division[1];
						step++;
					}
					if (remainders[0] != 1u)
					{
						throw new ArithmeticException(StringTable.LookupString(12168));
					}
					return ring.vg(coefficients[0], coefficients[1] * quotients[0]);
				}

				public BigNumberOperations()
				{
					RuntimeInit.InitHelper.EnsureInitialized();
				}
			}
		}

		internal struct LayoutInfo
		{
			public IntPtr Handle;

			public ShortName First;

			public ShortName Second;

			public int Flags;
		}

		internal struct ShortName
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
			public string Label;
		}

		internal struct DirectoryEntryData
		{
			public IntPtr Handle;

			public int Index;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string Path;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			public string AlternateName;

			public uint Attributes;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public byte[] Reserved;

			public int ModifiedStamp;

			public uint CreatedTime;

			public uint AccessedTime;

			public IntPtr Reserve;

			public LayoutInfo Start;

			public LayoutInfo End;

			public LayoutInfo Anchor;

			public bool IsActive;

			public LayoutInfo Offset;

			public LayoutInfo Extent;

			public int Left;

			public int Top;
		}

		[System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
		internal delegate void ActivateCompletedHandler(object sender, ActivateCompletedEventArgs e);
	}
}
