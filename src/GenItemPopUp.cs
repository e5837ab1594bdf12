/*
 * Drives one pooled floating label. It caches its components on Awake, places itself by converting
 * a world point to screen space through the GameManager's main camera, and can re-place itself
 * every frame to follow a target. It hands itself back to LeanPool after its animation clip's
 * length. Disabling hides it through the CanvasGroup and stops following, so a reused copy starts
 * hidden and static until it is set up again.
 */
using Lean.Pool;
using UnityEngine;
using UnityEngine.UI;


public class GenItemPopUp : MonoBehaviour
{
    public Image iconImage;
    public Text iconText;
    public Animator anim;

    
    [SerializeField] RectTransform rectTrans;

    CanvasGroup canvas;
    /// <summary>
    /// Seconds until the label returns to the pool, taken from the first clip's length in Awake.
    /// </summary>
    float destroyTime = 0;

    // follow
    public bool isFollowTarget = false;
    public Transform followTargetPos;
    public Vector3 offsetPos;
       

    void Awake()
    {
        if(rectTrans== null)
        {
            rectTrans = GetComponent<RectTransform>();
        }

       // Clip length is read once in Awake from layer 0, so a pooled copy always uses the first
       // clip's length. The Animator is evaluated first: before that it gives no clip info.
       anim.Update(0f);
       AnimatorClipInfo[] myAnimatorClip = anim.GetCurrentAnimatorClipInfo(0);
        

        //obj dead
        destroyTime = myAnimatorClip[0].clip.length;

        if (iconImage == null)
        {
            iconImage = GetComponentInChildren<Image>();
        }

        if (iconText == null)
        {
            iconText = GetComponentInChildren<Text>();
        }


        if (canvas == null)
        {
            canvas = GetComponent<CanvasGroup>();
        }
    }

    void OnDisable()
    {
        if(canvas != null)
            canvas.alpha = 0;

        isFollowTarget = false;
    }

    public void InitPos(Vector3 pos, Vector3 offset)
    {

        rectTrans.position = RectTransformUtility.WorldToScreenPoint(SingletonGeneric<GameManager>.Instance.mainCamera, pos + offset);
    }


    void Update()
    {
        if(isFollowTarget == true)
        {
            rectTrans.position = RectTransformUtility.WorldToScreenPoint(SingletonGeneric<GameManager>.Instance.mainCamera,
                followTargetPos.position + offsetPos);
        }
    }

    public void Desapwn()
    {
        // The despawn is delayed by destroyTime, so the label lives for one clip length after this
        // call.
        LeanPool.Despawn(gameObject, destroyTime);
    }

    public void SetImage(Sprite image)
    {
        iconImage.sprite = image;
    }

    public void SetText(string text)
    {
        iconText.text = text;
    }
}
