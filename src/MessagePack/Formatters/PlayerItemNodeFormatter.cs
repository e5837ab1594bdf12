/*
 * Converts PlayerItemNode objects to and from a MessagePack map of nine named members: six 32-bit
 * integers and three strings. Integers are written and read directly by MessagePackBinary, while
 * strings go through the resolver's string formatter. The constructor's key table and encoded-key
 * array share one index order, which Serialize follows and the Deserialize switch relies on. Input
 * keys may come in any order, unknown keys are skipped, and missing members keep 0 or null.
 */
namespace MessagePack.Formatters
{
    using MessagePack;

    public sealed class PlayerItemNodeFormatter : IMessagePackFormatter<PlayerItemNode>
    {
        /// <summary>
        /// Maps each incoming key name to an index from 0 to 8. These indices must match the array
        /// positions in ____stringByteKeys and the switch cases in Deserialize.
        /// </summary>
        private readonly global::MessagePack.Internal.AutomataDictionary ____keyMapping;
        /// <summary>
        /// Holds the key names pre-encoded as MessagePack strings, written as raw bytes in index
        /// order by Serialize.
        /// </summary>
        private readonly byte[][] ____stringByteKeys;

        public PlayerItemNodeFormatter()
        {
            this.____keyMapping = new global::MessagePack.Internal.AutomataDictionary
            {
                { "ID", 0 },
                { "UID", 1 },
                { "ItemName", 2 },
                { "ItemName_EN", 3 },
                { "ItemIcon", 4 },
                { "StorageCategory", 5 },
                { "ItemType", 6 },
                { "SellPrice", 7 },
                { "GetExp", 8 },
            };

            this.____stringByteKeys = new byte[][]
            {
                MessagePackBinary.GetEncodedStringBytes("ID"),
                MessagePackBinary.GetEncodedStringBytes("UID"),
                MessagePackBinary.GetEncodedStringBytes("ItemName"),
                MessagePackBinary.GetEncodedStringBytes("ItemName_EN"),
                MessagePackBinary.GetEncodedStringBytes("ItemIcon"),
                MessagePackBinary.GetEncodedStringBytes("StorageCategory"),
                MessagePackBinary.GetEncodedStringBytes("ItemType"),
                MessagePackBinary.GetEncodedStringBytes("SellPrice"),
                MessagePackBinary.GetEncodedStringBytes("GetExp")
            };
        }

        public int Serialize(ref byte[] bytes, int offset, global::PlayerItemNode value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return MessagePackBinary.WriteNil(ref bytes, offset);
            }
            unchecked
            {
                int startOffset = offset;

                // Nine pairs fit in a one-byte fixmap header, whose limit is 15. Adding members
                // beyond 15 would need WriteMapHeader instead, and the count here must always
                // equal the number of pairs written.
                offset += MessagePackBinary.WriteFixedMapHeaderUnsafe(ref bytes, offset, 9);
                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
                // WriteInt32 picks the shortest encoding for the value, so a small ID such as 5
                // takes one byte while a large one takes up to five.
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.ID);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.UID);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
                // Strings go through the resolver's string formatter, which also handles a null
                // ItemName.
                offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.ItemName, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[3]);
                offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.ItemName_EN, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[4]);
                offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.ItemIcon, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[5]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.StorageCategory);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[6]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.ItemType);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[7]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.SellPrice);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[8]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.GetExp);

                // Returns the byte count written, which the caller adds to its own offset.
                return offset - startOffset;
            }
        }

        public global::PlayerItemNode Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                // One byte is consumed for nil, and the result is null, not an object with default
                // fields.
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            // length is the number of pairs actually present, not necessarily 9.
            var length = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
            offset += readSize;

            // Integer members default to 0 and string members to null when their key is absent.
            int __ID__ = default(int);
            int __UID__ = default(int);
            string __ItemName__ = default(string);
            string __ItemName_EN__ = default(string);
            string __ItemIcon__ = default(string);
            int __StorageCategory__ = default(int);
            int __ItemType__ = default(int);
            int __SellPrice__ = default(int);
            int __GetExp__ = default(int);

            // Each branch sets readSize to the size of the value it consumed, and the increment
            // adds it to offset before the next key.
            for (int i = 0; i < length; i++, offset += readSize)
            {
                var stringKey = MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
                offset += readSize;
                int key;
                // Keys are compared as raw bytes against the names in ____keyMapping, so a key
                // differing only in case counts as unknown.
                if (!____keyMapping.TryGetValueSafe(stringKey, out key))
                {
                    // The unknown value is measured and skipped whole, so a nested value does not
                    // break alignment with the next key.
                    readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                    continue;
                }

                switch (key)
                {
                    case 0:
                        // ReadInt32 accepts any integer encoding that fits in 32 bits, not only
                        // the form WriteInt32 chose.
                        __ID__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 1:
                        __UID__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        // A nil in the input gives a null ItemName.
                        __ItemName__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        __ItemName_EN__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __ItemIcon__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __StorageCategory__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 6:
                        __ItemType__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 7:
                        __SellPrice__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 8:
                        __GetExp__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        // An index with no case here is skipped in the same way as an unknown key.
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // Replaces the last value size with the total bytes read since startOffset, which the
            // caller uses to advance.
            readSize = offset - startOffset;

            // Built after the loop, so a repeated key leaves the last value read.
            var ____result = new global::PlayerItemNode();
            ____result.ID = __ID__;
            ____result.UID = __UID__;
            ____result.ItemName = __ItemName__;
            ____result.ItemName_EN = __ItemName_EN__;
            ____result.ItemIcon = __ItemIcon__;
            ____result.StorageCategory = __StorageCategory__;
            ____result.ItemType = __ItemType__;
            ____result.SellPrice = __SellPrice__;
            ____result.GetExp = __GetExp__;
            return ____result;
        }
    }
}
