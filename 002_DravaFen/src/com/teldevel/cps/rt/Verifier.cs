/*
 * Checks that a FlatBuffers byte buffer is well formed before it is read. Every offset, table,
 * vtable, field, string, vector, union and nested buffer must lie within the bound that
 * buffer.jez() gives, must be aligned when Options.jgv() is true, and must stay within the
 * options' depth and table limits. VerifyBuffer resets the counters, checks the optional size
 * prefix and identifier, and follows the root offset to a delegate action. Actions receive this
 * verifier and a position, so one instance carries Depth and NumTables through the whole walk.
 * Checks return false at the first failure; only an identifier of the wrong length throws.
 */
#nullable enable
#pragma warning disable CS0108, CS0114
namespace com.teldevel.cps.rt
{
	using System;
	
	using global::System.Text;

	internal class Verifier
	{
		private gt80qX0UbVkN9wMN buffer;
		private Zqll5jhwUsuEE options;
		/// <summary>
		/// Tables currently open: VerifyTableStart raises this count and VerifyTableEnd lowers it.
		/// </summary>
		private int depth;
		/// <summary>
		/// Tables started since VerifyBuffer last reset it; it is never lowered, so it limits the
		/// total walk.
		/// </summary>
		private int numTables;

		/// <summary>
		/// Byte widths of the format's scalars and offsets; MaxBufferSize equals int.MaxValue.
		/// </summary>
		public const int SizeOfByte = 1;
		public const int SizeOfInt = 4;
		public const int SizeOfUOffset = 4;
		public const int SizeOfSOffset = 4;
		public const int SizeOfVOffset = 2;
		public const int SizeOfUInt = 4;
		public const int MaxBufferSize = 2147483647;
		public const int FileIdentifierLength = 4;

		public int Depth
		{
			get => depth;
			set => depth = value;
		}

		public int NumTables
		{
			get => numTables;
			set => numTables = value;
		}

		public Zqll5jhwUsuEE Options
		{
			get => options;
			set => options = value;
		}

		public gt80qX0UbVkN9wMN Buffer
		{
			get => buffer;
			set => buffer = value;
		}

		/// <summary>
		/// Leaves Buffer and Options null; both must be set through their properties before any
		/// check or Set call.
		/// </summary>
		public Verifier()
		{
			buffer = null;
			options = null;
			depth = 0;
			numTables = 0;
		}

		public Verifier(gt80qX0UbVkN9wMN byteBuffer, Zqll5jhwUsuEE verifierOptions)
		{
			buffer = byteBuffer;
			// A null options argument is replaced by a new Zqll5jhwUsuEE.
			options = verifierOptions ?? new Zqll5jhwUsuEE();
			depth = 0;
			numTables = 0;
		}

		public bool VerifyTableStart(global::System.UInt32 tablePosition)
		{
			// Both counters rise before any check, so a table that fails still counts toward the
			// limits; VerifyTableEnd lowers only Depth.
			depth++;
			numTables++;
			// A table starts with a 4-byte signed offset to its vtable, which must be aligned and
			// in bounds before it is read.
			if (!CheckElement(tablePosition, 4UL))
			{
				return false;
			}

			// The vtable sits at the table position minus that signed offset, so it can lie before
			// or after the table: a table at 40 with offset 12 gives 28, and with offset -12 gives
			// 52. The long arithmetic keeps the subtraction signed.
			global::System.UInt32 vtablePosition = (uint)((long)tablePosition - ReadInt(buffer, System.Convert.ToInt32(tablePosition)));
			// The vtable's first short is its own size, which must be even and must fit in the
			// buffer from the vtable's start; for example, size 8 at 28 needs bytes 28 to 35.
			return CheckComplexity() && CheckElement(vtablePosition, 2UL) && CheckAlignment(System.Convert.ToUInt32(ReadShort(buffer, System.Convert.ToInt32(vtablePosition))), 2UL) && CheckBounds(vtablePosition, System.Convert.ToUInt64(ReadShort(buffer, System.Convert.ToInt32(vtablePosition))));
		}

