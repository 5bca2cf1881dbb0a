/*
 * Wraps an int offset that is typed as referring to a string.
 */
#nullable enable
#pragma warning disable CS0108, CS0114
namespace com.teldevel.cps.rt {
	using global::System.Text;

	internal struct StringOffset {
		public int Value;
		
		public StringOffset(int value) {
			this.Value = value;
		}
	}
}
