/*
 * Converts PlayerShopItem to and from a two-entry MessagePack map keyed by name, following the
 * same pattern as PlayerDataFormatter. On write it copies pre-encoded key bytes; on read it looks
 * keys up by bytes and skips unknown ones. CoolTime travels as a 32-bit float. coolTimeCallBack, a
 * System.Action, is handed to whatever formatter the resolver supplies for that delegate type.
 */
using System;
using MessagePack;

#pragma warning disable 219
#pragma warning disable 618

namespace MessagePack.Formatters
{
    public sealed class PlayerShopItemFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::PlayerShopItem>
    {
        readonly global::MessagePack.Internal.AutomataDictionary ____keyMapping = new global::MessagePack.Internal.AutomataDictionary
        {
            { "CoolTime", 0 },
            { "coolTimeCallBack", 1 },
        };

        readonly byte[][] ____stringByteKeys = new byte[][]
        {
            MessagePackBinary.GetEncodedStringBytes("CoolTime"),
            MessagePackBinary.GetEncodedStringBytes("coolTimeCallBack")
        };

        public int Serialize(ref byte[] bytes, int offset, global::PlayerShopItem value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            var startOffset = offset;
            // A fixmap header stores its count in one byte and holds at most 15 entries. The count
            // 2 fits, and it must match the two pairs written below.
            offset += global::MessagePack.MessagePackBinary.WriteFixedMapHeaderUnsafe(ref bytes, offset, 2);

            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
            offset += global::MessagePack.MessagePackBinary.WriteSingle(ref bytes, offset, value.CoolTime);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
            // The resolver must supply a formatter for System.Action, or GetFormatterWithVerify
            // throws. That would fail Serialize for any non-null PlayerShopItem, including those
            // nested in PlayerData.playerShopItem.
            offset += formatterResolver.GetFormatterWithVerify<global::System.Action>().Serialize(ref bytes, offset, value.coolTimeCallBack, formatterResolver);
            return offset - startOffset;
        }
        
        public PlayerShopItem Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            // Uses the general map header reader, so any map header form is accepted, not only the
            // fixmap that Serialize writes.
            var length = global::MessagePack.MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
            offset += readSize;

            var __CoolTime__ = default(float);
            var __coolTimeCallBack__ = default(global::System.Action);

            for (int i = 0; i < length; i++)
            {
                var stringKey = global::MessagePack.MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
                offset += readSize;
                int key;
                // Keys other than the two known names are skipped along with their values.
                if (!____keyMapping.TryGetValueSafe(stringKey, out key))
                {
                    readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                    goto NEXT_LOOP;
                }

                switch (key)
                {
                    case 0:
                        __CoolTime__ = global::MessagePack.MessagePackBinary.ReadSingle(bytes, offset, out readSize);
                        break;
                    case 1:
                        __coolTimeCallBack__ = formatterResolver.GetFormatterWithVerify<global::System.Action>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                NEXT_LOOP:
                offset += readSize;
            }

            readSize = offset - startOffset;
            // Both properties are always assigned, so a missing key leaves CoolTime at 0 and
            // coolTimeCallBack null.
            var ____result = new global::PlayerShopItem();
            ____result.CoolTime = __CoolTime__;
            ____result.coolTimeCallBack = __coolTimeCallBack__;
            return ____result;
        }
    }
}

#pragma warning restore 168
#pragma warning restore 219
#pragma warning restore 618
#pragma warning restore 612
#pragma warning restore 414
#pragma warning restore CS0168
#pragma warning restore CS0219
#pragma warning restore CS0618
#pragma warning restore CS0612
#pragma warning restore CS0414
#pragma warning restore CS1591