		private bool CheckString(global::System.UInt32 position)
		{
			// A string is a byte vector; CheckVector also returns in jgy the position just past
			// its last byte.
			aqh result = CheckVector(position, 1UL);
			// Only when Options.jgx() is true, the byte at that position must be in bounds and
			// read as 0; "abc" at 20 has length 3 and ends at 27, so byte 27 must be 0.
			if (Options.jgx())
			{
				result.UTcgy2KPPpjbuYT9Wh = result.UTcgy2KPPpjbuYT9Wh && CheckElement(result.jgy, 1UL);
				result.UTcgy2KPPpjbuYT9Wh = result.UTcgy2KPPpjbuYT9Wh && buffer.jfa(System.Convert.ToInt32(result.jgy)) == 0;
			}
			return result.UTcgy2KPPpjbuYT9Wh;
		}

		private bool VerifyBufferFrom(string? identifier, global::System.UInt32 start, Du1_SLxVAp76_SxJKHC43Hi verifyAction)
		{
			// A null or empty identifier skips the identifier check; VerifyNestedBuffer passes an
			// empty one.
			if (identifier != null && identifier.Length > 0)
			{
				// The bound must be at least 8 bytes, enough for the root offset and the 4
				// identifier bytes after it.
				if (buffer.jez() < 8 || !BufferHasIdentifier(buffer, start, identifier))
				{
					return false;
				}
			}
			// The root offset at start must be valid before it is followed to the root table,
			// which is handed to the action.
			if (!VerifyUOffset(start))
			{
				return false;
			}
			global::System.UInt32 tablePosition = GetIndirectPosition(start);
			return RunVerifyAction(tablePosition, verifyAction);
		}

		private bool BufferHasIdentifier(gt80qX0UbVkN9wMN target, global::System.UInt32 start, string identifier)
		{
			// A wrong-length identifier is a caller error, so it throws instead of returning
			// false.
			if (identifier.Length != 4)
			{
				throw new System.ArgumentException("FlatBuffers: file identifier must be length" + System.Convert.ToString(4));
			}
			for (int index = 0; index < 4; index++)
			{
				// Identifier bytes are read at start+4 to start+7, right after the root offset,
				// and each character is compared as a signed byte.
				if ((sbyte)identifier[index] != buffer.jfa(System.Convert.ToInt32(4 + index + start)))
				{
					return false;
				}
			}
			return true;
		}

		public bool VerifyElement(global::System.UInt32 position, ulong elementSize, ulong alignment)
		{
			// Checks a position the caller already holds: alignment first, then bounds.
			return CheckAlignment(position, alignment) && CheckBounds(position, elementSize);
		}

		public bool VerifyTableEnd(global::System.UInt32 tablePosition)
		{
			// Always succeeds; it only closes the table opened by VerifyTableStart, so that
			// sibling tables don't add to Depth.
			int currentDepth = Depth;
			Depth = currentDepth - 1;
			return true;
		}

		public bool VerifyString(global::System.UInt32 position)
		{
			return CheckString(position);
		}

		private bool CheckBounds(global::System.UInt32 position, ulong elementSize)
		{
			// An element must be smaller than the bound and must start no later than the bound
			// minus its size. Testing the size first keeps the unsigned subtraction from wrapping.
			// With a bound of 100, a 4-byte element fits at 96 but not at 97, and a size equal to
			// the bound fails even at 0.
			return elementSize < System.Convert.ToUInt64(buffer.jez()) && !(position > System.Convert.ToUInt32(buffer.jez()) - elementSize);
		}

		private bool VerifyVector(global::System.UInt32 position, ulong elementSize)
		{
			return CheckVector(position, elementSize).UTcgy2KPPpjbuYT9Wh;
		}

