/*
 * Converts CreateSource objects to and from a MessagePack map whose three string keys each carry a
 * 32-bit integer. The constructor builds two lookup tables that share one index order: the
 * key-to-index table for reading and the pre-encoded key bytes for writing. Serialize writes the
 * keys in that index order. Deserialize accepts the keys in any order, skips keys it does not
 * know, and leaves any missing field at zero.
 */
namespace MessagePack.Formatters
{
    using MessagePack;

    public sealed class CreateSourceFormatter : IMessagePackFormatter<CreateSource>
    {
        /// <summary>
        /// Maps a key read from input to its slot number, 0 to 2. The slot numbers must match the
        /// array positions in ____stringByteKeys and the switch cases in Deserialize.
        /// </summary>
        private readonly global::MessagePack.Internal.AutomataDictionary ____keyMapping;
        /// <summary>
        /// Holds each key already encoded as a MessagePack string (header plus UTF-8 bytes), so
        /// Serialize copies the bytes directly and never re-encodes a key.
        /// </summary>
        private readonly byte[][] ____stringByteKeys;

        public CreateSourceFormatter()
        {
            this.____keyMapping = new global::MessagePack.Internal.AutomataDictionary
            {
                { "Source_Type", 0 },
                { "Source_Count", 1 },
                { "Source_ID", 2 },
            };

            this.____stringByteKeys = new byte[][]
            {
                MessagePackBinary.GetEncodedStringBytes("Source_Type"),
                MessagePackBinary.GetEncodedStringBytes("Source_Count"),
                MessagePackBinary.GetEncodedStringBytes("Source_ID")
            };
        }

        public int Serialize(ref byte[] bytes, int offset, global::CreateSource value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return MessagePackBinary.WriteNil(ref bytes, offset);
            }
            unchecked
            {
                int startOffset = offset;

                // A fixmap header takes one byte and holds up to 15 entries, so 3 fits. The count
                // must equal the number of pairs written below. For example, with Source_Type 1,
                // Source_Count 5 and Source_ID 7, the output is 1 + (12+1) + (13+1) + (10+1) = 39
                // bytes.
                offset += MessagePackBinary.WriteFixedMapHeaderUnsafe(ref bytes, offset, 3);
                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Source_Type);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Source_Count);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
                offset += MessagePackBinary.WriteInt32(ref bytes, offset, value.Source_ID);

                return offset - startOffset;
            }
        }

        public global::CreateSource Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                // Nil is encoded as a single byte, so one byte is consumed.
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            var length = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
            offset += readSize;

            int __Source_Type__ = default(int);
            int __Source_Count__ = default(int);
            int __Source_ID__ = default(int);

            // After each value the loop adds readSize to offset, so every branch must leave
            // readSize set to the size of the value it consumed.
            for (int i = 0; i < length; i++, offset += readSize)
            {
                var stringKey = MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
                offset += readSize;
                int key;
                if (!____keyMapping.TryGetValueSafe(stringKey, out key))
                {
                    // A key with no mapped slot has its whole value measured and skipped, which
                    // keeps the next key aligned.
                    readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                    continue;
                }

                switch (key)
                {
                    case 0:
                        __Source_Type__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 1:
                        __Source_Count__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 2:
                        __Source_ID__ = MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // Reports the total number of bytes consumed, from the map header through the last
            // value.
            readSize = offset - startOffset;

            var ____result = new global::CreateSource();
            ____result.Source_Type = __Source_Type__;
            ____result.Source_Count = __Source_Count__;
            ____result.Source_ID = __Source_ID__;
            return ____result;
        }
    }
}
