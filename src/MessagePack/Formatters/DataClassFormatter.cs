/*
 * Converts a DataClass, made up of 21 collection-valued members, to and from a MessagePack map
 * keyed by member name. Serialize writes every member in a fixed index order and hands each
 * collection to the formatter the resolver supplies for its exact generic type. Deserialize reads
 * the pairs in any order into locals, skips unknown keys, and builds the object only after the
 * whole map has been read. The key table, the encoded-key array and the switch cases must all use
 * the same index for a given member, or values land in the wrong member or are skipped.
 */
namespace MessagePack.Formatters
{
    using MessagePack;

    public sealed class DataClassFormatter : IMessagePackFormatter<DataClass>
    {
        /// <summary>
        /// Maps each incoming key string to an index from 0 to 20. TryGetValueSafe returns false
        /// for any name not listed here, and Deserialize then skips that pair.
        /// </summary>
        private readonly global::MessagePack.Internal.AutomataDictionary ____keyMapping;
        /// <summary>
        /// Holds the 21 key names pre-encoded as MessagePack strings in index order. Serialize
        /// writes entry n just before the value of the member whose key table index is n.
        /// </summary>
        private readonly byte[][] ____stringByteKeys;

        /// <summary>
        /// Builds both tables once per formatter instance, so each Serialize and Deserialize call
        /// reuses them without further allocation.
        /// </summary>
        public DataClassFormatter()
        {
            // Key names are matched byte for byte, including their spelling and case. Renaming an
            // entry here without renaming it in ____stringByteKeys breaks round-tripping of that
            // member.
            this.____keyMapping = new global::MessagePack.Internal.AutomataDictionary
            {
                { "ResourceFactoryDicDB", 0 },
                { "HouseDicDB", 1 },
                { "CreateFactoryDicDB", 2 },
                { "StorageUnlockDB", 3 },
                { "CharDicDB", 4 },
                { "FlowerDicDB", 5 },
                { "LightDecoDicDB", 6 },
                { "FurnitureDicDB", 7 },
                { "PlayerLevelDB", 8 },
                { "MissionDB", 9 },
                { "AchiveDB", 10 },
                { "QuestDB", 11 },
                { "DaliyRewardDB", 12 },
                { "DialogueDB", 13 },
                { "MissionCakeDB", 14 },
                { "MainCakeLevelDB", 15 },
                { "SkillDicDB", 16 },
                { "SkillOptionDicDB", 17 },
                { "CashShopItemDBDic", 18 },
                { "MainCakeDB", 19 },
                { "MainCakeDBKeys", 20 },
            };

            // The order of this array is significant: its positions are the indices that Serialize
            // uses, and they must line up with the numbers in ____keyMapping.
            this.____stringByteKeys = new byte[][]
            {
                MessagePackBinary.GetEncodedStringBytes("ResourceFactoryDicDB"),
                MessagePackBinary.GetEncodedStringBytes("HouseDicDB"),
                MessagePackBinary.GetEncodedStringBytes("CreateFactoryDicDB"),
                MessagePackBinary.GetEncodedStringBytes("StorageUnlockDB"),
                MessagePackBinary.GetEncodedStringBytes("CharDicDB"),
                MessagePackBinary.GetEncodedStringBytes("FlowerDicDB"),
                MessagePackBinary.GetEncodedStringBytes("LightDecoDicDB"),
                MessagePackBinary.GetEncodedStringBytes("FurnitureDicDB"),
                MessagePackBinary.GetEncodedStringBytes("PlayerLevelDB"),
                MessagePackBinary.GetEncodedStringBytes("MissionDB"),
                MessagePackBinary.GetEncodedStringBytes("AchiveDB"),
                MessagePackBinary.GetEncodedStringBytes("QuestDB"),
                MessagePackBinary.GetEncodedStringBytes("DaliyRewardDB"),
                MessagePackBinary.GetEncodedStringBytes("DialogueDB"),
                MessagePackBinary.GetEncodedStringBytes("MissionCakeDB"),
                MessagePackBinary.GetEncodedStringBytes("MainCakeLevelDB"),
                MessagePackBinary.GetEncodedStringBytes("SkillDicDB"),
                MessagePackBinary.GetEncodedStringBytes("SkillOptionDicDB"),
                MessagePackBinary.GetEncodedStringBytes("CashShopItemDBDic"),
                MessagePackBinary.GetEncodedStringBytes("MainCakeDB"),
                MessagePackBinary.GetEncodedStringBytes("MainCakeDBKeys"),
            };
        }

