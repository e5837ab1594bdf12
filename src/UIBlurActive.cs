using UnityEngine;

/// <summary>
/// Class <c>UIBlurActive</c> 
/// Blur Image Function Class.
/// </summary>
public class UIBlurActive : MonoBehaviour
{
}
