/*
 * Scene singleton that applies process-wide runtime settings once, in Awake. It sets the
 * anti-cheat string key, turns vsync off with a 30 fps target, forces 1136x640 fullscreen, toggles
 * logging from isDebugEnable, stops screen sleep and tunes async texture upload. It also holds a
 * quit flag and a reachability check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes;


public sealed class GlobalManager : SingletonGeneric<GlobalManager>
{
    [SerializeField]
    private ObscuredString key;
    public bool isDebugEnable;

    [Space]
    public Font NanumFont;
    public Font ArialFont;


    bool quitGame;

    public bool QuitGame
    {
        get
        {
            return quitGame;
        }
        set
        {
            quitGame = value;
        }
    }

    public const int screenWidth = 1136;
    public const int screenHeight = 640;

    void Awake()
    {
        SingletonGeneric<GlobalManager>.Instance = this;

        ObscuredString.SetNewCryptoKey(key);

        // 수직동기화
        QualitySettings.vSyncCount = 0;
        // 화면사이즈
        Screen.SetResolution(screenWidth, screenHeight, true);
        // 프레임
        Application.targetFrameRate = 30;


        // 로그 기록 및 활성화
        Debug.unityLogger.logEnabled = isDebugEnable;
        // 화면 날라가는거 방지
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // These upload values change again once the title sequence ends: InitGameScene.InitGameEnd
        // lowers the buffer to 8 and turns the persistent buffer off.
        QualitySettings.asyncUploadTimeSlice = 4;
        QualitySettings.asyncUploadBufferSize = 16;
        QualitySettings.asyncUploadPersistentBuffer = true;
    }

    /// <summary>
    /// Returns false only for NotReachable; carrier or local-network reachability counts as online
    /// even when no server answers.
    /// </summary>
    public bool NetworkCheck()
    {
        // 네트워크 체크 오프라인
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }
}
