// Stand-in for the Play Games plugin's user profile: keeps the name, id and avatar address it is given.
namespace GooglePlayGames.OurUtils
{
    public class PlayGamesUserProfile
    {
        public PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            userName = displayName;
            id = playerId;
            this.avatarUrl = avatarUrl;
        }

        public string userName { get; }
        public string id { get; }
        public string avatarUrl { get; }
    }
}
