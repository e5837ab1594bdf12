// Stand-in for the Unity Ads SDK (UnityEngine.Monetization): no network; once initialized an ad is always ready, and a shown ad plays out at once and finishes.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public static class Monetization
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static PlacementContent GetPlacementContent(string placementId)
        {
            return initialized ? new ShowAdPlacementContent() : null;
        }
    }

    public class PlacementContent
    {
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback finishCallback)
        {
            if (finishCallback != null) finishCallback(ShowResult.Finished);
        }
    }
}
