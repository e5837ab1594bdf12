/*
 * ScriptableObject asset that holds the material-name-to-material list MaterialReplace matches
 * against.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "MaterialReplace/Create Instance")]
public class MaterialInfoNode : ScriptableObject
{
    public List<MatInfo> matInfoList = new List<MatInfo>();



}
