/*
 * Snaps the ScrollRect on the same object to its left and top edges each time this component is
 * enabled or disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectResetPos : MonoBehaviour
{
  private ScrollRect scroll;

  private void Awake()
  {
    scroll = GetComponent<ScrollRect>();
  }

  private void OnEnable()
  {
    scroll.horizontalNormalizedPosition = 0f;
    scroll.verticalNormalizedPosition = 1f;
  }
  private void OnDisable()
  {
    scroll.horizontalNormalizedPosition = 0f;
    scroll.verticalNormalizedPosition = 1f;
  }
}
