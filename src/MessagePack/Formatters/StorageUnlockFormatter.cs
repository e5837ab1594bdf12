/*
 * Converts four data classes to and from MessagePack maps keyed by property name, with one
 * formatter class per type that a resolver hands out. Each formatter builds two parallel tables in
 * its constructor: a lookup from key name to a field index, and the same names already encoded as
 * MessagePack strings. Serialize writes a fixed-size map header and then each encoded key followed
 * by its value, in index order, and returns the number of bytes written. Deserialize accepts keys
 * in any order, uses the lookup to choose which local to fill, and skips unknown keys. It builds
 * the object only after the loop, so absent keys leave zero or null.
 */
using MessagePack;
using MessagePack.Internal;

namespace MessagePack.Formatters
{
	/// <summary>
	/// Writes and reads a StorageUnlock as a three-entry map of Amount, UnlockLevel and
	/// UnlockPrice, all handled as 32-bit integers.
	/// </summary>
	public sealed class StorageUnlockFormatter : IMessagePackFormatter<StorageUnlock>
	{
		/// <summary>
		/// Maps each key name to the index that the switch in Deserialize uses. That index must
		/// equal the key's slot in ____stringByteKeys so that both directions agree.
		/// </summary>
		AutomataDictionary ____keyMapping;
		/// <summary>
		/// Holds the key names encoded once, each with its MessagePack string header, so Serialize
		/// copies bytes instead of encoding text on every call. Slot order must match the indexes
		/// in ____keyMapping.
		/// </summary>
		byte[][] ____stringByteKeys;

		/// <summary>
		/// Both tables are built here once per formatter instance. Serialize and Deserialize only
		/// read them afterwards and never change them.
		/// </summary>
		public StorageUnlockFormatter()
		{
			this.____keyMapping = new AutomataDictionary
			{
				{ "Amount", 0 } ,{ "UnlockLevel", 1 } ,{ "UnlockPrice", 2 }
			};
			// Example: "Amount" has six ASCII characters, so its entry is a one-byte short-string
			// header plus six bytes, seven bytes in all. "UnlockLevel" and "UnlockPrice" take
			// twelve bytes each.
			this.____stringByteKeys = new byte[][]{
				MessagePackBinary.GetEncodedStringBytes("Amount"),
				MessagePackBinary.GetEncodedStringBytes("UnlockLevel"),
				MessagePackBinary.GetEncodedStringBytes("UnlockPrice")
			};

		}

