// Stand-in for the NatShare plug-in (NatShareU.NatShare): there is no share sheet here, so a share is only recorded.
using System.Collections.Generic;
using UnityEngine;

namespace NatShareU
{
    public static class NatShare
    {
        // The messages of the shares made so far, oldest first.
        public static readonly List<string> Shared = new List<string>();

        public static bool ShareImage(Texture2D image, string message)
        {
            if (image == null) return false;
            Shared.Add(message);
            Debug.Log("Shared image: " + message);
            return true;
        }
    }
}