        /// <summary>
        /// Returns the number of bytes written starting at offset. The buffer is passed by ref so
        /// that the writer can supply a larger array when it needs room, and callers must use the
        /// returned array.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::DataClass value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null DataClass becomes a single nil byte, not an empty map.
            if (value == null)
            {
                return MessagePackBinary.WriteNil(ref bytes, offset);
            }
            // Offset arithmetic is done without overflow checks.
            unchecked
            {
                // Kept so that the total written can be returned as a difference at the end.
                int startOffset = offset;

                // With 21 entries, more than a fixmap can hold (15), WriteMapHeader emits a map16
                // header of 3 bytes. The count written here must equal the 21 key and value pairs
                // that follow, or readers will misparse whatever comes after the map.
                offset += MessagePackBinary.WriteMapHeader(ref bytes, offset, 21);
                // Each pair is the raw pre-encoded key followed by the value, so no string
                // encoding happens on this path.
                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
                // The nested dictionary-of-dictionaries goes through the resolver.
                // GetFormatterWithVerify throws if the resolver has no formatter for this exact
                // generic type, and the nested formatter decides how a null member is written.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::ResourceFactory>>>().Serialize(ref bytes, offset, value.ResourceFactoryDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
                // HouseDicDB, FlowerDicDB, LightDecoDicDB and FurnitureDicDB share the same
                // dictionary type, so the resolver returns the same formatter for all four.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Serialize(ref bytes, offset, value.HouseDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
                // Each returned count is added to offset at once, so the next key is written
                // directly after this value with no gap.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::CreateFactory>>>().Serialize(ref bytes, offset, value.CreateFactoryDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[3]);
                // List members are serialized the same way as dictionaries, with the list
                // formatter looked up by its element type.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::StorageUnlock>>().Serialize(ref bytes, offset, value.StorageUnlockDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[4]);
                // The formatter for CharDataNode values comes from the resolver, so CharDataNode
                // needs a formatter registered there.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::CharDataNode>>().Serialize(ref bytes, offset, value.CharDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[5]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Serialize(ref bytes, offset, value.FlowerDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[6]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Serialize(ref bytes, offset, value.LightDecoDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[7]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Serialize(ref bytes, offset, value.FurnitureDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[8]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::PlayerLevelInfo>>().Serialize(ref bytes, offset, value.PlayerLevelDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[9]);
                // From this member on, several dictionaries use string keys, which their formatter
                // writes as MessagePack strings instead of integers.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::MissionInfo>>().Serialize(ref bytes, offset, value.MissionDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[10]);
                // A dictionary whose values are lists: the outer formatter calls the resolver
                // again for the list formatter of each value.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<global::AchiveInfo>>>().Serialize(ref bytes, offset, value.AchiveDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[11]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::QuestNode>>().Serialize(ref bytes, offset, value.QuestDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[12]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::DailyRewardInfo>>().Serialize(ref bytes, offset, value.DaliyRewardDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[13]);
                // DialogueDB nests a list of strings inside each dictionary entry.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>>().Serialize(ref bytes, offset, value.DialogueDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[14]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::MissionCakeNode>>().Serialize(ref bytes, offset, value.MissionCakeDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[15]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::MainCakeLevelData>>().Serialize(ref bytes, offset, value.MainCakeLevelDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[16]);
                // SkillDicDB is keyed by int on the outside and by string on the inside, and its
                // type must match the type used at the same index in Deserialize.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, global::SkillDataBase>>>().Serialize(ref bytes, offset, value.SkillDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[17]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::SkillOptionBase>>().Serialize(ref bytes, offset, value.SkillOptionDicDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[18]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::ShopItemData>>().Serialize(ref bytes, offset, value.CashShopItemDBDic, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[19]);
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::MainCakeData>>().Serialize(ref bytes, offset, value.MainCakeDB, formatterResolver);

                offset += MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[20]);
                // The final pair, index 20. After it, the number of pairs written matches the
                // header count of 21.
                offset += formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<string>>().Serialize(ref bytes, offset, value.MainCakeDBKeys, formatterResolver);

