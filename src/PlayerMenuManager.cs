using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Profiling;
using Assets.SimpleLocalization;
using static QuestManager;

/// <summary>
/// Menu manager with empty Start and Update.
/// </summary>
public class PlayerMenuManager : MonoBehaviour
{
    // 초기 설정
    private void Start()
    {
    }

    private void Update()
    {
    }
}
