using UnityEngine;
/// <summary>
/// Class <c>RegionItemBase</c> child
/// Region Item unlock Actived Anim.
/// </summary>
public class RegionItemAnim : RegionItemBase
{
    /// <summary>
    /// Animation Component
    /// </summary>
    public Animator anim;
    
    /// <summary>
    /// Animation Clip Name
    /// </summary>
    public string animName;
    
    /// <summary>
    /// Start
    /// </summary>
    public override void Start()
    {
        base.Start();
        // Falls back to the Animator on this object when none is assigned; base.Start runs first.
        if(anim==null)anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Unlock Region Item event
    /// </summary>
    protected override void Unlock(bool isLoad=false)
    {
        // Only the empty string is rejected; a null name passes this check.
        if (animName == string.Empty)
        {
            Debug.LogError("Anim Name Null");
            return;
        }
        // Plays from the start on layer 0, so repeated unlocks restart the clip.
        anim.Play(animName,0,0f);
        foreach (var obj in unlockActiveObj)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
    }

    #region Anim Event
    /// <summary>
    /// Anim Clip finished event 
    /// </summary>
    public void FinishAnim()
    {
        // Called as an animation event at the end of the clip to rebuild navigation after the
        // unlocked objects appear.
        ResetNavLink();     
    }

    /// <summary>
    /// Reset Nav Link
    /// </summary>
    public void ResetNavLink()
    {
        SingletonGeneric<CakeEdit>.Instance.ResetNavLink.Dispatch();
    }

    #endregion
}
