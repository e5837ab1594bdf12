using Lean.Pool;
using UnityEngine;

/// <summary>
/// A pooled pickup that gives a gem or a heart when the player touches it, unless a mission cake is
/// active.
/// </summary>
public class PlayerCakeItem : MonoBehaviour
{
    public enum ItemType
    {
        Gem,
        Heart
    }

    public ItemType type;

    private void Awake()
    {
        // The type comes from the tag, not from the serialized field. Any tag other than the gem
        // tag counts as a heart.
        if (gameObject.CompareTag(SingletonGeneric<GameManager>.Instance.gemTag))
            type = ItemType.Gem;
        else
            type = ItemType.Heart;
    }

    private void Start()
    {
        // The listener is added in Start. This runs once per instance, not once per spawn from the
        // pool, so an item waiting in the pool still hears the event and OnDestroy removes it.
        SingletonGeneric<PlayerDataManager>.Instance.MainCakeResetEvent.AddListener(Despwan);
    }

    private void OnDestroy()
    {
        if (SingletonGeneric<PlayerDataManager>.Instance != null)
            SingletonGeneric<PlayerDataManager>.Instance.MainCakeResetEvent.RemoveListener(Despwan);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
            if (SingletonGeneric<GameManager>.Instance.CurrentMissionCake == null)
            {
                if (type == ItemType.Gem)
                    SingletonGeneric<PlayerDataManager>.Instance.PlayerGetRandomGem();
                else
                    SingletonGeneric<PlayerDataManager>.Instance.PlayerGetHeartItem();


                SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance
                    .CakeLevelUP);

                var item = LeanPool.Spawn(SingletonGeneric<GameManager>.Instance.genEffect);
                // The effect is parented to the item for a moment so it picks up the item's
                // position, then detached so it survives the despawn.
                item.transform.SetParent(gameObject.transform);
                item.transform.localPosition = Vector3.zero;
                item.transform.parent = null;

                Despwan();
            }
    }

    private void Despwan()
    {
        // An item already back in the pool is not despawned again.
        if (!gameObject.activeSelf)
            return;

        // Clearing the item frees GameManager to spawn another one.
        SingletonGeneric<GameManager>.Instance.enableGenItem = true;
        LeanPool.Despawn(this);
    }
}