		public bool VerifyTable(global::System.UInt32 tablePosition, short vtableOffset, Du1_SLxVAp76_SxJKHC43Hi verifyAction, bool required)
		{
			// Same shape as the field checks that follow: a position of 0 means the vtable omits
			// the field, which passes unless it is required. Otherwise the stored offset must be
			// valid before it is followed.
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, vtableOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 childPosition = GetIndirectPosition(fieldPosition);
			return RunVerifyAction(childPosition, verifyAction);
		}

		public bool VerifyString(global::System.UInt32 tablePosition, short vtableOffset, bool required)
		{
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, vtableOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 stringPosition = GetIndirectPosition(fieldPosition);
			return CheckString(stringPosition);
		}

		public bool VerifyVectorOfUnions(global::System.UInt32 tablePosition, short typesOffset, short valuesOffset, SYMoLur5jCf5RzbxhMwCHEZ verifyAction, bool required)
		{
			// A union vector uses two parallel fields: a vector of 1-byte type tags and a vector
			// of 4-byte offsets to the values. The types field alone decides whether the pair
			// counts as absent.
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, typesOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 typesPosition = GetIndirectPosition(fieldPosition);
			fieldPosition = GetFieldPosition(tablePosition, valuesOffset);
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 valuesPosition = GetIndirectPosition(fieldPosition);
			if (!VerifyVector(typesPosition, 1UL) || !VerifyVector(valuesPosition, 4UL))
			{
				return false;
			}
			// These lengths are read after VerifyVector has proved both length prefixes in bounds.
			global::System.UInt32 typesLength = ReadUInt(buffer, typesPosition);
			global::System.UInt32 valuesLength = ReadUInt(buffer, valuesPosition);
			// Element i of each vector describes the same union value, so the two lengths must
			// match.
			if (typesLength != valuesLength)
			{
				return false;
			}
			global::System.UInt32 typesStart = typesPosition + 4u;
			global::System.UInt32 valuesStart = valuesPosition + 4u;
			for (global::System.UInt32 index = 0u; index < typesLength; index++)
			{
				byte unionType = this.buffer.R8LowycY2(System.Convert.ToInt32(typesStart + index));
				// Each value slot is 4 bytes, and its offset counts from the slot itself: element
				// 2 of a vector whose data starts at 100 has its slot at 108.
				global::System.UInt32 valueOffsetPosition = valuesStart + index * 4u;
				if (!VerifyUOffset(valueOffsetPosition))
				{
					return false;
				}
				global::System.UInt32 valuePosition = GetIndirectPosition(valueOffsetPosition);
				// The action receives the type tag and the value's position and checks that value;
				// the first false stops the loop.
				if (!verifyAction.Invoke(this, unionType, valuePosition))
				{
					return false;
				}
			}
			return true;
		}

