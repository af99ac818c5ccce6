using System;
using System.Security.Cryptography;


namespace Rentano.Utils.Helpers {
	/// <summary>
	/// Gathers common methods for handling bits and bytes.
	/// </summary>
	public class BitByteHelper {
		/// <summary>
		/// Returns a positive, pseudo random value between 0 and 2^28 - 1.
		/// </summary>
		/// <returns>The random number.</returns>
		public static int GetRandom() {
			byte[] bytes = new byte[4];

			// GetNonZeroBytes makes each byte between 1 and 255.
			using (RandomNumberGenerator generator = RandomNumberGenerator.Create()) {
				generator.GetNonZeroBytes(bytes);
			}

			int result = 0;

			for (int i = 0; i < bytes.Length; i++) {
				result |= bytes[i] << i * 8;
			}

			// Keeping the low 28 bits clears the sign bit. Bytes 01 02 03 04 assemble to
			// 0x04030201 and mask to 0x4030201.
			return result & 0xFFFFFFF;
		}


		/// <summary>
		/// Returns a copy of a subarray in the specified array.
		/// </summary>
		/// <param name="array">The array to copy.</param>
		/// <param name="start">The first index.</param>
		/// <param name="length">The length.</param>
		/// <returns>The copy of the subarray.</returns>
		public static byte[] GetSubArray(byte[] array, int start, int length) {
			if (array == null) {
				throw new ArgumentNullException("array");
			}

			// Start must be a valid index, so an empty array always throws, while a length of 0 is
			// accepted.
			if (start < 0 || start >= array.Length) {
				throw new ArgumentOutOfRangeException("start");
			}

			if (length < 0 || length > array.Length - start) {
				throw new ArgumentOutOfRangeException("length");
			}

			byte[] subArray = new byte[length];

			Array.ConstrainedCopy(array, start, subArray, 0, length);

			return subArray;
		}


		/// <summary>
		/// Converts an array of bytes into a long number.
		/// </summary>
		/// <param name="bytes">The array to convert.</param>
		/// <returns>The long number.</returns>
		public static long ConvertByteArrayToLong(params byte[] bytes) {
			if (bytes == null) {
				throw new ArgumentNullException("bytes");
			}

			if (bytes.Length > 8) {
				throw new ArgumentOutOfRangeException("bytes");
			}

			ulong result = 0;

			for (int i = 0; i < bytes.Length; i++) {
				// Widen to ulong before shifting, because an int shift count wraps at 32 and bytes
				// 4 to 7 would land on the low bits. Least significant byte first: {0x01, 0x02}
				// gives 513, and an empty array gives 0.
				result |= (ulong)bytes[i] << i * 8;
			}

			// Eight bytes with the last one at 0x80 or more give a negative value.
			return (long)result;
		}


		/// <summary>
		/// Converts a long number to an array of bytes.
		/// </summary>
		/// <param name="data">The long number.</param>
		/// <returns>The array of bytes.</returns>
		public static byte[] ConvertLongToByteArray(long data) {
			byte[] result = new byte[8];

			for (int i = 0; i < result.Length; i++) {
				// Least significant byte first, mirroring ConvertByteArrayToLong, so 513 gives
				// {0x01, 0x02, 0, 0, 0, 0, 0, 0}.
				result[i] |= (byte)((data >> i * 8) & 0xFF);
			}

			return result;
		}
	}
}
