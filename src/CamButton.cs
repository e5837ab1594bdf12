/*
 * Enters camera mode from a button click, adding the handler in Awake and falling back to the
 * Button on the same object when none is assigned. The click is ignored while a menu or base menu
 * is open, a UI animation runs, the game has not started, skin editing is on, or camera mode is
 * already active; otherwise it sets the game manager's screen-mode flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class CamButton : MonoBehaviour
{
    public Button startCameraMode;

    private void Awake()
    {

        if (startCameraMode == null)
        {
            startCameraMode = GetComponent<Button>();
        }

        startCameraMode.onClick.AddListener(startCameraModeEvent);
    }

    void startCameraModeEvent()
    {
        if (SingletonGeneric<GameManager>.Instance.IsOnMenu)
            return;
        if (!SingletonGeneric<GameManager>.Instance.IsGameStart)
            return;
        if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim)
            return;
        if (SingletonGeneric<GameManager>.Instance.IsOpenBaseMenu)
            return;
        if (SingletonGeneric<CakeEdit>.Instance.IsEditSkinMode)
            return;
        if (SingletonGeneric<GameManager>.Instance.isScreenMode)
            return;

        // IsOpenUIAnim stays true until the OpenCameraMode animation's callback clears it, which
        // blocks other clicks in the meantime.
        SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = true;
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
        SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("OpenCameraMode", false, () => SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = false);

        SingletonGeneric<CameraHandler>.Instance.EnableLookAt();
        SingletonGeneric<GameManager>.Instance.isScreenMode = true;
        SingletonGeneric<GameManager>.Instance.CameraModeHandle.Dispatch();
    }
}
