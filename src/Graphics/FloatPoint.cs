/*
 * Holds a mutable two-dimensional point with double-precision X and Y coordinates.
 */
namespace Rentano.Utils.Graphics
{
	public struct FloatPoint
	{
		public double X;
		public double Y;
	}
}
