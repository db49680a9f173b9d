// Stand-in for the Play Games plugin's status type, written from CommonTypesUtil's rule:
// above zero is a success, zero or below a failure.
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Failure = 0,
        Success = 1
    }
}
