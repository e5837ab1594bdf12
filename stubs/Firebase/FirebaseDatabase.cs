// Stand-in for Firebase Realtime Database (Firebase.Database): one local JSON document, database.json under Application.persistentDataPath; no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();

        public static FirebaseDatabase DefaultInstance { get { return defaultInstance; } }

        public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }
    }

    public sealed class DatabaseReference
    {
        readonly string[] path;

        internal DatabaseReference(string[] path)
        {
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            // Segments are not checked for the characters Firebase forbids in keys ('.', '#', '$',
            // '[', ']'), which the real Child rejects with an exception.
            return new DatabaseReference(path.Concat(pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            return Task.FromResult(LocalDocument.Read(path));
        }

        public Task SetRawJsonValueAsync(string json)
        {
            JsonNode value;
            try
            {
                value = json == null ? null : JsonNode.Parse(json);
            }
            catch (JsonException e)
            {
                return Task.FromException(e);
            }
            LocalDocument.Write(path, value);
            return Task.CompletedTask;
        }

        // Fires once for each child already there when listening starts, then for each child a write adds.
        public event EventHandler<ChildChangedEventArgs> ChildAdded
        {
            add { LocalDocument.AddChildListener(path, value); }
            remove { LocalDocument.RemoveChildListener(path, value); }
        }
    }

    public sealed class DataSnapshot
    {
        readonly JsonNode value;

        internal DataSnapshot(string key, JsonNode value)
        {
            Key = key;
            this.value = value;
        }

        public string Key { get; }

        public bool Exists { get { return value != null; } }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                var obj = value as JsonObject;
                if (obj != null)
                {
                    return obj.Select(p => new DataSnapshot(p.Key, p.Value)).ToList();
                }
                var array = value as JsonArray;
                if (array != null)
                {
                    return array.Select((v, i) => new DataSnapshot(i.ToString(), v)).ToList();
                }
                return new DataSnapshot[0];
            }
        }

        public string GetRawJsonValue()
        {
            return value == null ? null : value.ToJsonString(LocalDocument.JsonOptions);
        }
    }

    public sealed class DatabaseError
    {
        public string Message { get; }
    }

    public sealed class ChildChangedEventArgs : EventArgs
    {
        internal ChildChangedEventArgs(DataSnapshot snapshot)
        {
            Snapshot = snapshot;
        }

        public DataSnapshot Snapshot { get; }

        /// <summary>
        /// This is always null in this stub, since nothing here cancels a listener; in Firebase it
        /// is set when a listener is cancelled, for example by security rules.
        /// </summary>
        public DatabaseError DatabaseError { get; }
    }

    // The document itself: read from the file at every access, written back after every change.
    static class LocalDocument
    {
        internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions fileOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

        static readonly object gate = new object();
        static readonly List<KeyValuePair<string[], EventHandler<ChildChangedEventArgs>>> childListeners =
            new List<KeyValuePair<string[], EventHandler<ChildChangedEventArgs>>>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "database.json"); } }

        internal static DataSnapshot Read(string[] path)
        {
            lock (gate)
            {
                JsonNode node = Find(Load(), path);
                return new DataSnapshot(path.Length == 0 ? null : path[path.Length - 1], node == null ? null : node.DeepClone());
            }
        }

        internal static void Write(string[] path, JsonNode value)
        {
            var added = new List<KeyValuePair<EventHandler<ChildChangedEventArgs>, DataSnapshot>>();
            lock (gate)
            {
                JsonObject doc = Load();
                var before = childListeners.Select(l => ChildKeys(Find(doc, l.Key))).ToList();
                if (path.Length == 0)
                {
                    // A root value that is not an object becomes an empty document here, whereas
                    // Firebase stores a plain value at the root.
                    doc = value as JsonObject ?? new JsonObject();
                }
                else
                {
                    JsonObject parent = doc;
                    for (int i = 0; i < path.Length - 1; i++)
                    {
                        JsonNode next;
                        parent.TryGetPropertyValue(path[i], out next);
                        var nextObject = next as JsonObject;
                        if (nextObject == null)
                        {
                            nextObject = new JsonObject();
                            parent[path[i]] = nextObject;
                        }
                        parent = nextObject;
                    }
                    // Parents created on the way, or emptied by a removal, stay in the file as
                    // empty objects, whereas Firebase keeps no node without a value.
                    if (value == null)
                    {
                        parent.Remove(path[path.Length - 1]);
                    }
                    else
                    {
                        parent[path[path.Length - 1]] = value;
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, doc.ToJsonString(fileOptions));

                for (int i = 0; i < childListeners.Count; i++)
                {
                    JsonNode node = Find(doc, childListeners[i].Key);
                    foreach (string key in ChildKeys(node).Except(before[i]))
                    {
                        added.Add(new KeyValuePair<EventHandler<ChildChangedEventArgs>, DataSnapshot>(
                            childListeners[i].Value, new DataSnapshot(key, Find(node, new[] { key }).DeepClone())));
                    }
                }
            }
            // Handlers run synchronously on the calling thread, inside the write or the
            // subscription itself, whereas Firebase delivers its events asynchronously.
            foreach (var pair in added)
            {
                pair.Key(null, new ChildChangedEventArgs(pair.Value));
            }
        }

        internal static void AddChildListener(string[] path, EventHandler<ChildChangedEventArgs> handler)
        {
            DataSnapshot current;
            lock (gate)
            {
                childListeners.Add(new KeyValuePair<string[], EventHandler<ChildChangedEventArgs>>(path, handler));
                current = Read(path);
            }
            foreach (DataSnapshot child in current.Children)
            {
                handler(null, new ChildChangedEventArgs(child));
            }
        }

        internal static void RemoveChildListener(string[] path, EventHandler<ChildChangedEventArgs> handler)
        {
            lock (gate)
            {
                childListeners.RemoveAll(l => l.Key.SequenceEqual(path) && l.Value == handler);
            }
        }

        static JsonObject Load()
        {
            if (!File.Exists(FilePath)) return new JsonObject();
            string text = File.ReadAllText(FilePath);
            return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
        }

        static JsonNode Find(JsonNode node, string[] path)
        {
            foreach (string key in path)
            {
                var obj = node as JsonObject;
                var array = node as JsonArray;
                int index;
                if (obj != null)
                {
                    obj.TryGetPropertyValue(key, out node);
                }
                else if (array != null && int.TryParse(key, out index) && index >= 0 && index < array.Count)
                {
                    node = array[index];
                }
                else
                {
                    return null;
                }
                if (node == null) return null;
            }
            return node;
        }

        static IEnumerable<string> ChildKeys(JsonNode node)
        {
            var obj = node as JsonObject;
            if (obj != null) return obj.Select(p => p.Key).ToList();
            var array = node as JsonArray;
            if (array != null) return Enumerable.Range(0, array.Count).Select(i => i.ToString()).ToList();
            return new string[0];
        }
    }
}
