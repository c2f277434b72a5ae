// Stand-in for Google Play Games' GooglePlayGames.BasicApi configuration: whether saved games are enabled, and where data is read from.
namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork,
	}

	public struct PlayGamesClientConfiguration
	{
		internal bool bSavedGames;

		public class Builder
		{
			bool bSavedGames;

			public Builder EnableSavedGames()
			{
				bSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();
				config.bSavedGames = bSavedGames;
				return config;
			}
		}
	}
}
