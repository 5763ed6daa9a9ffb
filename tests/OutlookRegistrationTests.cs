using EmailSprucer.Core.Deployment;

namespace EmailSprucer.Core.Tests;

public class OutlookRegistrationTests
{
    [Fact]
    public void RegisteredWithLoadBehaviorThreeAndAnExistingServerFile() =>
        Assert.True(OutlookRegistration.IsRegistered(3, @"C:\addin.dll", path => path == @"C:\addin.dll"));

    /// <summary>
    /// Only a boxed int of 3 counts. A string or long 3 fails, as does a blank server path or one
    /// the file check rejects.
    /// </summary>
    [Fact]
    public void NotRegisteredForAnotherValueTypeOrAMissingFile()
    {
        Assert.False(OutlookRegistration.IsRegistered("3", "addin.dll", _ => true));
        Assert.False(OutlookRegistration.IsRegistered(3L, "addin.dll", _ => true));
        Assert.False(OutlookRegistration.IsRegistered(2, "addin.dll", _ => true));
        Assert.False(OutlookRegistration.IsRegistered(3, " ", _ => true));
        Assert.False(OutlookRegistration.IsRegistered(3, "addin.dll", _ => false));
    }
}
