/*
 * Runs the options panel: BGM and sound-effect toggles stored in PlayerPrefs, an exit confirmation
 * popup, and cloud save and load through GooglePlayGameManager. Awake applies the stored audio
 * settings and wires the buttons. Save and load share one popup and one Yes/No button pair whose
 * listeners are swapped per action. isOpenPop blocks reopening the popup, and isSaveLoadProcess
 * blocks overlapping transfers. Each transfer coroutine checks the network, shows a blocking
 * screen, registers a SaveLoadHandler callback and then starts the transfer. The callback closes
 * the panel and reports the result.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIOptionManager : MonoBehaviour
{
  [Header("BGM")]
  public Button bgmON;
  public Text bgmText;
  public Image bgmblurImage;

  [Header("SE")]
  public Button seOn;
  public Text seText;
  public Image seblurImage;

  [Header("Exit")]
  public Button exit;
  public CanvasGropuFadeEvent exitPop;
  public bool exitState;

  [Header("Cloud")]
  public Button cloudSave;
  public Button cloudLoad;
  public Button cloudSave_Y;
  public Button cloudSave_N;
  public Text cloudText;
  public CanvasGropuFadeEvent cloudPop;
  public Text cloudTimeText;
  public GameObject saveLoadScreen;

  bool isOpenPop;
  bool isSaveLoadProcess = false;

  void Awake()
  {
    // Missing keys default to "ON". The off setters store "Off", so any value other than exactly
    // "ON" reads as off.
    if (PlayerPrefs.GetString("Bgm", "ON") == "ON")
      BgmOn();
    else
      BgmOff();

    if (PlayerPrefs.GetString("Se", "ON") == "ON")
      SeOn();
    else
      SeOff();

    bgmON.onClick.AddListener(SelectBGM);
    seOn.onClick.AddListener(SelectSE);
    cloudSave.onClick.AddListener(CloudSaveEvent);
    cloudLoad.onClick.AddListener(CloudLoadEvent);
    exit.onClick.AddListener(GameExit);
  }

  public void GameExit()
  {
    // Blocks reopening while the popup is up; GameExitN clears the flag.
    if (exitState)
      return;

    exitPop.gameObject.SetActive(true);
    exitPop.FadeEvent(1, 0.15f);
    exitState = true;
  }

  public void GameExitY()
  {
    Application.Quit();
    exitState = false;
  }

  public void GameExitN()
  {
    // Fades out over 0.15 s and deactivates the popup in the completion callback, so it stays
    // visible during the fade.
    exitPop.FadeEvent(0, 0.15f, 0, delegate { exitPop.gameObject.SetActive(false); });
    exitState = false;
  }

  public void SelectBGM()
  {
    // Toggles from the stored preference rather than the current volume, so the button and the
    // saved value stay in step.
    if (PlayerPrefs.GetString("Bgm", "ON") == "ON")
      BgmOff();
    else
      BgmOn();
  }

  public void BgmOn()
  {
    SingletonGeneric<GlobalAudioManager>.Instance.SetBGMVol(1f);
    bgmON.image.color = SingletonGeneric<UIManager>.Instance.menuActiveColor;
    bgmText.text = "ON";
    bgmblurImage.enabled = true;
    PlayerPrefs.SetString("Bgm", "ON");
  }

  public void BgmOff()
  {
    SingletonGeneric<GlobalAudioManager>.Instance.SetBGMVol(0f);
    bgmText.text = "OFF";
    bgmblurImage.enabled = false;
    bgmON.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
    PlayerPrefs.SetString("Bgm", "Off");
  }

  public void SelectSE()
  {
    if (PlayerPrefs.GetString("Se", "ON") == "ON")
      SeOff();
    else
      SeOn();
  }

  public void SeOn()
  {
    SingletonGeneric<GlobalAudioManager>.Instance.SetSEVol(1f);
    seOn.image.color = SingletonGeneric<UIManager>.Instance.menuActiveColor;
    seText.text = "ON";
    seblurImage.enabled = true;
    PlayerPrefs.SetString("Se", "ON");
  }

  public void SeOff()
  {
    SingletonGeneric<GlobalAudioManager>.Instance.SetSEVol(0f);
    seOn.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
    seText.text = "OFF";
    seblurImage.enabled = false;
    PlayerPrefs.SetString("Se", "Off");

  }

  public void CloudSaveEvent()
  {
    // isOpenPop is cleared only in a fade-out completion callback, so the popup cannot be reopened
    // while it is still fading out.
    if (isOpenPop)
      return;

    cloudPop.FadeEvent(1, 0.3f);

    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL, true, 1f);

    cloudText.text = Assets.SimpleLocalization.LocalizationManager.Localize("Option_SaveDes", "\n");
    CheckSaveDataTime();
    // Yes and No are shared with the load popup, so old listeners are dropped before the save
    // handlers are wired.
    cloudSave_Y.onClick.RemoveAllListeners();
    cloudSave_N.onClick.RemoveAllListeners();
    cloudSave_Y.onClick.AddListener(CloudSaveY);
    cloudSave_N.onClick.AddListener(CloudSaveN);
    isOpenPop = true;
  }

  void CheckSaveDataTime()
  {
    // The value is written by SaveCloud after a successful upload using DateTime.Now.ToString(),
    // so it shows local time in the device culture's format.
    if(PlayerPrefs.HasKey("CloudSaveCheck"))
    {
      cloudTimeText.text = "Data Time : " + PlayerPrefs.GetString("CloudSaveCheck");
    }
    else
    {
      cloudTimeText.text = "";
    }
  }

  void CloudLoadY()
  {
    // A player who is not signed in gets a login popup and a login attempt. isSaveLoadProcess
    // stays false, so Yes can be pressed again afterwards.
    if(SingletonGeneric<GooglePlayGameManager>.Instance.isAuthenticated == false)
    {
      SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_Login"));
      SingletonGeneric<GooglePlayGameManager>.Instance.Login();
      return;
    }

    // Prevents a second transfer while one is running; CloseSavePanel or the load callback clears
    // the flag.
    if (isSaveLoadProcess)
      return;

    isSaveLoadProcess = true;
    Timing.RunCoroutine(LoadCloud());
  }
  
  void CloudSaveY()
  {
    if (SingletonGeneric<GooglePlayGameManager>.Instance.isAuthenticated == false)
    {
      SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_Login"));
      SingletonGeneric<GooglePlayGameManager>.Instance.Login();
      return;
    }

    if (isSaveLoadProcess)
      return;

    isSaveLoadProcess = true;
    Timing.RunCoroutine(SaveCloud());
  }

  void CloudSaveN()
  {
    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true, 1f);
    cloudSave_Y.onClick.RemoveAllListeners();
    cloudSave_N.onClick.RemoveAllListeners();
    // Listeners are cleared first, and isOpenPop drops only after the fade finishes.
    cloudPop.FadeEvent(0, 0.3f, 0, delegate { isOpenPop = false; });
  }

  public void CloudLoadEvent()
  {
    if (isOpenPop)
      return;

    cloudPop.FadeEvent(1, 0.3f);

    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL, true, 1f);

    cloudText.text = Assets.SimpleLocalization.LocalizationManager.Localize("Option_LoadDes", "\n");
    CheckSaveDataTime();
    // LoadCloud's callback removes exactly these two listeners by reference.
    cloudSave_Y.onClick.AddListener(CloudLoadY);
    cloudSave_N.onClick.AddListener(CloudSaveN);
    isOpenPop = true;
  }

  IEnumerator<float> LoadCloud()
  {
    yield return Timing.WaitForOneFrame;

    // 네트워크 체크
    if (SingletonGeneric<GlobalManager>.Instance.NetworkCheck() == false)
    {
      SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_Network"));

      // CloseSavePanel undoes the whole panel state, including isSaveLoadProcess.
      CloseSavePanel();

      yield break;
    }

    // Drops earlier result handlers so that only the callback below reacts to this load.
    SingletonGeneric<GooglePlayGameManager>.Instance.SaveLoadHandler.RemoveAll(true);
    saveLoadScreen.SetActive(true);

    SingletonGeneric<GooglePlayGameManager>.Instance.SaveLoadHandler.AddListener((isSuccess) =>
    {
      saveLoadScreen.SetActive(false);

      cloudSave_Y.onClick.RemoveListener(CloudLoadY);
      cloudSave_N.onClick.RemoveListener(CloudSaveN);


      cloudPop.FadeEvent(0, 0.3f, 0, delegate { isOpenPop = false; });

      SingletonGeneric<GooglePlayGameManager>.Instance.SaveLoadHandler.RemoveAll(true);

      // A successful load resets the game through GameManager.ResetGame; a failure shows the
      // "Pop_LoadFail" popup.
      if (isSuccess)
        SingletonGeneric<GameManager>.Instance.ResetGame();
      else
        SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_LoadFail"));

      isSaveLoadProcess = false;
    }, false);
    // The load starts only after the callback is registered.
    SingletonGeneric<GooglePlayGameManager>.Instance.LoadFromCloud();
  }

  /// <summary>
  /// Local data is saved with SaveAll before the network check, so it is written even when the
  /// upload is abandoned.
  /// </summary>
  IEnumerator<float> SaveCloud()
  {
    // 저장
    SingletonGeneric<PlayerDataManager>.Instance.SaveAll();

    yield return Timing.WaitForOneFrame;

    // 네트워크 체크
    if (SingletonGeneric<GlobalManager>.Instance.NetworkCheck() == false)
    {
      SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_Network"));

      CloseSavePanel();

      yield break;
    }

    SingletonGeneric<GooglePlayGameManager>.Instance.SaveLoadHandler.RemoveAll(true);

    // Set while the blocking screen is up; CloseSavePanel sets it back to false.
    SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = true;

    saveLoadScreen.SetActive(true);

    // The blocking screen stays up for one second before the callback is registered and the upload
    // begins.
    yield return Timing.WaitForSeconds(1f);

    SingletonGeneric<GooglePlayGameManager>.Instance.SaveLoadHandler.AddListener((isSuccess) =>
    {
      if (isSuccess)
      {
        SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_Save"));
        // Stores the time that CheckSaveDataTime later displays.
        PlayerPrefs.SetString("CloudSaveCheck", System.DateTime.Now.ToString());
      }
      else
        SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_SaveFail"));

      CloseSavePanel();

      return;
    }, false);
    SingletonGeneric<GooglePlayGameManager>.Instance.SaveFileToCloudData();

    yield return 0;
  }

  /// <summary>
  /// Shared teardown for both network-failure paths and the save result. It hides the blocking
  /// screen, clears IsOpenUIAnim and the Yes/No listeners, fades the popup out and allows transfers
  /// again.
  /// </summary>
  void CloseSavePanel()
  {
    saveLoadScreen.SetActive(false);

    SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = false;

    cloudSave_Y.onClick.RemoveAllListeners();
    cloudSave_N.onClick.RemoveAllListeners();

    cloudPop.FadeEvent(0, 0.3f, 0, delegate { isOpenPop = false; });

    // Handlers are cleared only when any are registered.
    if (SingletonGeneric<GooglePlayGameManager>.Instance.SaveLoadHandler.listenerCount != 0)
      SingletonGeneric<GooglePlayGameManager>.Instance.SaveLoadHandler.RemoveAll(true);

    isSaveLoadProcess = false;
  }
}
