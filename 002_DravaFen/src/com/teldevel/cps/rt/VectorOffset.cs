/*
 * Wraps an int offset that is typed as referring to a vector.
 */
#nullable enable
#pragma warning disable CS0108, CS0114
namespace com.teldevel.cps.rt
{
	using global::System.Text;

	internal struct VectorOffset
	{
		public int Value;
		
		public VectorOffset(int value)
		{
			this.Value = value;
		}
	}
}