                // The returned length covers the header, all 21 keys and all values.
                return offset - startOffset;
            }
        }

        /// <summary>
        /// Sets readSize to the total bytes consumed so that a caller, such as a parent collection
        /// formatter, can advance past this map.
        /// </summary>
        public global::DataClass Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // Checks for a nil byte first, because a map header cannot be read from nil.
            if (MessagePackBinary.IsNil(bytes, offset))
            {
                // Nil takes one byte, so readSize is 1 and the result is null.
                readSize = 1;
                return null;
            }

            // Marks where the map starts, for the final readSize calculation.
            var startOffset = offset;
            // Accepts any map header form, so input from other writers that used a fixmap or map32
            // header also parses. length is the number of pairs actually present, which can be
            // more or fewer than 21.
            var length = MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
            offset += readSize;

            // Each member starts as null. A key absent from the input leaves its member null, not
            // an empty collection.
            global::System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::ResourceFactory>> __ResourceFactoryDicDB__ = default(global::System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::ResourceFactory>>);
            global::System.Collections.Generic.Dictionary<int, global::baseModel> __HouseDicDB__ = default(global::System.Collections.Generic.Dictionary<int, global::baseModel>);
            global::System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::CreateFactory>> __CreateFactoryDicDB__ = default(global::System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::CreateFactory>>);
            global::System.Collections.Generic.List<global::StorageUnlock> __StorageUnlockDB__ = default(global::System.Collections.Generic.List<global::StorageUnlock>);
            global::System.Collections.Generic.Dictionary<int, global::CharDataNode> __CharDicDB__ = default(global::System.Collections.Generic.Dictionary<int, global::CharDataNode>);
            global::System.Collections.Generic.Dictionary<int, global::baseModel> __FlowerDicDB__ = default(global::System.Collections.Generic.Dictionary<int, global::baseModel>);
            global::System.Collections.Generic.Dictionary<int, global::baseModel> __LightDecoDicDB__ = default(global::System.Collections.Generic.Dictionary<int, global::baseModel>);
            global::System.Collections.Generic.Dictionary<int, global::baseModel> __FurnitureDicDB__ = default(global::System.Collections.Generic.Dictionary<int, global::baseModel>);
            global::System.Collections.Generic.List<global::PlayerLevelInfo> __PlayerLevelDB__ = default(global::System.Collections.Generic.List<global::PlayerLevelInfo>);
            global::System.Collections.Generic.Dictionary<string, global::MissionInfo> __MissionDB__ = default(global::System.Collections.Generic.Dictionary<string, global::MissionInfo>);
            global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::AchiveInfo>> __AchiveDB__ = default(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::AchiveInfo>>);
            global::System.Collections.Generic.Dictionary<string, global::QuestNode> __QuestDB__ = default(global::System.Collections.Generic.Dictionary<string, global::QuestNode>);
            global::System.Collections.Generic.List<global::DailyRewardInfo> __DaliyRewardDB__ = default(global::System.Collections.Generic.List<global::DailyRewardInfo>);
            global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>> __DialogueDB__ = default(global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>);
            global::System.Collections.Generic.Dictionary<string, global::MissionCakeNode> __MissionCakeDB__ = default(global::System.Collections.Generic.Dictionary<string, global::MissionCakeNode>);
            global::System.Collections.Generic.List<global::MainCakeLevelData> __MainCakeLevelDB__ = default(global::System.Collections.Generic.List<global::MainCakeLevelData>);
            global::System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, global::SkillDataBase>> __SkillDicDB__ = default(global::System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, global::SkillDataBase>>);
            global::System.Collections.Generic.Dictionary<string, global::SkillOptionBase> __SkillOptionDicDB__ = default(global::System.Collections.Generic.Dictionary<string, global::SkillOptionBase>);
            global::System.Collections.Generic.Dictionary<string, global::ShopItemData> __CashShopItemDBDic__ = default(global::System.Collections.Generic.Dictionary<string, global::ShopItemData>);
            global::System.Collections.Generic.Dictionary<string, global::MainCakeData> __MainCakeDB__ = default(global::System.Collections.Generic.Dictionary<string, global::MainCakeData>);
            global::System.Collections.Generic.List<string> __MainCakeDBKeys__ = default(global::System.Collections.Generic.List<string>);

            // The loop increment adds readSize after every pair, so each path through the body
            // must set readSize to the byte length of the value it handled.
            for (int i = 0; i < length; i++, offset += readSize)
            {
                // Keys are read as raw byte segments and matched without decoding them to a
                // string. A key that is not a string makes this read fail.
                var stringKey = MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
                offset += readSize;
                int key;
                // Lookup is on the raw key bytes. A miss means the member is unknown.
                if (!____keyMapping.TryGetValueSafe(stringKey, out key))
                {
                    // ReadNextBlock returns the full size of the value, including nested maps or
                    // arrays, so an unknown member of any shape is skipped whole. For example, an
                    // unknown key whose value is a 3-element array of small ints gives 4, which is
                    // 1 header byte plus 3 one-byte values.
                    readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                    continue;
                }

                // If the same key appears twice, the later value overwrites the earlier one in the
                // local.
                switch (key)
                {
                    case 0:
                        // The nested formatter reads from the current offset and reports its own
                        // byte count through readSize, which the loop then adds to offset.
                        __ResourceFactoryDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::ResourceFactory>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 1:
                        // The generic type here must be the same type Serialize used at index 1,
                        // or the bytes will be read with the wrong formatter.
                        __HouseDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __CreateFactoryDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<int, global::CreateFactory>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 3:
                        __StorageUnlockDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::StorageUnlock>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 4:
                        __CharDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::CharDataNode>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __FlowerDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 6:
                        __LightDecoDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 7:
                        __FurnitureDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, global::baseModel>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 8:
                        __PlayerLevelDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::PlayerLevelInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 9:
                        __MissionDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::MissionInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 10:
                        __AchiveDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<global::AchiveInfo>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 11:
                        __QuestDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::QuestNode>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 12:
                        __DaliyRewardDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::DailyRewardInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 13:
                        __DialogueDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 14:
                        __MissionCakeDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::MissionCakeNode>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 15:
                        __MainCakeLevelDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<global::MainCakeLevelData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 16:
                        // The nested SkillDataBase values are read by whatever formatter the
                        // resolver holds for that type.
                        __SkillDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, global::SkillDataBase>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 17:
                        __SkillOptionDicDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::SkillOptionBase>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 18:
                        __CashShopItemDBDic__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::ShopItemData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 19:
                        __MainCakeDB__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.Dictionary<string, global::MainCakeData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 20:
                        // Index 20 is the last mapped key.
                        __MainCakeDBKeys__ = formatterResolver.GetFormatterWithVerify<System.Collections.Generic.List<string>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    // Any index that has no case here is skipped in the same way as an unknown
                    // key.
                    default:
                        readSize = MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }
            }

            // Replaces the last per-value size with the total consumed since startOffset.
            readSize = offset - startOffset;

            // The object is built only after every pair has been read, which is why input key
            // order does not affect the result.
            var ____result = new global::DataClass();
            ____result.ResourceFactoryDicDB = __ResourceFactoryDicDB__;
            ____result.HouseDicDB = __HouseDicDB__;
            ____result.CreateFactoryDicDB = __CreateFactoryDicDB__;
            ____result.StorageUnlockDB = __StorageUnlockDB__;
            ____result.CharDicDB = __CharDicDB__;
            ____result.FlowerDicDB = __FlowerDicDB__;
            ____result.LightDecoDicDB = __LightDecoDicDB__;
            ____result.FurnitureDicDB = __FurnitureDicDB__;
            ____result.PlayerLevelDB = __PlayerLevelDB__;
            ____result.MissionDB = __MissionDB__;
            ____result.AchiveDB = __AchiveDB__;
            ____result.QuestDB = __QuestDB__;
            ____result.DaliyRewardDB = __DaliyRewardDB__;
            ____result.DialogueDB = __DialogueDB__;
            ____result.MissionCakeDB = __MissionCakeDB__;
            ____result.MainCakeLevelDB = __MainCakeLevelDB__;
            ____result.SkillDicDB = __SkillDicDB__;
            ____result.SkillOptionDicDB = __SkillOptionDicDB__;
            ____result.CashShopItemDBDic = __CashShopItemDBDic__;
            ____result.MainCakeDB = __MainCakeDB__;
            ____result.MainCakeDBKeys = __MainCakeDBKeys__;
            // Members whose keys were missing or skipped keep the null set before the loop.
            return ____result;
        }
    }
}
