/*
 * Tests BitByteHelper's sub-array copy, its byte and long conversion and its random range, then
 * ConvMatrix.SetAll.
 */
using System;
using Rentano.Utils.Graphics;
using Rentano.Utils.Helpers;
using Xunit;

namespace Rentano.Utils.Tests
{
    public class BitByteHelperTests
    {
        [Fact]
        public void GetSubArrayCopiesAndChecksItsArguments()
        {
            byte[] array = { 1, 2, 3, 4 };

            Assert.Equal(new byte[] { 2, 3 }, BitByteHelper.GetSubArray(array, 1, 2));
            // A zero length at the last index gives an empty array, but start must be a valid
            // index: 4 on a 4-byte array, or 0 on an empty array, throws for start.
            Assert.Empty(BitByteHelper.GetSubArray(array, 3, 0));
            Assert.Throws<ArgumentNullException>(() => BitByteHelper.GetSubArray(null, 0, 0));
            Assert.Equal("start", Assert.Throws<ArgumentOutOfRangeException>(() => BitByteHelper.GetSubArray(array, 4, 0)).ParamName);
            Assert.Equal("start", Assert.Throws<ArgumentOutOfRangeException>(() => BitByteHelper.GetSubArray(new byte[0], 0, 0)).ParamName);
            // Start 1 plus length 4 runs one past the end, so length is the argument blamed.
            Assert.Equal("length", Assert.Throws<ArgumentOutOfRangeException>(() => BitByteHelper.GetSubArray(array, 1, 4)).ParamName);
        }

        [Fact]
        public void LongRoundTripsThroughBytes()
        {
            // Bytes are little-endian: 1 + 2 × 256 = 513, and converting back gives eight bytes
            // padded with zeros.
            Assert.Equal(513, BitByteHelper.ConvertByteArrayToLong(1, 2));
            Assert.Equal(new byte[] { 1, 2, 0, 0, 0, 0, 0, 0 }, BitByteHelper.ConvertLongToByteArray(513));
            foreach (long value in new[] { 0L, 0x0102030405060708L, -2L, long.MinValue })
                Assert.Equal(value, BitByteHelper.ConvertByteArrayToLong(BitByteHelper.ConvertLongToByteArray(value)));
            // Nine bytes do not fit in a long; negative values still round-trip through all eight
            // bytes.
            Assert.Throws<ArgumentOutOfRangeException>(() => BitByteHelper.ConvertByteArrayToLong(new byte[9]));
            Assert.Throws<ArgumentNullException>(() => BitByteHelper.ConvertByteArrayToLong(null));
        }

        [Fact]
        public void GetRandomStaysIn28Bits()
        {
            for (int i = 0; i < 100; i++)
            {
                int value = BitByteHelper.GetRandom();
                // 0xFFFFFFF is 28 set bits, the upper bound checked over 100 draws.
                Assert.InRange(value, 0, 0xFFFFFFF);
            }
        }

    }

    public class ConvMatrixTests
    {
        [Fact]
        public void SetAllSetsTheNineCells()
        {
            var matrix = new ConvMatrix();
            matrix.SetAll(7);

            // SetAll fills only the nine cells; Factor keeps 1 and Offset keeps 0.
            Assert.Equal(new[] { 7, 7, 7, 7, 7, 7, 7, 7, 7, 1, 0 }, new[] { matrix.TopLeft, matrix.TopMid, matrix.TopRight, matrix.MidLeft, matrix.Pixel, matrix.MidRight, matrix.BottomLeft, matrix.BottomMid, matrix.BottomRight, matrix.Factor, matrix.Offset });
        }
    }
}
