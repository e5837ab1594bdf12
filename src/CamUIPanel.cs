/*
 * Runs the camera-mode panel: it captures the main camera into a texture, shows it in a fading
 * overlay, and offers saving to the device gallery or sharing. Close works in two steps: with a
 * capture shown it only fades the overlay out, otherwise it leaves camera mode through the
 * CloseCameraMode animation. isOpenScreenShot marks a visible capture and isClose blocks repeat
 * closes until that animation ends. The panel owns the capture texture and destroys it on close,
 * before a new capture and on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class CamUIPanel : MonoBehaviour
{
    public CanvasGropuFadeEvent fadeEvent;
    public Image screenImage;
    public Button screenShotButton;
    public Button closeCamButton;
    public Button downloadButton;
    public Button shareButton;

    private bool isOpenScreenShot;
    private bool isClose;
    [SerializeField]
    private Texture2D screenShot;
    public bool IsOpenScreenShot => isOpenScreenShot;
    // Start is called before the first frame update
    void Start()
    {
        screenShotButton.onClick.AddListener(GetScreenShot);
        downloadButton.onClick.AddListener(GetScreenShotDownload);
        shareButton.onClick.AddListener(GetScreenShotShare);
        closeCamButton.onClick.AddListener(CloseScreenShot);
    }

    private void OnDestroy()
    {
        if(screenShot != null)
        {
            Destroy(screenShot);
        }
    }

    void CloseScreenShot()
    {
        // Ignores taps while the closing animation is still running.
        if (isClose)
            return;

        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
        // The capture button, hidden when a capture starts, is shown again only here.
        screenShotButton.gameObject.SetActive(true);
        if (isOpenScreenShot)
        {
            fadeEvent.FadeEvent(0f, 0.3f,0f);
            isOpenScreenShot = false;
        }
        else
        {
            isClose = true;
            SingletonGeneric<CameraHandler>.Instance.StopLookAt();
            SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("CloseCameraMode", false, () =>
            {
                // Returns to the main menu when no mission cake is set, otherwise to the mission
                // view.
                if(SingletonGeneric<GameManager>.Instance.CurrentMissionCake == null)
                {
                    SingletonGeneric<UIManager>.Instance.UISetAnimation("EnableMenuAll");
                }
                else
                {
                    SingletonGeneric<UIManager>.Instance.UISetAnimation("StartMissionCake");
                }

                // The capture is destroyed when camera mode closes, so its texture does not linger.
                Destroy(screenShot);
                screenShot = null;

                isClose = false;

                SingletonGeneric<GameManager>.Instance.isScreenMode = false;
            });
        }
    }

    void GetScreenShot()
    {
        // A second capture is refused while one is on screen.
        if (isOpenScreenShot)
            return;

        Timing.RunCoroutine(GetScreenShotCoru());
    }

    IEnumerator<float> GetScreenShotCoru()
    {
        screenShotButton.gameObject.SetActive(false);
        closeCamButton.gameObject.SetActive(false);
        yield return Timing.WaitForOneFrame;

        int resHeightN = Screen.height;
        int resWidthN = Screen.width;

        // Renders the main camera at full screen size into a render texture with a 24-bit depth
        // buffer; e.g. a 1080×1920 screen gives a 1080×1920 RGB capture.
        RenderTexture rt = new RenderTexture(resWidthN, resHeightN, 24);
        SingletonGeneric<GameManager>.Instance.mainCamera.targetTexture = rt;
        // The previous capture is destroyed before the new one takes its place.
        Destroy(screenShot);
        screenShot = new Texture2D(resWidthN, resHeightN, TextureFormat.RGB24, false);
        SingletonGeneric<GameManager>.Instance.mainCamera.Render();
        yield return Timing.WaitForOneFrame;
        //반드시 Activate 바꿔치기 해줘야 값을 가져옴
        RenderTexture.active = rt;
        // ReadPixels copies from the active render texture, so rt must be made active first; Apply
        // uploads the pixels so the sprite can show them.
        screenShot.ReadPixels(new Rect(0, 0, resWidthN, resHeightN), 0, 0);
        screenShot.Apply();
        // Gives the camera back to the screen and clears the active target before rt is destroyed
        // below.
        SingletonGeneric<GameManager>.Instance.mainCamera.targetTexture = null;
        RenderTexture.active = null;

        Sprite mySprite = Sprite.Create(screenShot,
            new Rect(0, 0, screenShot.width, screenShot.height), new Vector2(1, 1));

        screenImage.sprite = mySprite;

        isOpenScreenShot = true;
        closeCamButton.gameObject.SetActive(true);
        Destroy(rt);
        fadeEvent.FadeEvent(1f, 0.3f,0f);
        SingletonGeneric<PlayerDataManager>.Instance.SetScreenShotEvent.Dispatch();
    }

    void GetScreenShotDownload()
    {

        // Encodes the current capture to PNG and hands it to NativeGallery with an album name and
        // a file name pattern.
        NativeGallery.SaveImageToGallery(screenShot.EncodeToPNG(), "CakeTown",
            "ScreenShot_{0}.png", null);
        SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_ScreenShot"));

    }

    void GetScreenShotShare()
    {
        // Shares the texture itself through NatShare, with a fixed caption.
        NatShareU.NatShare.ShareImage(screenShot, "케이크 타운 이미지");
    }
}
