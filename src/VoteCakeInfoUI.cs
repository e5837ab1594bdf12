/*
 * Vote cake entry with a button, id text, cake image and selection marker; the click listener is
 * added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoteCakeInfoUI : MonoBehaviour
{
    public Button imageButton    = null;
    public Text idText           = null;
    public Image cakeImage       = null;
    /// <summary>셀렉트 표시 동그라미</summary>
    public GameObject selectimage = null;

    private void Awake()
    {
        imageButton.onClick.AddListener(VoteImageEvent);
    }
    private void OnDestroy()
    {
        imageButton.onClick.RemoveAllListeners();
    }
    private void VoteImageEvent()
    {
    }

    /// <summary>
    /// The checks skip the tint when the button or the UIManager instance is already gone, as can
    /// happen during teardown.
    /// </summary>
    private void OnDisable()
    {
        if (imageButton && SingletonGeneric<UIManager>.Instance != null)
        {
            imageButton.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
        }
    }
}
