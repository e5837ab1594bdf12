/*
 * Gates the jump to sceneNum behind two checks: on Android the external-storage read permission
 * must be granted, and the PlayerPrefs key "PolicyCheck" must be nonzero. Awake hides the canvas
 * and then either goes straight to LoadScene, or shows the canvas and requests the permission. The
 * request callbacks feed back into LoadScene on grant, or show the permission panel on denial.
 * LoadScene is the single decision point: it shows whichever panel is still unmet, and once both
 * checks pass it loads the scene at most once per instance.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityForge;
public class GameStartPermissionCheck : MonoBehaviour
{
    [ScenePath(true, true, true)]
    public string sceneNum = string.Empty;
    private readonly string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

    public GameObject canvas;
    [Space]
    public Text permissionText;
    public GameObject permissionPanel;
    [Space]
    public GameObject policyPanel;
    public Toggle PolicyToggle;
    public Button PolicyOKBtn;
    public Sprite emptySpr;
    public Sprite normalSpr;
    public GameObject korText;
    public GameObject enText;

    bool policyToogleState = false;
    bool loadCheck = false;

    private void Awake()
    {
        canvas.SetActive(false);

        // On non-Android platforms CheckPermissions is always true, so this path goes directly to
        // LoadScene, which may still show the policy panel.
        if (CheckPermissions())
        {
            LoadScene();
        }
        else
        {
            canvas.SetActive(true);
            StartPermissionCheck();
        }
    }

    private void Start()
    {
         
        // Only an exact match with the Korea string shows korText; any other language, including
        // Japanese or Chinese, gets enText.
        if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            korText.gameObject.SetActive(true);
            enText.gameObject.SetActive(false);
        }
        else
        {
            korText.gameObject.SetActive(false);
            enText.gameObject.SetActive(true);
        }
    }

    public void OnBrowseGalleryButtonPress()
    {
        if (!CheckPermissions())
        {
            ViewPermisson();
        }
        else
        {
            LoadScene();
        }
    }

    public void PolicyToggleEvent(bool state)
    {
        policyToogleState = state;
        if (policyToogleState == true)
        {
            PolicyOKBtn.image.sprite = normalSpr;
        }
        else
        {
            PolicyOKBtn.image.sprite = emptySpr;
        }
    }

    public void PolicyOKEvent()
    {
        // Ignored until the toggle is on, so the stored flag is written only after
        // PolicyToggleEvent(true).
        if (policyToogleState == false)
        {
            return;
        }

        PlayerPrefs.SetInt("PolicyCheck", 1);
        LoadScene();
    }

    private void LoadScene()
    {
        if (!CheckPermissions())
        {
            ViewPermisson();
        }
        else if (PlayerPrefs.GetInt("PolicyCheck", 0) == 0)
        {
            ViewPolicy();
        }
        else
        {         
            // Guards against loading twice, for example when the grant callback and a button press
            // both reach this branch.
            if (loadCheck == true)
            {
                return;
            }
            loadCheck = true;
            SceneManager.LoadScene(sceneNum);
        }
    }

    private void ViewPolicy()
    {
        canvas.SetActive(true);
        permissionPanel.SetActive(false);
        policyPanel.SetActive(true);
    }

    private void ViewPermisson()
    {
        canvas.SetActive(true);
        permissionPanel.SetActive(true);
        policyPanel.SetActive(false);
        permissionText.text = LocalizationManager.Localize("Android_Permission2");
    }

    private bool CheckPermissions()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return true;
        }
        else
        {
            return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
        }
    }

    public void StartPermissionCheck()
    {
        // The grant callback goes through OnBrowseGalleryButtonPress, which checks the permission
        // again before loading.
        AndroidPermissionsManager.RequestPermission(new[] { STORAGE_PERMISSION }, new AndroidPermissionCallback(
            grantedPermission =>
            {
                OnBrowseGalleryButtonPress();
            },
            deniedPermission =>
            {
                ViewPermisson();
            },
            deniedPermissionAndDontAskAgain =>
            {
                ViewPermisson();
            }
        ));
    }
}
