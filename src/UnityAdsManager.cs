// The game's rewarded-ad manager: shows the rewarded placement through Unity Ads and sends the outcome on adCallBack.
using Sigtrap.Relays;
using UnityEngine.Monetization;

public class UnityAdsManager : SingletonGeneric<UnityAdsManager>
{
    public string gameId;
    public string rewardPlacementId = "rewardedVideo";

    public Relay<ShowResult> adCallBack = new Relay<ShowResult>();

    void Start()
    {
        Monetization.Initialize(gameId, false);
    }

    // An ad that is not ready counts as Failed, so the listeners still hear back.
    public void RewardShowAD()
    {
        ShowAdPlacementContent ad = Monetization.IsReady(rewardPlacementId)
            ? Monetization.GetPlacementContent(rewardPlacementId) as ShowAdPlacementContent
            : null;
        if (ad == null)
        {
            adCallBack.Dispatch(ShowResult.Failed);
            return;
        }
        ad.Show(result => adCallBack.Dispatch(result));
    }
}
