namespace EmailSprucer.Core.Deployment;

/// <summary>Whether the add-in is registered with Outlook.</summary>
public static class OutlookRegistration
{
    /// <summary>Registered means <c>LoadBehavior=3</c> and an in-process server file that exists.</summary>
    public static bool IsRegistered(object? loadBehavior, string? inprocServerPath, Func<string, bool> fileExists)
    {
        ArgumentNullException.ThrowIfNull(fileExists);

        // The pattern matches only a boxed int 3, so a string "3" or another numeric type read
        // from the registry does not count as registered.
        return loadBehavior is 3
            && !string.IsNullOrWhiteSpace(inprocServerPath)
            && fileExists(inprocServerPath);
    }
}
