/*
 * A game-services player, built as a user profile from display name, player id and avatar URL.
 */
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi.Multiplayer {
    /// <summary>
    /// A player (user).
    /// </summary>
    public class Player : PlayGamesUserProfile
    {
        /// <summary>
        /// Internal, so only code in this assembly can create one.
        /// </summary>
        internal Player(string displayName, string playerId, string avatarUrl) : base(displayName, playerId, avatarUrl)
        {
        }
    }

}
