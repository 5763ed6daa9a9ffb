namespace EmailSprucer.Core.Deployment;

/// <summary>Where a run gets its package from, and what that implies.</summary>
public enum SetupSourceKind
{
    /// <summary>An explicit <c>--appinstaller</c> URI.</summary>
    Argument,

    /// <summary>The marker's HostUrl: the URL the package was downloaded from.</summary>
    DownloadedFrom,

    /// <summary>The fallback: the production feed stands in.</summary>
    Default,
}

/// <summary>The one answer to "what does this run install": which branch, from which
/// URL, and why that URL.</summary>
public sealed record SetupSource(Uri AppInstaller, InstallChannel Channel, SetupSourceKind Kind);

/// <summary>What the guest's markers, plus the two live queries, reported — the inputs
/// the outcome turns on.</summary>
public sealed record SetupFacts(
    bool Installed,
    int? RegistrarExitCode,
    bool Registered,
    bool OutlookRunning);

/// <summary><c>SetupFeed.Resolve</c> and the feed URIs it chooses between.</summary>
public static class SetupFeed
{
    /// <summary>The production feed, by branch.</summary>
    public static Uri AppInstallerUri(InstallChannel channel) =>
        new($"https://downloads.email-sprucer.example/email-sprucer/{(channel == InstallChannel.Test ? "windows-test" : "windows")}/EmailSprucer_win.appinstaller");

    /// <summary>Which package to install, and a plain reason for the choice. The branch is
    /// taken from where the package was downloaded FROM. <paramref name="zoneIdentifier"/>
    /// is a Zone.Identifier stream with its <c>HostUrl</c>.</summary>
    public static SetupSource Resolve(string? explicitUri, string? zoneIdentifier)
    {
        // An explicit argument always wins and is taken as given, even when its channel comes out
        // Unknown; only a malformed value throws.
        if (!string.IsNullOrWhiteSpace(explicitUri))
        {
            if (!Uri.TryCreate(explicitUri.Trim(), UriKind.Absolute, out Uri? uri))
            {
                throw new ArgumentException($"--appinstaller needs an absolute URI, not '{explicitUri}'.", nameof(explicitUri));
            }
            return new SetupSource(uri, InstallChannels.FromAppInstallerUri(uri), SetupSourceKind.Argument);
        }

        // The download origin counts only when it names a known branch and sits under the feed's
        // own host and path; the install URI is then rebuilt from the channel rather than reused
        // as downloaded.
        Uri? hostUrl = HostUrl(zoneIdentifier);
        if (hostUrl != null)
        {
            InstallChannel channel = InstallChannels.FromAppInstallerUri(hostUrl);
            if (channel != InstallChannel.Unknown && IsOurFeed(hostUrl))
            {
                return new SetupSource(AppInstallerUri(channel), channel, SetupSourceKind.DownloadedFrom);
            }
        }

        // Reached with no argument, no HostUrl, an Unknown branch or an outside host: production
        // is the fallback.
        return new SetupSource(AppInstallerUri(InstallChannel.Production), InstallChannel.Production, SetupSourceKind.Default);
    }

    /// <summary><c>HostUrl</c> out of a Zone.Identifier stream's own key. Null when there
    /// is no stream, no key, or a malformed URL — never substituted.</summary>
    public static Uri? HostUrl(string? zoneIdentifier)
    {
        if (string.IsNullOrEmpty(zoneIdentifier))
        {
            return null;
        }
        // Lines are split on '\n' and trimmed, so CRLF streams work too; the first HostUrl line
        // wins and a malformed one yields null rather than a later match.
        foreach (string line in zoneIdentifier.Split('\n'))
        {
            string trimmed = line.Trim();
            if (trimmed.StartsWith("HostUrl=", StringComparison.OrdinalIgnoreCase))
            {
                return Uri.TryCreate(trimmed["HostUrl=".Length..], UriKind.Absolute, out Uri? uri) ? uri : null;
            }
        }
        return null;
    }

    /// <summary>Host and the feed's own path prefix, case-insensitive: trusting an
    /// outside host would install a package we did not ship.</summary>
    private static bool IsOurFeed(Uri uri)
    {
        // The trailing slash on the base path keeps a sibling such as "/email-sprucer-other/" from
        // passing the prefix check.
        Uri feedRoot = new("https://downloads.email-sprucer.example/email-sprucer/");
        return string.Equals(uri.Host, feedRoot.Host, StringComparison.OrdinalIgnoreCase)
            && uri.AbsolutePath.StartsWith(feedRoot.AbsolutePath, StringComparison.OrdinalIgnoreCase);
    }
}
