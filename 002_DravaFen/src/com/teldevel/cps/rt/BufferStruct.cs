/*
 * Pairs a position with a gt80qX0UbVkN9wMN buffer; both are set once in the constructor, because
 * their setters are private.
 */
#nullable enable
#pragma warning disable CS0108, CS0114
namespace com.teldevel.cps.rt
{
	using System;
	
	using global::System.Text;

	internal struct BufferStruct
	{
		private int position;
		private gt80qX0UbVkN9wMN buffer;

		public int Position
		{
			get => position;
			private set => position = value;
		}

		public gt80qX0UbVkN9wMN Buffer
		{
			get => buffer;
			private set => buffer = value;
		}

		public BufferStruct(int bufferPosition, gt80qX0UbVkN9wMN byteBuffer)
		{
			// Clearing the struct first makes every field definitely assigned, which the language
			// requires before the property setters below can be called.
			this = default;
			this.Buffer = byteBuffer;
			this.Position = bufferPosition;
		}
	}
}
