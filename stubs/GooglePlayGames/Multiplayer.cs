// Stand-in for the Google Play Games plug-in's real-time multiplayer client (GooglePlayGames.BasicApi.Multiplayer): there is never a room here, so there is no self participant.
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public sealed class Participant
    {
    }

    public interface IRealTimeMultiplayerClient
    {
        Participant GetSelf();
    }

    sealed class LocalRealTimeClient : IRealTimeMultiplayerClient
    {
        public Participant GetSelf()
        {
            return null;
        }
    }
}
