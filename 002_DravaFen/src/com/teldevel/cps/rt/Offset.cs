/*
 * Wraps an int offset; T only tags the struct type it refers to.
 */
#nullable enable
#pragma warning disable CS0108, CS0114
namespace com.teldevel.cps.rt
{
	using global::System.Text;

	internal struct Offset<T> where T : struct
	{
		public int Value;
		
		public Offset(int value)
		{
			this.Value = value;
		}
	}
}