		/// <summary>
		/// Returns the number of bytes written from offset onward. The array is passed by ref so
		/// that the writer calls can swap in a larger array when the current one is too small.
		/// </summary>
		public int Serialize(ref byte[] bytes, int offset, StorageUnlock value, IFormatterResolver formatterResolver)
		{
			// A null object becomes a single nil marker instead of a map, and the size of that
			// marker is returned directly.
			if (value == null) return MessagePackBinary.WriteNil(ref bytes, offset);

			// startOffset is kept so that the return value is the total length written, including
			// the header, and not the final position.
			var startOffset = offset;
			// The count 3 must equal the number of key/value pairs written below. A fixmap header
			// keeps its count in the low four bits of one byte, so it can describe at most 15
			// pairs.
			offset += MessagePackBinary.WriteFixedMapHeaderUnsafe(ref bytes, offset, 3);

			// Each pair is a raw copy of a pre-encoded key followed by its value. With the key
			// sizes from the constructor, the header and the keys alone take 1 + 7 + 12 + 12 = 32
			// bytes, before the three integers are counted.
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Amount);	
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.UnlockLevel);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.UnlockPrice);
			return offset - startOffset;
		}

		/// <summary>
		/// Reads one StorageUnlock starting at offset and reports through readSize how many bytes
		/// it consumed. A caller reading a larger structure needs that count to find where the next
		/// value starts.
		/// </summary>
		public StorageUnlock Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
		{
			// A nil marker stands for a null object. The marker is one byte long, which is why
			// readSize is 1.
			if (MessagePackBinary.IsNil(bytes, offset))
			{
				readSize = 1;
				return null;
			}

			var startOffset = offset;
			// length is the number of key/value pairs that the map header announces. Here readSize
			// is the size of the header itself.
			var length = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
			offset += readSize;

			// The locals start at zero, so any key missing from the input leaves its property at
			// zero.
			int __Amount__ = default(int);
			int __UnlockLevel__ = default(int);
			int __UnlockPrice__ = default(int);

			// The loop increment adds readSize, which every branch sets to the size of the value
			// it just read or skipped, so offset lands on the next key. The key's own size was
			// already added inside the loop body.
			for (int i = 0; i < length; offset += readSize, i++)
			{
				// Keys are read as raw byte segments, and the lookup matches those segments
				// directly.
				var stringKeySegment = MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
				offset += readSize;

				int keyMapping;
				// An unknown key is not an error. ReadNextBlock measures the whole value that
				// follows, so the loop increment steps over it, and input that carries extra
				// properties can still be read.
				if (!____keyMapping.TryGetValueSafe(stringKeySegment, out keyMapping))
				{
					readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
					continue;
				}

				// Keys can arrive in any order. If a key appears twice, the later value overwrites
				// the earlier one.
				switch (keyMapping)
				{
					case 0:
						__Amount__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 1:
						__UnlockLevel__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 2:
						__UnlockPrice__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					default:
						readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
						break;
				}
			}

			// readSize now covers the header and every pair, replacing the size of the last value,
			// so the caller moves past the whole map.
			readSize = offset - startOffset;
			// The object is created only after the loop, through its parameterless constructor and
			// property setters, so the type needs both to be accessible.
			var result = new StorageUnlock();
			result.Amount = __Amount__;
			result.UnlockLevel = __UnlockLevel__;
			result.UnlockPrice = __UnlockPrice__;
			return result;
		}
	}

	/// <summary>
	/// Writes and reads MissionInfo as a 13-entry map that mixes 32-bit integers, strings, a list
	/// of rewardInfo and a string-to-string dictionary.
	/// </summary>
	public sealed class MissionInfoFormatter : IMessagePackFormatter<MissionInfo>
	{

		/// <summary>
		/// These fields play the same roles as in StorageUnlockFormatter. Here the indexes run from
		/// 0 to 12 and belong to this formatter only.
		/// </summary>
		AutomataDictionary ____keyMapping;
		byte[][] ____stringByteKeys;

		public MissionInfoFormatter()
		{
			// Index 0 is Level here. The achievement formatter below uses the same later names but
			// at indexes one higher, so the numbers cannot be copied between the two tables.
			this.____keyMapping = new AutomataDictionary
			{
				{"Level", 0}, { "Type_UID", 1}, { "Type_Mission", 2}, { "Type_Amount", 3},{ "ID", 4} ,
				{ "CurrentCount", 5},{ "RewardList", 6} ,{ "IsClear", 7},{ "MessageDescription", 8} ,
				{ "IsReceive", 9} ,{ "MessageGetTime", 10},{ "GoogleAch", 11}, {"TitleDic", 12} 
			};
			// The thirteen entries must follow the index order in ____keyMapping, because
			// Serialize picks them by position.
			this.____stringByteKeys = new byte[][]{
				MessagePackBinary.GetEncodedStringBytes("Level"),
				MessagePackBinary.GetEncodedStringBytes("Type_UID"),
				MessagePackBinary.GetEncodedStringBytes("Type_Mission"),
				MessagePackBinary.GetEncodedStringBytes("Type_Amount"),
				MessagePackBinary.GetEncodedStringBytes("ID"),
				MessagePackBinary.GetEncodedStringBytes("CurrentCount"),
				MessagePackBinary.GetEncodedStringBytes("RewardList"),
				MessagePackBinary.GetEncodedStringBytes("IsClear"),
				MessagePackBinary.GetEncodedStringBytes("MessageDescription"),
				MessagePackBinary.GetEncodedStringBytes("IsReceive"),
				MessagePackBinary.GetEncodedStringBytes("MessageGetTime"),
				MessagePackBinary.GetEncodedStringBytes("GoogleAch"),
				MessagePackBinary.GetEncodedStringBytes("TitleDic")

			};
		}

		/// <summary>
		/// Integers are written directly. Strings, the reward list and the dictionary go through
		/// formatters fetched from the resolver, which must be able to supply one for each of those
		/// types.
		/// </summary>
		public int Serialize(ref byte[] bytes, int offset, MissionInfo value, IFormatterResolver formatterResolver)
		{
			if (value == null) return MessagePackBinary.WriteNil(ref bytes, offset);

			int startOffset = offset;
			// The count 13 matches the thirteen pairs below and stays within the fixmap limit of
			// 15. Adding a property means raising this count and adding both a key entry and a
			// write, at the same position.
			offset += MessagePackBinary.WriteFixedMapHeaderUnsafe(ref bytes, offset, 13);

			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Level);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_UID);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_Mission);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[3]);
			// Each nested formatter writes at the current offset and returns its own length, which
			// is added to offset in the same way as with the direct writers.
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.Type_Amount, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[4]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.ID, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[5]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.CurrentCount, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[6]);
			// The list formatter encodes every rewardInfo element itself, so this line only adds
			// the total length of the encoded list.
			offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<rewardInfo>>().Serialize(ref bytes, offset, value.RewardList, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[7]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.IsClear);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[8]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.MessageDescription, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[9]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.IsReceive);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[10]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.MessageGetTime, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[11]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.GoogleAch, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[12]);
			// TitleDic is the last pair, so after this line offset - startOffset is the size of
			// the full map.
			offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, string>>().Serialize(ref bytes, offset, value.TitleDic,formatterResolver);

			return offset - startOffset;
		}

		/// <summary>
		/// Reverses Serialize, but it does not require the keys to arrive in the written order or
		/// all to be present.
		/// </summary>
		public MissionInfo Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
		{
			if (MessagePackBinary.IsNil(bytes, offset))
			{
				readSize = 1;
				return null;
			}

			var startOffset = offset;
			var length = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
			offset += readSize;

			// A missing integer key leaves 0, and a missing string, list or dictionary key leaves
			// null in the result.
			int __Level__ = default(int);
			int __Type_UID__ = default(int);
			int __Type_Mission__ = default(int);
			string __Type_Amount__ = default(string);
			string __ID__ = default(string);
			string __CurrentCount__ = default(string);
			System.Collections.Generic.List<rewardInfo> __RewardList__ = default(System.Collections.Generic.List<rewardInfo>);
			int __IsClear__ = default(int);
			string __MessageDescription__ = default(string);
			int __IsReceive__ = default(int);
			string __MessageGetTime__ = default(string);
			string __GoogleAch__ = default(string);
			System.Collections.Generic.Dictionary<string, string> __TitleDic__ = default(System.Collections.Generic.Dictionary<string, string>);

			// As in StorageUnlockFormatter, the readSize set by the value branch drives the loop
			// increment.
			for (int i = 0; i < length; offset += readSize, i++)
			{
				var stringKeySegment = MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
				offset += readSize;

				int keyMapping;
				// Matching is by name, so a map written by AchiveInfoFormatter can also be read
				// here. Shared names fill the same properties, Uid and CurrentProcess are skipped
				// as unknown keys, and Level stays 0.
				if (!____keyMapping.TryGetValueSafe(stringKeySegment, out keyMapping))
				{
					readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
					continue;
				}

				switch (keyMapping)
				{
					case 0:
						__Level__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 1:
						__Type_UID__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 2:
						__Type_Mission__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 3:
						// Nested values are read by the resolver's formatters, which report their
						// own size through readSize so that the loop increment can skip past them.
						__Type_Amount__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 4:
						__ID__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 5:
						__CurrentCount__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 6:
						// The list formatter consumes the whole nested list in this one step,
						// including every rewardInfo element inside it.
						__RewardList__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<rewardInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 7:
						__IsClear__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 8:
						__MessageDescription__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 9:
						__IsReceive__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 10:
						__MessageGetTime__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 11:
						__GoogleAch__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 12:
						__TitleDic__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, string>>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;


					default:
						readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
						break;
				}
			}

			// This is the total number of bytes consumed, counted from the map header.
			readSize = offset - startOffset;
			// The result is assembled only after every pair has been read, through the
			// parameterless constructor and the setters.
			var result = new MissionInfo();
			result.Level = __Level__;
			result.Type_UID = __Type_UID__;
			result.Type_Mission = __Type_Mission__;
			result.Type_Amount = __Type_Amount__;
			result.ID = __ID__;
			result.CurrentCount = __CurrentCount__;
			result.RewardList = __RewardList__;
			result.IsClear = __IsClear__;
			result.MessageDescription = __MessageDescription__;
			result.IsReceive = __IsReceive__;
			result.MessageGetTime = __MessageGetTime__;
			result.GoogleAch = __GoogleAch__;
			result.TitleDic = __TitleDic__;
			return result;
		}
	}
	
	/// <summary>
	/// 업적 정보 Rule
	/// </summary>
	public sealed class AchiveInfoFormatter : IMessagePackFormatter<AchiveInfo>
	{

		/// <summary>
		/// Holds fourteen keys: the MissionInfo set without Level, with Uid and CurrentProcess
		/// added at the front.
		/// </summary>
		AutomataDictionary ____keyMapping;
		byte[][] ____stringByteKeys;

		public AchiveInfoFormatter()
		{
			// Uid is index 0 and CurrentProcess is index 1, so every name shared with
			// MissionInfoFormatter sits one index higher than it does there.
			this.____keyMapping = new AutomataDictionary
			{
				{"Uid", 0}, { "CurrentProcess", 1},{ "Type_UID", 2}, { "Type_Mission", 3}, { "Type_Amount", 4}, { "ID", 5} ,
				{ "CurrentCount", 6},{ "RewardList", 7} ,{ "IsClear", 8},{ "MessageDescription", 9} ,
				{ "IsReceive", 10} ,{ "MessageGetTime", 11},{ "GoogleAch", 12}, {"TitleDic", 13} 
			};
			// Holds the fourteen pre-encoded keys in index order. Position k must hold the name
			// that ____keyMapping maps to k.
			this.____stringByteKeys = new byte[][]{
				MessagePackBinary.GetEncodedStringBytes("Uid"),
				MessagePackBinary.GetEncodedStringBytes("CurrentProcess"),
				MessagePackBinary.GetEncodedStringBytes("Type_UID"),
				MessagePackBinary.GetEncodedStringBytes("Type_Mission"),
				MessagePackBinary.GetEncodedStringBytes("Type_Amount"),
				MessagePackBinary.GetEncodedStringBytes("ID"),
				MessagePackBinary.GetEncodedStringBytes("CurrentCount"),
				MessagePackBinary.GetEncodedStringBytes("RewardList"),
				MessagePackBinary.GetEncodedStringBytes("IsClear"),
				MessagePackBinary.GetEncodedStringBytes("MessageDescription"),
				MessagePackBinary.GetEncodedStringBytes("IsReceive"),
				MessagePackBinary.GetEncodedStringBytes("MessageGetTime"),
				MessagePackBinary.GetEncodedStringBytes("GoogleAch"),
				MessagePackBinary.GetEncodedStringBytes("TitleDic")

			};
		}

		/// <summary>
		/// Uses the same layout as MissionInfoFormatter, with Uid written first as a string and
		/// CurrentProcess second as an integer.
		/// </summary>
		public int Serialize(ref byte[] bytes, int offset, AchiveInfo value, IFormatterResolver formatterResolver)
		{
			if (value == null) return MessagePackBinary.WriteNil(ref bytes, offset);

			int startOffset = offset;
			// The count is 14 pairs, one below the fixmap ceiling of 15. Only one more property
			// fits before this header form can no longer describe the map.
			offset += MessagePackBinary.WriteFixedMapHeaderUnsafe(ref bytes, offset, 14);

			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
			// Uid goes through the resolver's string formatter rather than a direct writer, as the
			// other string properties do.
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.Uid,formatterResolver);	
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.CurrentProcess);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_UID);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[3]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_Mission);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[4]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.Type_Amount, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[5]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.ID, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[6]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.CurrentCount, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[7]);
			offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<rewardInfo>>().Serialize(ref bytes, offset, value.RewardList, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[8]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.IsClear);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[9]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.MessageDescription, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[10]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.IsReceive);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[11]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.MessageGetTime, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[12]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.GoogleAch, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[13]);
			// After the dictionary, offset - startOffset equals the header plus all fourteen
			// pairs.
			offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string,string>>().Serialize(ref bytes, offset, value.TitleDic, formatterResolver);
			
			
			return offset - startOffset;
		}

		/// <summary>
		/// Reads an AchiveInfo map by filling locals according to key index, and builds the object
		/// at the end.
		/// </summary>
		public AchiveInfo Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
		{
			if (MessagePackBinary.IsNil(bytes, offset))
			{
				readSize = 1;
				return null;
			}

			var startOffset = offset;
			var length = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
			offset += readSize;

			// Each local keeps its type's default until its key is seen: null for strings and
			// collections, and 0 for integers.
			string __Uid__ = default(string);
			int __CurrentProcess__ = default(int);
			int __Type_UID__ = default(int);
			int __Type_Mission__ = default(int);
			string __Type_Amount__ = default(string);
			string __ID__ = default(string);
			string __CurrentCount__ = default(string);
			System.Collections.Generic.List<rewardInfo> __RewardList__ = default(System.Collections.Generic.List<rewardInfo>);
			int __IsClear__ = default(int);
			string __MessageDescription__ = default(string);
			int __IsReceive__ = default(int);
			string __MessageGetTime__ = default(string);
			string __GoogleAch__ = default(string);
			System.Collections.Generic.Dictionary<string, string> __TitleDic__ = default(System.Collections.Generic.Dictionary<string, string>);
			
			
			// As above, the loop increment uses the readSize that the key's branch set.
			for (int i = 0; i < length; offset += readSize, i++)
			{
				var stringKeySegment = MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
				offset += readSize;

				int keyMapping;
				// Keys from a MissionInfo map, such as Level, are not in this table, so their
				// values are stepped over.
				if (!____keyMapping.TryGetValueSafe(stringKeySegment, out keyMapping))
				{
					readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
					continue;
				}

				// The case numbers follow this formatter's own table, where names shared with
				// MissionInfo sit one index higher.
				switch (keyMapping)
				{
					case 0:
						__Uid__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 1:
						__CurrentProcess__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;	 		
					case 2:
						__Type_UID__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 3:
						__Type_Mission__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 4:
						__Type_Amount__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 5:
						__ID__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 6:
						__CurrentCount__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 7:
						__RewardList__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<rewardInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 8:
						__IsClear__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 9:
						__MessageDescription__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 10:
						__IsReceive__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 11:
						__MessageGetTime__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 12:
						__GoogleAch__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 13:
						__TitleDic__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, string>>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					default:
						readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
						break;
				}
			}

			// readSize is replaced by the total span so that the caller moves past the whole map.
			readSize = offset - startOffset;
			// Missing keys leave their defaults in the new object, because every property is
			// assigned from its local.
			var result = new AchiveInfo();
			result.Uid = __Uid__;
			result.CurrentProcess = __CurrentProcess__;
			result.Type_UID = __Type_UID__;
			result.Type_Mission = __Type_Mission__;
			result.Type_Amount = __Type_Amount__;
			result.ID = __ID__;
			result.CurrentCount = __CurrentCount__;
			result.RewardList = __RewardList__;
			result.IsClear = __IsClear__;
			result.MessageDescription = __MessageDescription__;
			result.IsReceive = __IsReceive__;
			result.MessageGetTime = __MessageGetTime__;
			result.GoogleAch = __GoogleAch__;
			result.TitleDic = __TitleDic__;
			return result;
		}
	}
	

	/// <summary>
	/// 퀘스트 정보 Rule
	/// </summary>
	public sealed class QuestNodeFormatter : IMessagePackFormatter<QuestNode>
	{

		/// <summary>
		/// Holds nine keys. Here UID is all upper case, and Type_quest and Type_amount use lower
		/// case. The lookup works on the exact key bytes, so Uid or Type_Amount as written by the
		/// other formatters would not match.
		/// </summary>
		AutomataDictionary ____keyMapping;
		byte[][] ____stringByteKeys;

		public QuestNodeFormatter()
		{
			// Type_DB and Type_UID sit at indexes 3 and 4 here, which differs from their positions
			// in the mission and achievement tables.
			this.____keyMapping = new AutomataDictionary
		{
			{"UID", 0}, { "MinLevel", 1}, { "MaxLevel", 2}, {"Type_DB"        , 3 },
			{"Type_UID"       , 4 },	{"Type_quest"     , 5 },	{"Type_amount"    , 6 },	{"RewardList" , 7 },
			{"IsClear"        , 8 }
		};
			// Holds nine entries in the same index order as ____keyMapping. The trailing comma
			// after the last entry adds no element.
			this.____stringByteKeys = new byte[][]{
				MessagePackBinary.GetEncodedStringBytes("UID"),
				MessagePackBinary.GetEncodedStringBytes("MinLevel"),
				MessagePackBinary.GetEncodedStringBytes("MaxLevel"),
				MessagePackBinary.GetEncodedStringBytes("Type_DB"),
				MessagePackBinary.GetEncodedStringBytes("Type_UID"),
				MessagePackBinary.GetEncodedStringBytes("Type_quest"),
				MessagePackBinary.GetEncodedStringBytes("Type_amount"),
				MessagePackBinary.GetEncodedStringBytes("RewardList"),
				MessagePackBinary.GetEncodedStringBytes("IsClear"),

			};
		}

		/// <summary>
		/// Writes UID as a string, RewardList through the resolver, and the other seven properties
		/// as 32-bit integers.
		/// </summary>
		public int Serialize(ref byte[] bytes, int offset, QuestNode value, IFormatterResolver formatterResolver)
		{
			if (value == null) return MessagePackBinary.WriteNil(ref bytes, offset);

			int startOffset = offset;
			// The count 9 equals the number of pairs written below.
			offset += MessagePackBinary.WriteFixedMapHeaderUnsafe(ref bytes, offset, 9);

			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
			offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.UID, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.MinLevel);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.MaxLevel);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[3]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_DB);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[4]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_UID);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[5]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_quest);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[6]);
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Type_amount);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[7]);
			offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<rewardInfo>>().Serialize(ref bytes, offset, value.RewardList, formatterResolver);
			offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[8]);
			// IsClear is the final pair, so the return value is the length of the whole map.
			offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.IsClear);
			return offset - startOffset;
		}

		/// <summary>
		/// Reads a QuestNode map with its keys in any order.
		/// </summary>
		public QuestNode Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize)
		{
			if (MessagePackBinary.IsNil(bytes, offset))
			{
				readSize = 1;
				return null;
			}

			var startOffset = offset;
			var length = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
			offset += readSize;

			// These defaults remain whenever a key is absent: null for UID and RewardList, and
			// zero for the integers.
			string __UID__ = default(string);
			int __MinLevel__ = default(int);
			int __MaxLevel__ = default(int);
			int __Type_DB__ = default(int);
			int __Type_UID__ = default(int);
			int __Type_quest__ = default(int);
			int __Type_amount__ = default(int);
			System.Collections.Generic.List<rewardInfo> __RewardList__ = default(System.Collections.Generic.List<rewardInfo>);
			int __IsClear__ = default(int);

			// The loop runs once for each pair announced by the header. Each step adds the size of
			// the value just read.
			for (int i = 0; i < length; offset += readSize, i++)
			{
				var stringKeySegment = MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
				offset += readSize;

				int keyMapping;
				// Unknown keys are skipped by measuring the value after them with ReadNextBlock.
				if (!____keyMapping.TryGetValueSafe(stringKeySegment, out keyMapping))
				{
					readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
					continue;
				}

				switch (keyMapping)
				{
					case 0:
						__UID__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 1:
						__MinLevel__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 2:
						__MaxLevel__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 3:
						__Type_DB__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 4:
						__Type_UID__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 5:
						__Type_quest__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 6:
						__Type_amount__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					case 7:
						// The list formatter reads the reward list in full, elements included.
						__RewardList__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<rewardInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
						break;
					case 8:
						__IsClear__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
						break;
					default:
						readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
						break;
				}
			}

			// This is the total span from the map header to the end of the last pair.
			readSize = offset - startOffset;
			// Properties whose keys never appeared keep the defaults set before the loop.
			var result = new QuestNode();
			result.UID = __UID__;
			result.MinLevel = __MinLevel__;
			result.MaxLevel = __MaxLevel__;
			result.Type_DB = __Type_DB__;
			result.Type_UID = __Type_UID__;
			result.Type_quest = __Type_quest__;
			result.Type_amount = __Type_amount__;
			result.RewardList = __RewardList__;
			result.IsClear = __IsClear__;
			return result;
		}
	}
}
