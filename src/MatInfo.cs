// The game's material pair for MaterialReplace: a material name and the material that replaces it.
using System;
using UnityEngine;

[Serializable]
public class MatInfo
{
    public string matName;
    public Material mat;
}