		public bool VerifyUnion(global::System.UInt32 tablePosition, short typeOffset, short valueOffset, SYMoLur5jCf5RzbxhMwCHEZ verifyAction, bool required)
		{
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, typeOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			// The type tag is one byte, so every alignment check passes and only the bounds
			// matter.
			if (!CheckAlignment(fieldPosition, 1UL) || !CheckBounds(fieldPosition, 1UL))
			{
				return false;
			}
			byte unionType = this.buffer.R8LowycY2(System.Convert.ToInt32(fieldPosition));
			fieldPosition = GetFieldPosition(tablePosition, valueOffset);
			// A type with no value field still reaches the action, with buffer.jez() as the
			// position.
			if (fieldPosition == 0UL)
			{
				return verifyAction.Invoke(this, unionType, System.Convert.ToUInt32(buffer.jez()));
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 valuePosition = GetIndirectPosition(fieldPosition);
			return verifyAction.Invoke(this, unionType, valuePosition);
		}

		/// <summary>
		/// The Set methods change the Options object and return this so calls can be chained;
		/// nested verifiers built by VerifyNestedBuffer share that object and see the changes.
		/// </summary>
		public Verifier SetMaxDepth(int value)
		{
			options.jgw(value);
			return this;
		}

		public Verifier SetAlignmentCheck(bool value)
		{
			options.PUWrscPBVGWxOpxLQpR7hLqy(value);
			return this;
		}

		public Verifier SetStringEndCheck(bool value)
		{
			options.k5AVZvm6S5dvbNra1puXxLmB(value);
			return this;
		}

		public Verifier SetMaxTables(int value)
		{
			options.EROFMbuu2h7JWFAbYu(value);
			return this;
		}

		private global::System.UInt32 GetIndirectPosition(global::System.UInt32 position)
		{
			// Follows an unsigned offset stored at position, measured from that position: a value
			// of 8 stored at 12 points to 20.
			return position + ReadUInt(buffer, position);
		}

		private short GetVOffset(int tablePosition, short vtableOffset)
		{
			short result = 0;
			try
			{
				// The table's first int is the signed distance back to its vtable, whose first
				// short gives the vtable's size in bytes.
				int vtablePosition = tablePosition - ReadInt(buffer, tablePosition);
				// A slot at or past that size belongs to a field the vtable doesn't list, and it
				// reads as 0 (absent): with size 8, offset 6 is read and offset 8 is not.
				if (vtableOffset < ReadShort(buffer, vtablePosition))
				{
					result = ReadShort(buffer, vtablePosition + vtableOffset);
				}
				else
				{
					result = 0;
				}
			}
			catch (System.Exception e)
			{
				// A read that throws is written to the console and the field reads as 0, so
				// callers treat it as absent.
				System.Console.WriteLine("Exception: {0}", (object)e);
				return result;
			}
			return result;
		}

		private global::System.UInt32 GetFieldPosition(global::System.UInt32 tablePosition, short vtableOffset)
		{
			global::System.UInt32 position = 0u;
			short offset = GetVOffset(System.Convert.ToInt32(tablePosition), vtableOffset);
			// A stored 0 stays the absent marker; otherwise the field lies at the table position
			// plus that offset, so 40 plus 6 gives 46.
			if (offset != 0)
			{
				position = System.Convert.ToUInt32(tablePosition + offset);
			}
			else
			{
				position = 0u;
			}
			return position;
		}

		public bool VerifyVectorOfStrings(global::System.UInt32 tablePosition, short vtableOffset, bool required)
		{
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, vtableOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 vectorPosition = GetIndirectPosition(fieldPosition);
			// Each element is an offset to a string, and each string is checked through
			// VerifyStringAction.
			return VerifyVectorOfOffsets(vectorPosition, new Du1_SLxVAp76_SxJKHC43Hi(VerifyStringAction));
		}

		public bool VerifyNestedBuffer(global::System.UInt32 tablePosition, short vtableOffset, Du1_SLxVAp76_SxJKHC43Hi verifyAction, bool required)
		{
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, vtableOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			// A nested buffer is stored as a byte vector; with no action, only that vector's
			// bounds are checked.
			global::System.UInt32 vectorPosition = GetIndirectPosition(fieldPosition);
			if (!VerifyVector(vectorPosition, 1UL))
			{
				return false;
			}
			if (verifyAction != null)
			{
				// The bytes after the 4-byte length become a new gt80qX0UbVkN9wMN that a separate
				// verifier checks.
				global::System.UInt32 length = ReadUInt(buffer, vectorPosition);
				global::System.UInt32 dataPosition = vectorPosition + 4u;
				// The nested verifier shares Options but starts its own Depth and NumTables at 0,
				// so its tables don't count against the outer limits; it verifies from 0 with no
				// identifier.
				Verifier nestedVerifier = new Verifier(new gt80qX0UbVkN9wMN(buffer.pwvxPhuYzRiCV(System.Convert.ToInt32(dataPosition), System.Convert.ToInt32(length))), Options);
				if (!nestedVerifier.VerifyBufferFrom("", 0u, verifyAction))
				{
					return false;
				}
			}
			return true;
		}

		private bool CheckComplexity()
		{
			// Depth may reach Options.SPePAUqGLM9snXrEHk() and NumTables may reach Options.jgu(),
			// but neither may exceed its limit.
			return Depth <= Options.SPePAUqGLM9snXrEHk() && !(NumTables > Options.jgu());
		}

		public bool VerifyVectorOfData(global::System.UInt32 tablePosition, short vtableOffset, ulong elementSize, bool required)
		{
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, vtableOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 vectorPosition = GetIndirectPosition(fieldPosition);
			// Checks only the vector's length and bounds; its fixed-size elements get no
			// per-element check.
			return VerifyVector(vectorPosition, elementSize);
		}

		public bool VerifyBuffer(string? identifier, bool sizePrefixed, Du1_SLxVAp76_SxJKHC43Hi verifyAction)
		{
			// Counters are reset so that one verifier can check several buffers in turn.
			Depth = 0;
			NumTables = 0;
			// Verification starts at the position buffer._a4IUvWqiWwKMkgdaG() returns, not at 0.
			global::System.UInt32 start = (uint)buffer._a4IUvWqiWwKMkgdaG();
			if (sizePrefixed)
			{
				// With a size prefix, the root offset comes 4 bytes later, and the prefix must
				// equal the number of bytes after it: a start of 0 and a bound of 64 give a start
				// of 4 and a required prefix of 60.
				start = (uint)(buffer._a4IUvWqiWwKMkgdaG() + 4);
				if (!CheckElement((global::System.UInt32)buffer._a4IUvWqiWwKMkgdaG(), 4UL))
				{
					return false;
				}

				if ((int)ReadUInt(buffer, (global::System.UInt32)buffer._a4IUvWqiWwKMkgdaG()) != buffer.jez() - (int)start)
				{
					return false;
				}
			}
			return VerifyBufferFrom(identifier, start, verifyAction);
		}

		private bool VerifyUOffset(global::System.UInt32 position)
		{
			if (!CheckElement(position, 4UL))
			{
				return false;
			}
			global::System.UInt32 offset = ReadUInt(buffer, position);
			// An offset of 0 would point back at itself, and one at or above int.MaxValue is
			// rejected; both fail.
			if (offset == 0 || offset >= 2147483647)
			{
				return false;
			}
			// The target needs at least one byte inside the buffer; what lies there is left to the
			// caller's next check.
			return CheckBounds(position + offset, 1UL);
		}

		private bool CheckAlignment(global::System.UInt32 position, ulong alignment)
		{
			// The mask works only for power-of-two alignments: position 6 with alignment 4 gives 6
			// & 3 = 2 and fails. When Options.jgv() is false, every alignment check passes.
			return (position & alignment - 1UL) == 0 || !Options.jgv();
		}

		private bool CheckElement(global::System.UInt32 position, ulong elementSize)
		{
			// Uses the element size as its alignment, so a 4-byte value must sit on a multiple of
			// 4.
			return CheckAlignment(position, elementSize) && CheckBounds(position, elementSize);
		}

		private bool CheckUOffsetAlignment(global::System.UInt32 position)
		{
			return CheckElement(position, 4UL);
		}

		private short ReadShort(gt80qX0UbVkN9wMN target, int position)
		{
			return target.zBNTYa87T3SoTT(position);
		}

		private int ReadInt(gt80qX0UbVkN9wMN target, int position)
		{
			return target.xRL2TKA9I6gu(position);
		}

		private global::System.UInt32 ReadUInt(gt80qX0UbVkN9wMN target, global::System.UInt32 position)
		{
			// Convert.ToInt32 throws OverflowException for a position above int.MaxValue.
			return target.Gag5wRdyJVMIL(System.Convert.ToInt32(position));
		}

		private bool VerifyVectorOfOffsets(global::System.UInt32 vectorPosition, Du1_SLxVAp76_SxJKHC43Hi verifyAction)
		{
			// Offsets are 4-byte elements; an empty vector passes without calling the action.
			if (!VerifyVector(vectorPosition, 4UL))
			{
				return false;
			}
			global::System.UInt32 length = ReadUInt(buffer, vectorPosition);
			global::System.UInt32 dataStart = vectorPosition + 4u;
			global::System.UInt32 offsetPosition = 0u;
			for (global::System.UInt32 index = 0u; index < length; index++)
			{
				// Each slot holds an offset measured from the slot itself, and it must be valid
				// before the element it points to goes to the action.
				offsetPosition = dataStart + index * 4u;
				if (!VerifyUOffset(offsetPosition))
				{
					return false;
				}
				global::System.UInt32 elementPosition = GetIndirectPosition(offsetPosition);
				if (!verifyAction.Invoke(this, elementPosition))
				{
					return false;
				}
			}
			return true;
		}

		public bool VerifyField(global::System.UInt32 tablePosition, short vtableOffset, ulong elementSize, ulong alignment, bool required)
		{
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, vtableOffset);
			// For inline scalars and structs: an absent field passes unless it is required, and a
			// present one needs the given alignment and must fit its size in bounds.
			return fieldPosition != 0 ? CheckAlignment(fieldPosition, alignment) && CheckBounds(fieldPosition, elementSize) : !required;
		}

