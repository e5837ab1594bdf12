// The game's base for items of a region that unlock when the main cake reaches unlockLevel.
using UnityEngine;

public abstract class RegionItemBase : MonoBehaviour
{
    public int unlockLevel;
    public GameObject[] unlockActiveObj;

    // Already unlocked on load: Unlock(true) at once; otherwise Unlock() on the level-up that reaches unlockLevel.
    public virtual void Start()
    {
        if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() >= unlockLevel)
        {
            Unlock(true);
        }
        else
        {
            SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.AddListener(LevelUp);
        }
    }

    void LevelUp(int level)
    {
        if (level >= unlockLevel)
        {
            SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.RemoveListener(LevelUp);
            Unlock();
        }
    }

    protected abstract void Unlock(bool isLoad = false);
}
