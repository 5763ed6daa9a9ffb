using EmailSprucer.Core.Deployment;

namespace EmailSprucer.Core.Tests;

public class SetupFeedTests
{
    private const string Feed = "https://downloads.email-sprucer.example/email-sprucer/";

    [Fact]
    public void ResolvesTheChannelOfTheDownloadOriginAndRebuildsItsUri()
    {
        // The windows-test folder gives Test. The installer URI is rebuilt from the feed root,
        // dropping setup.exe and its query.
        SetupSource source = SetupFeed.Resolve(null, $"[ZoneTransfer]\r\nZoneId=3\r\nHostUrl={Feed}windows-test/setup.exe?x=1\r\n");

        Assert.Equal(new SetupSource(new Uri(Feed + "windows-test/EmailSprucer_win.appinstaller"), InstallChannel.Test, SetupSourceKind.DownloadedFrom), source);
        // Unknown falls back to the production windows folder.
        Assert.Equal(new Uri(Feed + "windows/EmailSprucer_win.appinstaller"), SetupFeed.AppInstallerUri(InstallChannel.Unknown));
    }

    [Fact]
    public void AnExplicitUriWinsAsGivenAndAMalformedOneThrows()
    {
        // An argument is trimmed and beats the zone data, but its channel stays Unknown.
        SetupSource source = SetupFeed.Resolve(" https://elsewhere.example/feed.appinstaller ", $"HostUrl={Feed}windows-test/setup.exe");

        Assert.Equal(new SetupSource(new Uri("https://elsewhere.example/feed.appinstaller"), InstallChannel.Unknown, SetupSourceKind.Argument), source);
        // A relative argument throws rather than falling back.
        Assert.Throws<ArgumentException>(() => SetupFeed.Resolve("feed.appinstaller", null));
    }

    /// <summary>
    /// A blank argument counts as none. Another host, a path that only starts like the feed, or an
    /// unknown folder all give Production.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("HostUrl=https://evil.example/email-sprucer/windows-test/setup.exe")]
    [InlineData("HostUrl=https://downloads.email-sprucer.example/email-sprucer-other/windows-test/setup.exe")]
    [InlineData("HostUrl=https://downloads.email-sprucer.example/email-sprucer/beta/setup.exe")]
    public void FallsBackToProductionWithoutAKnownBranchOnOurFeed(string? zoneIdentifier) =>
        Assert.Equal(
            new SetupSource(SetupFeed.AppInstallerUri(InstallChannel.Production), InstallChannel.Production, SetupSourceKind.Default),
            SetupFeed.Resolve(" ", zoneIdentifier));

    [Fact]
    public void HostUrlTakesTheFirstKeyAndNeverSubstitutesAMalformedOne()
    {
        // The key matches ignoring case, and the first one wins. A malformed first value gives
        // null instead of trying the next.
        Assert.Equal(new Uri("https://a.example/1"), SetupFeed.HostUrl("ZoneId=3\r\nhosturl=https://a.example/1\r\nHostUrl=https://b.example/2"));
        Assert.Null(SetupFeed.HostUrl("HostUrl=not a url\nHostUrl=https://b.example/2"));
        Assert.Null(SetupFeed.HostUrl("ReferrerUrl=https://a.example/1"));
        Assert.Null(SetupFeed.HostUrl(""));
    }
}
