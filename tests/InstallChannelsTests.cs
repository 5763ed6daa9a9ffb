using EmailSprucer.Core.Deployment;

namespace EmailSprucer.Core.Tests;

public class InstallChannelsTests
{
    /// <summary>
    /// Only the segment before the last names the channel. Case is ignored, query and fragment are
    /// not path, empty segments from doubled or trailing slashes are skipped, and escapes are
    /// decoded first.
    /// </summary>
    [Theory]
    [InlineData("https://host.example/email-sprucer/windows-test/EmailSprucer_win.appinstaller", InstallChannel.Test)]
    [InlineData("https://host.example/a/WINDOWS/file?x=windows-test#y", InstallChannel.Production)]
    [InlineData("https://host.example/a/windows-test//file/", InstallChannel.Test)]
    [InlineData("https://host.example/a/windows%2Dtest/file", InstallChannel.Test)]
    [InlineData("https://host.example/windows/test/file", InstallChannel.Unknown)]
    [InlineData("https://host.example/file", InstallChannel.Unknown)]
    public void ChannelIsTheSecondToLastPathSegment(string uri, InstallChannel expected) =>
        Assert.Equal(expected, InstallChannels.FromAppInstallerUri(new Uri(uri)));

    /// <summary>
    /// A relative URI has no path to read, so it counts as Unknown, like null.
    /// </summary>
    [Fact]
    public void NoUriOrARelativeOneIsUnknown()
    {
        Assert.Equal(InstallChannel.Unknown, InstallChannels.FromAppInstallerUri(null));
        Assert.Equal(InstallChannel.Unknown, InstallChannels.FromAppInstallerUri(new Uri("a/windows/file", UriKind.Relative)));
    }
}
