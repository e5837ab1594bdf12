// Replacement for the Easy Save 3 library (ES3, ES3File, ES3Settings), written from its callers in src/:
// a save file is one JSON object of key -> value; the Resources location reads the game's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

public class ES3Settings {
    public ES3.Location location = ES3.Location.File;
    public ES3.Directory directory = ES3.Directory.PersistentDataPath;
    public string path = "SaveFile.es3";

    internal string FullPath(string filePath) {
        string p = string.IsNullOrEmpty(filePath) ? "SaveFile.es3" : filePath;
        if (location == ES3.Location.Resources)
            return Path.Combine(Resources.Root, p);
        return Path.IsPathRooted(p) ? p : Path.Combine(Application.persistentDataPath, p);
    }

    internal string FullPath() {
        return FullPath(path);
    }
}

public static class ES3 {
    public enum Location { File, Resources }

    public enum Directory { PersistentDataPath }

    internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions {
        IncludeFields = true,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
    };

    public static T Load<T>(string key, string filePath, ES3Settings settings) {
        // A key that is not in the file gives the type's default here too, whereas Easy Save 3
        // throws KeyNotFoundException; a file that is not there still throws from
        // File.ReadAllBytes.
        return new ES3File(File.ReadAllBytes(settings.FullPath(filePath)), settings).Load<T>(key);
    }

    public static byte[] LoadRawBytes(string filePath, ES3Settings settings) {
        return File.ReadAllBytes(settings.FullPath(filePath));
    }

    public static void DeleteFile(ES3Settings settings) {
        string p = settings.FullPath();
        if (File.Exists(p))
            File.Delete(p);
    }
}

// The keys live in memory; Sync writes them all to the settings' file.
public class ES3File {
    readonly JsonObject values;

    public ES3File(ES3Settings settings) {
        string p = settings.FullPath();
        values = File.Exists(p) ? Parse(File.ReadAllBytes(p)) : new JsonObject();
    }

    public ES3File(byte[] bytes, ES3Settings settings) {
        values = Parse(bytes);
    }

    static JsonObject Parse(byte[] bytes) {
        if (bytes == null || bytes.Length == 0)
            return new JsonObject();
        return JsonNode.Parse(bytes).AsObject();
    }

    public void Save<T>(string key, T value) {
        // The value is stored as bare JSON with no type entry beside it, whereas Easy Save 3 saves
        // each key with its type next to the value.
        values[key] = JsonSerializer.SerializeToNode(value, ES3.Options);
    }

    // A missing key gives the type's default.
    public T Load<T>(string key) {
        return Load(key, default(T));
    }

    public T Load<T>(string key, T defaultValue) {
        JsonNode node;
        if (!values.TryGetPropertyValue(key, out node))
            return defaultValue;
        return node == null ? default(T) : node.Deserialize<T>(ES3.Options);
    }

    public bool KeyExists(string key) {
        return values.ContainsKey(key);
    }

    public byte[] LoadRawBytes() {
        return Encoding.UTF8.GetBytes(values.ToJsonString());
    }

    public void Sync(ES3Settings settings) {
        string p = settings.FullPath();
        string dir = Path.GetDirectoryName(p);
        if (!string.IsNullOrEmpty(dir))
            System.IO.Directory.CreateDirectory(dir);
        File.WriteAllBytes(p, LoadRawBytes());
    }
}
