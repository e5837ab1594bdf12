using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// inspector의 읽기전용으로 바꾸는 속성
/// </summary>

public class ReadOnlyAttribute : PropertyAttribute
{

}
