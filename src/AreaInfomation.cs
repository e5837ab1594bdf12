// The game's per-area offset for builds created in that edit area (read by PlayerDataManager.CreateBuild).
using UnityEngine;

public class AreaInfomation : MonoBehaviour
{
    public Vector3 areaOffset;
}
