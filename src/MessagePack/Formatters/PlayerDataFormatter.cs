/*
 * Converts PlayerData to and from a MessagePack map keyed by field-name strings. Serialize writes
 * a 27-entry map in a fixed field order. Keys come from pre-encoded string bytes. Strings,
 * dictionaries and lists go to formatters fetched from the resolver. Deserialize reads the pairs
 * in whatever order they arrive, maps each key to an index, stores the value in a local and skips
 * keys it does not know; it builds the PlayerData only after the whole map is consumed. Each field
 * has one index shared by the two key tables and the switch cases, so a name's index must be the
 * same in all three places.
 */
using System.Collections.Generic;
using MessagePack;

#pragma warning disable 219
#pragma warning disable 618

namespace MessagePack.Formatters
{
    /// <summary>
    /// Keeps no per-call state beyond locals. Its two key tables are read-only. Both methods walk
    /// the caller's byte array by offset and report how many bytes they wrote or consumed.
    /// </summary>
    public sealed class PlayerDataFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::PlayerData>
    {
        /// <summary>
        /// Maps each wire key name to the field index used by the switch in Deserialize. The lookup
        /// matches the raw UTF-8 bytes of the key, so names are case-sensitive: a key written as
        /// playerexp would be skipped as unknown.
        /// </summary>
        readonly global::MessagePack.Internal.AutomataDictionary ____keyMapping = new global::MessagePack.Internal.AutomataDictionary
        {
            { "PlayerExp", 0 },
            { "PlayerMoney", 1 },
            { "PlayerGem", 2 },
            { "PlayerLevel", 3 },
            { "PlayerName", 4 },
            { "PlayerUID", 5 },
            { "StorageUnlockLevel", 6 },
            { "SaveTime", 7 },
            { "MissionTime", 8 },
            { "PlayerCakeLevel", 9 },
            { "PlayerAdViewCount", 10 },
            { "CurrentCakeUID", 11 },
            { "PlayerSkinAmount", 12 },
            { "playerCharacterDic", 13 },
            { "playerBuildDic", 14 },
            { "playerMission", 15 },
            { "playerAchive", 16 },
            { "playerMainCakeData", 17 },
            { "playerCakeMission", 18 },
            { "playerMessage", 19 },
            { "playerSkill", 20 },
            { "playerResources", 21 },
            { "playerBuildSkin", 22 },
            { "playerShopItem", 23 },
            { "playerPackageItem", 24 },
            { "playerStorageDic", 25 },
            { "unlockRegionList", 26 },
        };

        /// <summary>
        /// Holds each key name already encoded as a complete MessagePack string (header plus UTF-8
        /// bytes), built once per formatter. Serialize can then copy the bytes with WriteRaw
        /// instead of encoding the name on every call. Entry i must hold the same name that
        /// ____keyMapping maps to i.
        /// </summary>
        readonly byte[][] ____stringByteKeys = new byte[][]
        {
            MessagePackBinary.GetEncodedStringBytes("PlayerExp"),
            MessagePackBinary.GetEncodedStringBytes("PlayerMoney"),
            MessagePackBinary.GetEncodedStringBytes("PlayerGem"),
            MessagePackBinary.GetEncodedStringBytes("PlayerLevel"),
            MessagePackBinary.GetEncodedStringBytes("PlayerName"),
            MessagePackBinary.GetEncodedStringBytes("PlayerUID"),
            MessagePackBinary.GetEncodedStringBytes("StorageUnlockLevel"),
            MessagePackBinary.GetEncodedStringBytes("SaveTime"),
            MessagePackBinary.GetEncodedStringBytes("MissionTime"),
            MessagePackBinary.GetEncodedStringBytes("PlayerCakeLevel"),
            MessagePackBinary.GetEncodedStringBytes("PlayerAdViewCount"),
            MessagePackBinary.GetEncodedStringBytes("CurrentCakeUID"),
            MessagePackBinary.GetEncodedStringBytes("PlayerSkinAmount"),
            MessagePackBinary.GetEncodedStringBytes("playerCharacterDic"),
            MessagePackBinary.GetEncodedStringBytes("playerBuildDic"),
            MessagePackBinary.GetEncodedStringBytes("playerMission"),
            MessagePackBinary.GetEncodedStringBytes("playerAchive"),
            MessagePackBinary.GetEncodedStringBytes("playerMainCakeData"),
            MessagePackBinary.GetEncodedStringBytes("playerCakeMission"),
            MessagePackBinary.GetEncodedStringBytes("playerMessage"),
            MessagePackBinary.GetEncodedStringBytes("playerSkill"),
            MessagePackBinary.GetEncodedStringBytes("playerResources"),
            MessagePackBinary.GetEncodedStringBytes("playerBuildSkin"),
            MessagePackBinary.GetEncodedStringBytes("playerShopItem"),
            MessagePackBinary.GetEncodedStringBytes("playerPackageItem"),
            MessagePackBinary.GetEncodedStringBytes("playerStorageDic"),
            MessagePackBinary.GetEncodedStringBytes("unlockRegionList")
        };

