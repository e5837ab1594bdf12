// Replacement for MessagePack's Unity resolver (MessagePack.Unity.UnityResolver): Unity structs as arrays of floats.
using System;
using System.Collections.Generic;
using MessagePack.Formatters;
using UnityEngine;

namespace MessagePack.Unity {
    public class UnityResolver : IFormatterResolver {
        public static readonly UnityResolver Instance = new UnityResolver();

        static readonly Dictionary<Type, object> formatters = new Dictionary<Type, object> {
            { typeof(Vector2), new FloatsFormatter<Vector2>(2, v => new[] { v.x, v.y }, f => new Vector2(f[0], f[1])) },
            { typeof(Vector3), new FloatsFormatter<Vector3>(3, v => new[] { v.x, v.y, v.z }, f => new Vector3(f[0], f[1], f[2])) },
            { typeof(Quaternion), new FloatsFormatter<Quaternion>(4, v => new[] { v.x, v.y, v.z, v.w }, f => new Quaternion(f[0], f[1], f[2], f[3])) },
            { typeof(Color), new FloatsFormatter<Color>(4, v => new[] { v.r, v.g, v.b, v.a }, f => new Color(f[0], f[1], f[2], f[3])) }
        };

        /// <summary>
        /// Only these four types are covered and others give null, while MessagePack's Unity
        /// resolver also handles Vector4, Rect and Bounds.
        /// </summary>
        public IMessagePackFormatter<T> GetFormatter<T>() {
            object f;
            return formatters.TryGetValue(typeof(T), out f) ? (IMessagePackFormatter<T>)f : null;
        }
    }

    class FloatsFormatter<T> : IMessagePackFormatter<T> {
        readonly int count;
        readonly Func<T, float[]> split;
        readonly Func<float[], T> join;

        public FloatsFormatter(int count, Func<T, float[]> split, Func<float[], T> join) {
            this.count = count;
            this.split = split;
            this.join = join;
        }

        public int Serialize(ref byte[] bytes, int offset, T value, IFormatterResolver formatterResolver) {
            int start = offset;
            offset += MessagePackBinary.WriteArrayHeader(ref bytes, offset, count);
            foreach (var f in split(value))
                offset += MessagePackBinary.WriteSingle(ref bytes, offset, f);
            return offset - start;
        }

        public T Deserialize(byte[] bytes, int offset, IFormatterResolver formatterResolver, out int readSize) {
            int start = offset;
            int size;
            int length = MessagePackBinary.ReadArrayHeader(bytes, offset, out size);
            offset += size;
            var values = new float[count];
            for (int i = 0; i < length; i++) {
                // Extra elements must be floats here, while MessagePack's formatters skip extras
                // of any type.
                float f = MessagePackBinary.ReadSingle(bytes, offset, out size);
                offset += size;
                if (i < count)
                    values[i] = f;
            }
            readSize = offset - start;
            return join(values);
        }
    }
}
