using EmailSprucer.Core.Deployment;

namespace EmailSprucer.Core.Tests;

public class SetupOutcomesTests
{
    /// <summary>
    /// A failed install beats everything. A null or 0 registrar code counts as success. Codes 2 and
    /// 3 map to their outcomes only while registered, and any other code fails registration.
    /// </summary>
    [Theory]
    [InlineData(false, 0, true, false, SetupOutcome.InstallFailed)]
    [InlineData(true, null, true, false, SetupOutcome.Ready)]
    [InlineData(true, 0, true, true, SetupOutcome.ReadyRestartOutlook)]
    [InlineData(true, null, false, false, SetupOutcome.RegistrationFailed)]
    [InlineData(true, 2, true, false, SetupOutcome.WrongOutlook)]
    [InlineData(true, 3, true, false, SetupOutcome.NeedsDotNet)]
    [InlineData(true, 3, false, false, SetupOutcome.RegistrationFailed)]
    [InlineData(true, 7, true, false, SetupOutcome.RegistrationFailed)]
    public void DecidesInstallThenRegistrarThenRegistration(bool installed, int? registrarExitCode, bool registered, bool outlookRunning, SetupOutcome expected) =>
        Assert.Equal(expected, SetupOutcomes.Decide(new SetupFacts(installed, registrarExitCode, registered, outlookRunning)));

    /// <summary>
    /// NeedsDotNet and WrongOutlook reuse the registrar's own codes 3 and 2. Only the two ready
    /// outcomes exit with 0.
    /// </summary>
    [Theory]
    [InlineData(SetupOutcome.Ready, 0, false)]
    [InlineData(SetupOutcome.ReadyRestartOutlook, 0, false)]
    [InlineData(SetupOutcome.NeedsDotNet, 3, true)]
    [InlineData(SetupOutcome.WrongOutlook, 2, true)]
    [InlineData(SetupOutcome.InstallFailed, 4, true)]
    [InlineData(SetupOutcome.RegistrationFailed, 1, true)]
    public void ReportsExitCodeAndProblem(SetupOutcome outcome, int exitCode, bool problem)
    {
        Assert.Equal(exitCode, SetupOutcomes.ExitCode(outcome));
        Assert.Equal(problem, SetupOutcomes.IsProblem(outcome));
    }

    [Fact]
    public void MessageCarriesTheLogFolderAndTheTrimmedDetail()
    {
        Assert.Equal("Setup_NeedsDotNet", SetupOutcomes.MessageKey(SetupOutcome.NeedsDotNet));

        // The trimmed detail follows the log folder after ". ".
        string message = SetupOutcomes.Message(SetupOutcome.NeedsDotNet, "/tmp/logs", "  runtime 10 missing \n");

        Assert.EndsWith("/tmp/logs. runtime 10 missing", message);
    }

    [Fact]
    public void EveryOutcomeHasAMessageOfItsOwn()
    {
        // Every key must resolve, since a raw key would leave "Setup_". No two outcomes may share
        // a text.
        string[] messages = Enum.GetValues<SetupOutcome>().Select(outcome => SetupOutcomes.Message(outcome, "/tmp/logs")).ToArray();

        Assert.All(messages, message => Assert.DoesNotContain("Setup_", message));
        Assert.Equal(messages.Length, messages.Distinct().Count());
    }
}
