// The game's MessagePack resolver (normally written by MessagePack's code generator): the formatters in
// MessagePack/Formatters for their types, and for the other [MessagePackObject] types and the generic
// collections what DynamicObjectResolver and DynamicGenericResolver build at run time.
using System;
using System.Collections.Generic;
using System.Reflection;
using MessagePack.Formatters;

namespace MessagePack.Resolvers
{
    public class GeneratedResolver : IFormatterResolver
    {
        public static readonly IFormatterResolver Instance = new GeneratedResolver();

        static readonly Dictionary<Type, object> formatters = new Dictionary<Type, object>
        {
            { typeof(CreateSource), new CreateSourceFormatter() },
            { typeof(DataClass), new DataClassFormatter() },
            { typeof(PlayerData), new PlayerDataFormatter() },
            { typeof(PlayerItemNode), new PlayerItemNodeFormatter() },
            { typeof(PlayerShopItem), new PlayerShopItemFormatter() },
            { typeof(StorageUnlock), new StorageUnlockFormatter() },
            { typeof(MissionInfo), new MissionInfoFormatter() },
            { typeof(AchiveInfo), new AchiveInfoFormatter() },
            { typeof(QuestNode), new QuestNodeFormatter() },
        };

        GeneratedResolver()
        {
        }

        public IMessagePackFormatter<T> GetFormatter<T>()
        {
            return FormatterCache<T>.formatter;
        }

        /// <summary>
        /// Each T gets its own copy of this static class, so the lookup below runs once per type,
        /// on the first GetFormatter&lt;T&gt;, and is cached after that.
        /// </summary>
        static class FormatterCache<T>
        {
            public static readonly IMessagePackFormatter<T> formatter;

            static FormatterCache()
            {
                object found;
                // The table is checked before the attribute, so the listed types keep these
                // formatters even if marked [MessagePackObject].
                if (formatters.TryGetValue(typeof(T), out found))
                {
                    // If the cast fails here, every later use of this T throws
                    // TypeInitializationException.
                    formatter = (IMessagePackFormatter<T>)found;
                }
                else if (typeof(T).GetCustomAttribute<MessagePackObjectAttribute>() != null)
                {
                    formatter = DynamicObjectResolver.Instance.GetFormatter<T>();
                }
                else
                {
                    formatter = DynamicGenericResolver.Instance.GetFormatter<T>();
                }
            }
        }
    }
}
