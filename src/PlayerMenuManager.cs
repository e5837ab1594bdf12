/*
 * Unity component whose Start and Update methods have empty bodies.
 */
using UnityEngine.UI;
using UnityEngine;
using Assets.SimpleLocalization;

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