		public bool VerifyVectorOfTables(global::System.UInt32 tablePosition, short vtableOffset, Du1_SLxVAp76_SxJKHC43Hi verifyAction, bool required)
		{
			global::System.UInt32 fieldPosition = GetFieldPosition(tablePosition, vtableOffset);
			if (fieldPosition == 0UL)
			{
				return !required;
			}
			if (!VerifyUOffset(fieldPosition))
			{
				return false;
			}
			global::System.UInt32 vectorPosition = GetIndirectPosition(fieldPosition);
			// A vector of tables is a vector of offsets, and the action checks each table.
			return VerifyVectorOfOffsets(vectorPosition, verifyAction);
		}

		private aqh CheckVector(global::System.UInt32 vectorPosition, ulong elementSize)
		{
			// UTcgy2KPPpjbuYT9Wh holds whether the check passed and jgy holds the end position;
			// both start as a failure.
			var result = new aqh
			{
				UTcgy2KPPpjbuYT9Wh = false,
				jgy = 0u,
			};
			global::System.UInt32 position = vectorPosition;
			if (!CheckElement(position, 4UL))
			{
				return result;
			}
			global::System.UInt32 length = ReadUInt(buffer, position);
			// Caps the length so that 4 plus length times size can't overflow; with 4-byte
			// elements, any length of 536870911 or more fails.
			ulong maxElements = 2147483647ul / elementSize;
			if (length >= maxElements)
			{
				return result;
			}
			// The byte size is the length prefix plus the elements: 3 four-byte elements at 20
			// give 16 bytes, checked from 20, with an end of 36.
			uint byteSize = 4u + System.Convert.ToUInt32(elementSize) * length;
			global::System.UInt32 endPosition = position + byteSize;
			result.UTcgy2KPPpjbuYT9Wh = CheckBounds(position, byteSize);
			result.jgy = endPosition;
			return result;
		}

		private bool VerifyStringAction(Verifier verifier, global::System.UInt32 position)
		{
			// Calls CheckString on the verifier passed in, which gives the Du1_SLxVAp76_SxJKHC43Hi
			// shape that VerifyVectorOfOffsets applies to each element.
			return verifier.CheckString(position);
		}

		private bool RunVerifyAction(global::System.UInt32 position, Du1_SLxVAp76_SxJKHC43Hi verifyAction)
		{
			// The action receives this verifier, so its checks read and update the same counters.
			return verifyAction.Invoke(this, position);
		}
	}
}