        /// <summary>
        /// Writes value at offset and returns the number of bytes written. bytes is passed by ref
        /// so the writer can swap in a larger array when the current one is too small, so the
        /// caller must keep using the array it gets back.
        /// </summary>
        public int Serialize(ref byte[] bytes, int offset, global::PlayerData value, global::MessagePack.IFormatterResolver formatterResolver)
        {
            // A null PlayerData becomes a single MessagePack nil, which Deserialize turns back
            // into null.
            if (value == null)
            {
                return global::MessagePack.MessagePackBinary.WriteNil(ref bytes, offset);
            }

            // Kept so the return value can be computed as the distance travelled.
            var startOffset = offset;
            // The count 27 must equal the number of key/value pairs written below. A reader trusts
            // this header to know how many pairs follow, so a mismatch would shift every later
            // read. With 27 entries the map exceeds the 15 that a one-byte fixmap header can hold,
            // so the general header writer is used.
            offset += global::MessagePack.MessagePackBinary.WriteMapHeader(ref bytes, offset, 27);

            // Each field is written as a key copied from the pre-encoded table, then its value.
            // The order here fixes the byte layout, but Deserialize does not depend on it.
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[0]);
            // WriteInt32 picks the shortest MessagePack integer form for the value, so a PlayerExp
            // of 5 takes a single byte.
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerExp);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[1]);
            // PlayerMoney is held as a string, not a number, so it goes through the resolver's
            // string formatter, which writes nil for a null string.
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.PlayerMoney, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[2]);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerGem);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[3]);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerLevel);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[4]);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.PlayerName, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[5]);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerUID);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[6]);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.StorageUnlockLevel);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[7]);
            // SaveTime is likewise a string, so no date conversion happens here; whatever text the
            // object holds is written as is.
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.SaveTime, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[8]);
            // MissionTime is written as a 32-bit float and read back with ReadSingle in
            // Deserialize.
            offset += global::MessagePack.MessagePackBinary.WriteSingle(ref bytes, offset, value.MissionTime);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[9]);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerCakeLevel);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[10]);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerAdViewCount);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[11]);
            offset += formatterResolver.GetFormatterWithVerify<string>().Serialize(ref bytes, offset, value.CurrentCakeUID, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[12]);
            offset += global::MessagePack.MessagePackBinary.WriteInt32(ref bytes, offset, value.PlayerSkinAmount);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[13]);
            // Collection fields delegate to resolver-provided formatters for their exact generic
            // types. The resolver must be able to build a formatter for each Better.Dictionary
            // shape, or GetFormatterWithVerify throws.
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<int, global::CharactersData>>().Serialize(ref bytes, offset, value.playerCharacterDic, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[14]);
            // Three levels deep: a string key, then an int key, then a list of BuildData. The
            // nested formatters write the inner maps and arrays recursively inside this single
            // value.
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, Better.Dictionary<int, System.Collections.Generic.List<global::BuildData>>>>().Serialize(ref bytes, offset, value.playerBuildDic, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[15]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::MissionInfo>>().Serialize(ref bytes, offset, value.playerMission, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[16]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::AchiveInfo>>().Serialize(ref bytes, offset, value.playerAchive, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[17]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::CakeMainData>>().Serialize(ref bytes, offset, value.playerMainCakeData, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[18]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::CakeMissionData>>().Serialize(ref bytes, offset, value.playerCakeMission, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[19]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::MissionAchBase>>().Serialize(ref bytes, offset, value.playerMessage, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[20]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::PlayerSkillState>>().Serialize(ref bytes, offset, value.playerSkill, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[21]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, string>>().Serialize(ref bytes, offset, value.playerResources, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[22]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<int, Better.Dictionary<int, global::SkinCount>>>().Serialize(ref bytes, offset, value.playerBuildSkin, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[23]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::PlayerShopItem>>().Serialize(ref bytes, offset, value.playerShopItem, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[24]);
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, bool>>().Serialize(ref bytes, offset, value.playerPackageItem, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[25]);
            // An int-keyed map whose values are lists. A null list is written as nil and an empty
            // list as an empty array, and each reads back as it was written.
            offset += formatterResolver.GetFormatterWithVerify<Better.Dictionary<int, System.Collections.Generic.List<global::PlayerStorageData>>>().Serialize(ref bytes, offset, value.playerStorageDic, formatterResolver);
            offset += global::MessagePack.MessagePackBinary.WriteRaw(ref bytes, offset, ____stringByteKeys[26]);
            offset += formatterResolver.GetFormatterWithVerify<List<int>>().Serialize(ref bytes, offset, value.unlockRegionList, formatterResolver);
            // After the last pair, offset points just past the map, so the difference from
            // startOffset is the full encoded length.
            return offset - startOffset;
        }
        
        /// <summary>
        /// Reads a PlayerData starting at offset and sets readSize to the bytes consumed, so a
        /// caller decoding a larger structure can continue right after this map.
        /// </summary>
        public PlayerData Deserialize(byte[] bytes, int offset, global::MessagePack.IFormatterResolver formatterResolver, out int readSize)
        {
            // Nil is one byte on the wire, hence readSize 1 for a null result.
            if (global::MessagePack.MessagePackBinary.IsNil(bytes, offset))
            {
                readSize = 1;
                return null;
            }

            var startOffset = offset;
            // length is the number of key/value pairs the header announces, not a byte count;
            // readSize here is only the header's own size.
            var length = global::MessagePack.MessagePackBinary.ReadMapHeader(bytes, offset, out readSize);
            offset += readSize;

            // Every field starts at its type default (0, 0f or null) and changes only if its key
            // appears in the input, so a map missing some keys still deserializes.
            var __PlayerExp__ = default(int);
            var __PlayerMoney__ = default(string);
            var __PlayerGem__ = default(int);
            var __PlayerLevel__ = default(int);
            var __PlayerName__ = default(string);
            var __PlayerUID__ = default(int);
            var __StorageUnlockLevel__ = default(int);
            var __SaveTime__ = default(string);
            var __MissionTime__ = default(float);
            var __PlayerCakeLevel__ = default(int);
            var __PlayerAdViewCount__ = default(int);
            var __CurrentCakeUID__ = default(string);
            var __PlayerSkinAmount__ = default(int);
            var __playerCharacterDic__ = default(Better.Dictionary<int, global::CharactersData>);
            var __playerBuildDic__ = default(Better.Dictionary<string, Better.Dictionary<int, System.Collections.Generic.List<global::BuildData>>>);
            var __playerMission__ = default(Better.Dictionary<string, global::MissionInfo>);
            var __playerAchive__ = default(Better.Dictionary<string, global::AchiveInfo>);
            var __playerMainCakeData__ = default(Better.Dictionary<string, global::CakeMainData>);
            var __playerCakeMission__ = default(Better.Dictionary<string, global::CakeMissionData>);
            var __playerMessage__ = default(Better.Dictionary<string, global::MissionAchBase>);
            var __playerSkill__ = default(Better.Dictionary<string, global::PlayerSkillState>);
            var __playerResources__ = default(Better.Dictionary<string, string>);
            var __playerBuildSkin__ = default(Better.Dictionary<int, Better.Dictionary<int, global::SkinCount>>);
            var __playerShopItem__ = default(Better.Dictionary<string, global::PlayerShopItem>);
            var __playerPackageItem__ = default(Better.Dictionary<string, bool>);
            var __playerStorageDic__ = default(Better.Dictionary<int, System.Collections.Generic.List<global::PlayerStorageData>>);
            var __unlockRegionList__ = default(List<int>);

            // Pairs are handled in stream order. If a key appears twice, the later value
            // overwrites the earlier one in its local.
            for (int i = 0; i < length; i++)
            {
                // The key is read as a slice of the input buffer rather than a new string, and the
                // lookup compares those bytes directly.
                var stringKey = global::MessagePack.MessagePackBinary.ReadStringSegment(bytes, offset, out readSize);
                offset += readSize;
                int key;
                // A key not in the table is not an error: the value after it is skipped whole,
                // including any nested maps or arrays, and the loop moves on.
                if (!____keyMapping.TryGetValueSafe(stringKey, out key))
                {
                    // ReadNextBlock only measures the value. The goto bypasses the switch so
                    // readSize is not overwritten before offset is advanced.
                    readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                    goto NEXT_LOOP;
                }

                // Each case reads the value with the reader that matches how Serialize wrote it,
                // and leaves the value's length in readSize for the shared advance at NEXT_LOOP.
                switch (key)
                {
                    case 0:
                        // ReadInt32 accepts the compact integer forms that WriteInt32 produces, as
                        // long as the number fits in an int.
                        __PlayerExp__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 1:
                        __PlayerMoney__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 2:
                        __PlayerGem__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 3:
                        __PlayerLevel__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 4:
                        __PlayerName__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 5:
                        __PlayerUID__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 6:
                        __StorageUnlockLevel__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 7:
                        __SaveTime__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 8:
                        __MissionTime__ = global::MessagePack.MessagePackBinary.ReadSingle(bytes, offset, out readSize);
                        break;
                    case 9:
                        __PlayerCakeLevel__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 10:
                        __PlayerAdViewCount__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 11:
                        __CurrentCakeUID__ = formatterResolver.GetFormatterWithVerify<string>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 12:
                        __PlayerSkinAmount__ = global::MessagePack.MessagePackBinary.ReadInt32(bytes, offset, out readSize);
                        break;
                    case 13:
                        // Nested collections are rebuilt by their own formatters, which consume
                        // their whole subtree and report its size through readSize.
                        __playerCharacterDic__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<int, global::CharactersData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 14:
                        __playerBuildDic__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, Better.Dictionary<int, System.Collections.Generic.List<global::BuildData>>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 15:
                        __playerMission__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::MissionInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 16:
                        __playerAchive__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::AchiveInfo>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 17:
                        __playerMainCakeData__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::CakeMainData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 18:
                        __playerCakeMission__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::CakeMissionData>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 19:
                        __playerMessage__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::MissionAchBase>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 20:
                        __playerSkill__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::PlayerSkillState>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 21:
                        __playerResources__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, string>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 22:
                        __playerBuildSkin__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<int, Better.Dictionary<int, global::SkinCount>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 23:
                        __playerShopItem__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, global::PlayerShopItem>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 24:
                        __playerPackageItem__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<string, bool>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 25:
                        __playerStorageDic__ = formatterResolver.GetFormatterWithVerify<Better.Dictionary<int, System.Collections.Generic.List<global::PlayerStorageData>>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    case 26:
                        __unlockRegionList__ = formatterResolver.GetFormatterWithVerify<List<int>>().Deserialize(bytes, offset, formatterResolver, out readSize);
                        break;
                    // Reached only for an index the mapping returns that has no case above; that
                    // value is skipped the same way as an unknown key.
                    default:
                        readSize = global::MessagePack.MessagePackBinary.ReadNextBlock(bytes, offset);
                        break;
                }

                // The switch and the unknown-key branch both arrive here, so offset moves past
                // exactly one value per pair.
                NEXT_LOOP:
                offset += readSize;
            }

            // readSize is reused for the total consumed, from the map header through the last
            // value.
            readSize = offset - startOffset;
            // The object is built only after all input is read, and every property is assigned. A
            // property whose key is absent therefore overwrites any value the PlayerData
            // constructor may have set; for example, a collection created there becomes null.
            var ____result = new global::PlayerData();
            ____result.PlayerExp = __PlayerExp__;
            ____result.PlayerMoney = __PlayerMoney__;
            ____result.PlayerGem = __PlayerGem__;
            ____result.PlayerLevel = __PlayerLevel__;
            ____result.PlayerName = __PlayerName__;
            ____result.PlayerUID = __PlayerUID__;
            ____result.StorageUnlockLevel = __StorageUnlockLevel__;
            ____result.SaveTime = __SaveTime__;
            ____result.MissionTime = __MissionTime__;
            ____result.PlayerCakeLevel = __PlayerCakeLevel__;
            ____result.PlayerAdViewCount = __PlayerAdViewCount__;
            ____result.CurrentCakeUID = __CurrentCakeUID__;
            ____result.PlayerSkinAmount = __PlayerSkinAmount__;
            ____result.playerCharacterDic = __playerCharacterDic__;
            ____result.playerBuildDic = __playerBuildDic__;
            ____result.playerMission = __playerMission__;
            ____result.playerAchive = __playerAchive__;
            ____result.playerMainCakeData = __playerMainCakeData__;
            ____result.playerCakeMission = __playerCakeMission__;
            ____result.playerMessage = __playerMessage__;
            ____result.playerSkill = __playerSkill__;
            ____result.playerResources = __playerResources__;
            ____result.playerBuildSkin = __playerBuildSkin__;
            ____result.playerShopItem = __playerShopItem__;
            ____result.playerPackageItem = __playerPackageItem__;
            ____result.playerStorageDic = __playerStorageDic__;
            ____result.unlockRegionList = __unlockRegionList__;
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
