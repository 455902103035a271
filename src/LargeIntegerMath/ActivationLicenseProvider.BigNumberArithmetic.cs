/*
 * Unsigned arbitrary-precision integers stored as 32-bit words, least significant first, of which
 * wordCount are in use. Add, Subtract and the small-divisor routines work word by word with a
 * carry or remainder. Full division goes through System.Numerics.BigInteger, and ModPow is built
 * on * and %. Compare, == and GetHashCode read only wordCount words and assume no zero top word,
 * so every result is passed through Normalize before it is returned. The nested ab gives
 * subtraction modulo a fixed number.
 */
using System;
using System.ComponentModel;
using System.Numerics;

namespace LargeIntegerMath
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		private partial class BigNumber
		{
			/// <summary>
			/// Also the sign argument of BigNumber(CompareResult, uint).
			/// </summary>
			public enum CompareResult { Less = -1, Equal = 0, Greater = 1 }

			/// <summary>
			/// Drops the unused top words, keeping one word for zero.
			/// </summary>
			public void Normalize()
			{
				if (words.Length == 0)
					words = new uint[1];
				if (wordCount == 0u)
					wordCount = 1u;
				// Example: words {5, 0, 0} with wordCount 3 ends with wordCount 1; zero keeps one
				// word, so wordCount is never 0 afterwards.
				while (wordCount > 1u && words[wordCount - 1u] == 0u)
					wordCount--;
			}

			/// <summary>
			/// Big-endian without leading zero bytes, the inverse of BigNumber(byte[]); zero gives an
			/// empty array.
			/// </summary>
			public byte[] GetBytes()
			{
				byte[] bytes = new byte[wordCount * 4u];
				for (uint i = 0u; i < wordCount; i++)
				{
					uint word = words[i];
					// Word i lands in bytes end-3..end, counted from the back, so words[0] becomes
					// the last four bytes. Example: a single word 0x00000102 gives 00 00 01 02,
					// and the zero strip leaves {01, 02}.
					int end = bytes.Length - 1 - (int)(i * 4u);
					bytes[end] = (byte)word;
					bytes[end - 1] = (byte)(word >> 8);
					bytes[end - 2] = (byte)(word >> 16);
					bytes[end - 3] = (byte)(word >> 24);
				}
				int zeros = 0;
				while (zeros < bytes.Length && bytes[zeros] == 0)
					zeros++;
				byte[] result = new byte[bytes.Length - zeros];
				Array.Copy(bytes, zeros, result, 0, result.Length);
				return result;
			}

			public BigNumber ModPow(BigNumber exponent, BigNumber modulus)
			{
				BigNumber result = 1u;
				BigNumber power = this % modulus;
				// Square-and-multiply from the exponent's top bit down. Leading zero bits only
				// square 1. Example: exponent 5 (binary 101) leaves power^5 mod modulus.
				for (int bit = (int)exponent.wordCount * 32 - 1; bit >= 0; bit--)
				{
					result = result * result % modulus;
					if ((exponent.words[bit >> 5] >> (bit & 31) & 1u) != 0u)
						result = result * power % modulus;
				}
				return result % modulus;
			}

			public BigNumber Gcd(BigNumber other)
			{
				return BigNumberOperations.GreatestCommonDivisor(this, other);
			}

			public static BigNumber operator *(BigNumber left, BigNumber right)
			{
				// A product has at most as many words as its two factors together, so this buffer
				// always fits it; the unused top words are removed by Normalize.
				BigNumber product = new BigNumber(CompareResult.Greater, left.wordCount + right.wordCount);
				BigNumberOperations.MultiplyRowInto(left.words, 0u, left.wordCount, right.words, 0u, right.wordCount, product.words, 0u);
				product.Normalize();
				return product;
			}

			public static bool operator ==(BigNumber left, BigNumber right) => BigNumberOperations.Compare(left, right) == CompareResult.Equal;
			public static bool operator !=(BigNumber left, BigNumber right) => !(left == right);
			/// <summary>
			/// Only a single-word number can equal a uint, so this depends on the left side being
			/// normalized.
			/// </summary>
			public static bool operator ==(BigNumber left, uint right) => left.wordCount == 1u && left.words[0] == right;
			public static bool operator !=(BigNumber left, uint right) => !(left == right);
			public static bool operator <(BigNumber left, BigNumber right) => BigNumberOperations.Compare(left, right) == CompareResult.Less;
			public static bool operator >(BigNumber left, BigNumber right) => BigNumberOperations.Compare(left, right) == CompareResult.Greater;
			public static bool operator <=(BigNumber left, BigNumber right) => !(left > right);
			public static bool operator >=(BigNumber left, BigNumber right) => !(left < right);

			public override bool Equals(object other) => other is BigNumber && this == (BigNumber)other;

			/// <summary>
			/// Normalized equal numbers share wordCount and words[0], so equal values hash alike.
			/// </summary>
			public override int GetHashCode() => (int)words[0] ^ (int)wordCount;

			/// <summary>
			/// The ring of the integers modulo a number, as InverseModuloBig uses it.
			/// </summary>
			internal class ab
			{
				private BigNumber modulus;

				public ab(BigNumber modulus)
				{
					this.modulus = modulus;
				}

				/// <summary>
				/// (a - b) mod modulus.
				/// </summary>
				public BigNumber vg(BigNumber a, BigNumber b)
				{
					BigNumber left = a % modulus;
					BigNumber right = b % modulus;
					if (left >= right)
						return left - right;
					// Both sides are already reduced, so right - left is below modulus. Example
					// with modulus 7, a = 2, b = 5: 7 - (5 - 2) = 4, which is -3 mod 7.
					return modulus - (right - left);
				}
			}

			internal sealed partial class BigNumberOperations
			{
				public static CompareResult Compare(BigNumber left, BigNumber right)
				{
					// More words means a larger number only because normalized values have no zero
					// top word; otherwise the words are compared from the top down.
					if (left.wordCount != right.wordCount)
						return left.wordCount > right.wordCount ? CompareResult.Greater : CompareResult.Less;
					for (int i = (int)left.wordCount - 1; i >= 0; i--)
					{
						if (left.words[i] != right.words[i])
							return left.words[i] > right.words[i] ? CompareResult.Greater : CompareResult.Less;
					}
					return CompareResult.Equal;
				}

				public static BigNumber Add(BigNumber left, BigNumber right)
				{
					// One word more than the longer operand, so the last carry has room. Example:
					// 0xFFFFFFFF + 1 gives words {0, 1}.
					uint length = Math.Max(left.wordCount, right.wordCount) + 1u;
					BigNumber sum = new BigNumber(CompareResult.Greater, length);
					ulong carry = 0uL;
					for (uint i = 0u; i < length; i++)
					{
						// Two words plus a carry of at most 1 stay below 2^33, so the ulong cannot
						// overflow.
						carry += (i < left.wordCount ? left.words[i] : 0u) + (ulong)(i < right.wordCount ? right.words[i] : 0u);
						sum.words[i] = (uint)carry;
						carry >>= 32;
					}
					sum.Normalize();
					return sum;
				}

				/// <summary>
				/// left - right, where left is the larger.
				/// </summary>
				public static BigNumber Subtract(BigNumber left, BigNumber right)
				{
					BigNumber difference = new BigNumber(CompareResult.Greater, left.wordCount);
					long borrow = 0L;
					for (uint i = 0u; i < left.wordCount; i++)
					{
						// The difference lies between -2^32 and 2^32-1. A negative value is cast
						// to its low 32 bits, which is word + 2^32, with a borrow of 1. Example: 0
						// - 1 stores 0xFFFFFFFF and borrows.
						long word = (long)left.words[i] - (i < right.wordCount ? right.words[i] : 0u) - borrow;
						borrow = word < 0L ? 1L : 0L;
						difference.words[i] = (uint)word;
					}
					difference.Normalize();
					return difference;
				}

				public static uint ModSmall(BigNumber dividend, uint divisor)
				{
					ulong remainder = 0uL;
					for (int i = (int)dividend.wordCount - 1; i >= 0; i--)
						remainder = (remainder << 32 | dividend.words[i]) % divisor;
					return (uint)remainder;
				}

				public static BigNumber DivideSmall(BigNumber dividend, uint divisor)
				{
					BigNumber quotient = new BigNumber(CompareResult.Greater, dividend.wordCount);
					ulong remainder = 0uL;
					for (int i = (int)dividend.wordCount - 1; i >= 0; i--)
					{
						// Same running remainder as ModSmall. Each quotient word is below 2^32
						// because the remainder carried in is below divisor.
						remainder = remainder << 32 | dividend.words[i];
						quotient.words[i] = (uint)(remainder / divisor);
						remainder %= divisor;
					}
					quotient.Normalize();
					return quotient;
				}

				/// <summary>
				/// The quotient and the remainder; the long division is done by System.Numerics.
				/// </summary>
				public static BigNumber[] DivideAndRemainder(BigNumber dividend, BigNumber divisor)
				{
					BigInteger remainder;
					// BigInteger.DivRem throws DivideByZeroException for a zero divisor. With
					// non-negative operands, both the quotient and the remainder are non-negative.
					BigInteger quotient = BigInteger.DivRem(ToBigInteger(dividend), ToBigInteger(divisor), out remainder);
					return new BigNumber[] { FromBigInteger(quotient), FromBigInteger(remainder) };
				}

				private static BigInteger ToBigInteger(BigNumber value)
				{
					byte[] bytes = value.GetBytes();
					// The extra top byte stays 0, so BigInteger reads the value as non-negative
					// even when its top bit is set. Example: {0x80} becomes {0x80, 0x00} = 128,
					// not -128. Zero, whose GetBytes is empty, becomes {0x00} = 0.
					byte[] littleEndian = new byte[bytes.Length + 1];
					for (int i = 0; i < bytes.Length; i++)
						littleEndian[i] = bytes[bytes.Length - 1 - i];
					return new BigInteger(littleEndian);
				}

				private static BigNumber FromBigInteger(BigInteger value)
				{
					// ToByteArray is little-endian two's complement and may end in a 0x00 sign
					// byte. Reversed to big-endian, that byte becomes a leading zero.
					byte[] bytes = value.ToByteArray();
					Array.Reverse(bytes);
					return new BigNumber(bytes);
				}
			}
		}
	}
}
