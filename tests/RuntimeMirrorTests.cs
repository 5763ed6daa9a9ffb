using EmailSprucer.Core.Deployment;

namespace EmailSprucer.Core.Tests;

public class RuntimeMirrorTests
{
    [Fact]
    public void AppUserModelIdNamesTheAppInItsFamily()
    {
        // The id is the family name, "!", then the app name. A blank family throws.
        Assert.Equal("Velbelor.EmailSprucer_abc!EmailSprucer", RuntimeMirror.AppUserModelId("Velbelor.EmailSprucer_abc"));
        Assert.Throws<ArgumentException>(() => RuntimeMirror.AppUserModelId(" "));
    }

    /// <summary>
    /// Current Velbelor names come first, with any publisher. Other names are kept only with the
    /// PUBLISHERID publisher, ignoring case, so Other.EmailSprucer_abc is dropped.
    /// </summary>
    [Fact]
    public void RanksTheCurrentIdentityBeforeRenamedOnesEachSortedCaseInsensitively()
    {
        IReadOnlyList<string> ranked = RuntimeMirror.RankInstalledPackages([
            "old.EmailSprucer_1.0.0.0_x64__PUBLISHERID",
            "Velbelor.EmailSprucer_xyz",
            "EmailSprucer_publisherid",
            "Other.EmailSprucer_abc",
            "Velbelor.EmailSprucer_1.0.0.0_x64__abc",
            "Old.EmailSprucer_PUBLISHERID",
        ]);

        Assert.Equal([
            "Velbelor.EmailSprucer_1.0.0.0_x64__abc",
            "Velbelor.EmailSprucer_xyz",
            "EmailSprucer_publisherid",
            "old.EmailSprucer_1.0.0.0_x64__PUBLISHERID",
            "Old.EmailSprucer_PUBLISHERID",
        ], ranked);
    }

    /// <summary>
    /// Null, an empty publisher, or a name that is neither family nor full-name shaped is skipped.
    /// Repeats are not merged.
    /// </summary>
    [Fact]
    public void SkipsNamesThatDoNotSplitAndKeepsDuplicates()
    {
        Assert.Empty(RuntimeMirror.RankInstalledPackages(null));
        Assert.Equal(["Velbelor.EmailSprucer_abc", "Velbelor.EmailSprucer_abc"], RuntimeMirror.RankInstalledPackages([
            "Velbelor.EmailSprucer_abc",
            null,
            "Velbelor.EmailSprucer_1.0_abc",
            "Velbelor.EmailSprucer_",
            "Velbelor.EmailSprucer_abc",
        ]));
    }
}
