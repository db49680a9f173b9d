using GooglePlayGames.OurUtils;

namespace GooglePlayGames.BasicApi {
    /// <summary>
    /// CommonTypes util.
    /// </summary>
    public class CommonTypesUtil
    {
        /// <summary>
        /// Whether the given status is a success.
        /// </summary>
        /// <returns><c>true</c>, if the status is a success, <c>false</c> otherwise.</returns>
        /// <param name="status">Status.</param>
        public static bool StatusIsSuccess(ResponseStatus status) {
            // Relies on the enum ordering: positive values are successes, and zero or negatives
            // count as failure.
            return status > 0;
        }
    }

}
