// Stand-in for the NativeGallery plug-in: a saved picture is written to Application.persistentDataPath/Gallery/<album>/<file>.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    public delegate void MediaSaveCallback(string error);

    // A "{0}" in the file name becomes the first number not yet taken in the album, so pictures don't overwrite each other.
    public static Permission SaveImageToGallery(byte[] mediaBytes, string album, string filename, MediaSaveCallback callback = null)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery", album);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, filename);
        if (filename.Contains("{0}"))
        {
            int n = 1;
            while (File.Exists(path = Path.Combine(folder, string.Format(filename, n)))) n++;
        }
        File.WriteAllBytes(path, mediaBytes);
        if (callback != null) callback(null);
        return Permission.Granted;
    }
}
