using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using Xunit;

public class PlayGamesTests
{
    [Fact]
    public void StatusAboveZeroIsSuccessAndZeroIsNot()
    {
        Assert.True(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Success));
        Assert.False(CommonTypesUtil.StatusIsSuccess(ResponseStatus.Failure));
    }
}
