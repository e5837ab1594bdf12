// Stand-in for the Google Play Games plug-in's client settings (GooglePlayGames.BasicApi): the configuration builder and DataSource.
namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    /// <summary>
    /// Only the saved-games flag is kept here; the plug-in's configuration also holds sign-in
    /// options.
    /// </summary>
    public sealed class PlayGamesClientConfiguration
    {
        PlayGamesClientConfiguration(bool savedGames)
        {
            IsSavedGameEnabled = savedGames;
        }

        public bool IsSavedGameEnabled { get; }

        public sealed class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(savedGames);
            }
        }
    }
}
