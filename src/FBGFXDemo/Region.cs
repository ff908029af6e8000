/*
 * A plain rectangle given by four edge coordinates; the constructor takes them in left, top,
 * right, bottom order.
 */
namespace FBGFXDemo
{
	// A simple rectangular region.
	struct Region
	{
		public int top;
		public int left;
		public int bottom;
		public int right;

		// Constructor
		public Region(int l, int t, int r, int b)
		{
			top = t;
			left = l;
			bottom = b;
			right = r;
		}
	}
}
