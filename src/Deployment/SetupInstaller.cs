using EmailSprucer.Core.Localization;

namespace EmailSprucer.Core.Deployment;

/// <summary>Which MSIX branch a feed URI belongs to.</summary>
public enum InstallChannel
{
    Unknown,
    Test,
    Production,
}

/// <summary>How a setup run ended, as the guest reports it.</summary>
public enum SetupOutcome
{
    Ready,
    ReadyRestartOutlook,
    NeedsDotNet,
    WrongOutlook,
    InstallFailed,
    RegistrationFailed,
}

/// <summary><c>InstallChannel</c> from the appinstaller URI in the setup marker.
/// The shape is <c>…/windows/…</c> or <c>…/windows-test/…</c>, so the channel is the
/// second-to-last path segment. Anything else is Unknown.</summary>
public static class InstallChannels
{
    /// <summary>
    /// Segments are split with empty entries dropped, so a trailing slash or doubled slash does not
    /// shift the branch position; the query and fragment are never part of AbsolutePath.
    /// </summary>
    public static InstallChannel FromAppInstallerUri(Uri? uri)
    {
        if (uri == null || !uri.IsAbsoluteUri)
        {
            return InstallChannel.Unknown;
        }

        string[] segments = uri.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (segments.Length < 2)
        {
            return InstallChannel.Unknown;
        }

        // Unescaped so a percent-encoded branch name still matches; for example
        // "/email-sprucer/windows-test/EmailSprucer_win.appinstaller" gives "windows-test" and so
        // Test.
        string branch = Uri.UnescapeDataString(segments[^2]);
        if (branch.Equals("windows-test", StringComparison.OrdinalIgnoreCase))
        {
            return InstallChannel.Test;
        }
        if (branch.Equals("windows", StringComparison.OrdinalIgnoreCase))
        {
            return InstallChannel.Production;
        }
        return InstallChannel.Unknown;
    }
}

/// <summary>Turns what the guest's setup reported into an outcome, its exit code and
/// its message.</summary>
public static class SetupOutcomes
{
    /// <summary>
    /// Order matters: a failed install outranks any registrar result, and a registrar exit code
    /// outranks the live registration check, except that code 3 still consults it.
    /// </summary>
    public static SetupOutcome Decide(SetupFacts facts)
    {
        ArgumentNullException.ThrowIfNull(facts);

        if (!facts.Installed)
        {
            return SetupOutcome.InstallFailed;
        }

        // A null exit code means no registrar result was reported, so the decision falls through
        // to the live Registered query alone.
        if (facts.RegistrarExitCode != null)
        {
            switch (facts.RegistrarExitCode.Value)
            {
                case 0: break;
                case 2: return SetupOutcome.WrongOutlook;
                // Code 3 with the add-in registered reads as a missing .NET runtime; without
                // registration it is a plain registration failure.
                case 3: return facts.Registered ? SetupOutcome.NeedsDotNet : SetupOutcome.RegistrationFailed;
                default: return SetupOutcome.RegistrationFailed;
            }
        }

        if (!facts.Registered)
        {
            return SetupOutcome.RegistrationFailed;
        }

        // registered: ready, but a running Outlook has to be restarted to pick it up
        return facts.OutlookRunning ? SetupOutcome.ReadyRestartOutlook : SetupOutcome.Ready;
    }

    /// <summary>The exit codes the guest reports: 0 is success.</summary>
    public static int ExitCode(SetupOutcome outcome) => outcome switch
    {
        SetupOutcome.Ready or SetupOutcome.ReadyRestartOutlook => 0,
        SetupOutcome.NeedsDotNet => 3,
        SetupOutcome.WrongOutlook => 2,
        SetupOutcome.InstallFailed => 4,
        _ => 1,
    };

    /// <summary>Whether the product should look at something. A guest "Ready, but Outlook
    /// is open" still counts as a pass.</summary>
    public static bool IsProblem(SetupOutcome outcome) => outcome
        is not (SetupOutcome.Ready or SetupOutcome.ReadyRestartOutlook);

    /// <summary>The marker's message as the product words it: a <c>Setup_*</c> resource
    /// key.</summary>
    public static string MessageKey(SetupOutcome outcome) => "Setup_" + outcome;

    /// <summary>The outcome's message in the current UI culture, with
    /// <paramref name="logFolder"/> and the optional detail filled in.</summary>
    public static string Message(SetupOutcome outcome, string logFolder, string? detail = null) =>
        Loc.Format(MessageKey(outcome), logFolder, string.IsNullOrWhiteSpace(detail) ? "" : detail.Trim());
}
