using System.Globalization;
using EmailSprucer.Core.Localization;

namespace EmailSprucer.Core.Tests;

public class LocTests
{
    [Fact]
    public void GetReadsTheTextOfAKeyAndAMissingKeyAsItself()
    {
        Assert.StartsWith("The add-in", Loc.Get("Setup_Ready", CultureInfo.InvariantCulture));
        // A key with no text comes back unchanged, whatever the culture.
        Assert.Equal("No_Such_Key", Loc.Get("No_Such_Key", CultureInfo.GetCultureInfo("de-DE")));
    }

    /// <summary>
    /// German formatting turns 1234.5 into 1234,5.
    /// </summary>
    [Fact]
    public void FormatFormatsArgumentsInTheCultureGiven() =>
        Assert.Equal("The add-in could not be installed. Look at the logs in 1234,5 to see why, then run setup again. ",
            Loc.Format("Setup_InstallFailed", CultureInfo.GetCultureInfo("de-DE"), 1234.5, ""));
}
