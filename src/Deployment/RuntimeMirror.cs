/*
 * Builds the app user model id from a package family name, and picks out the add-in's packages
 * from a list of installed package names. Each name is split on underscores into a product name
 * and a publisher id. Names whose product name equals PackageName rank first. Names carrying
 * RenamedPublisherId whose last dotted segment is ProductName come next.
 */
namespace EmailSprucer.Core.Deployment;

/// <summary>Package identities of the add-in as installed on this machine.</summary>
public static class RuntimeMirror
{
    private const string PackageName = "Velbelor.EmailSprucer";
    private const string RenamedPublisherId = "PUBLISHERID";
    private const string ProductName = "EmailSprucer";

    /// <summary>The app's user model id within a package family.</summary>
    public static string AppUserModelId(string packageFamilyName)
    {
        ArgumentException.ThrowIfNullOrWhiteSpace(packageFamilyName);
        // For example, family name "Velbelor.EmailSprucer_abc" gives
        // "Velbelor.EmailSprucer_abc!EmailSprucer".
        return packageFamilyName + "!" + ProductName;
    }

    /// <summary>Installed package names that belong to the add-in: the current identity
    /// first, then renamed identities, each sorted case-insensitively.</summary>
    public static IReadOnlyList<string> RankInstalledPackages(IEnumerable<string?>? names)
    {
        if (names == null)
        {
            return Array.Empty<string>();
        }

        List<string> current = new();
        List<string> renamed = new();
        foreach (string? name in names)
        {
            // Blank or unsplittable names are skipped, and so are names matching neither group.
            if (string.IsNullOrWhiteSpace(name) || !TrySplitPackageName(name, out string productName, out string publisherId))
            {
                continue;
            }
            if (string.Equals(productName, PackageName, StringComparison.OrdinalIgnoreCase))
            {
                current.Add(name);
            }
            else if (IsRenamedIdentity(productName, publisherId))
            {
                renamed.Add(name);
            }
        }

        current.Sort(StringComparer.OrdinalIgnoreCase);
        renamed.Sort(StringComparer.OrdinalIgnoreCase);
        // The current group comes first, so index 0 is the preferred package when one exists.
        return [.. current, .. renamed];
    }

    private static bool IsRenamedIdentity(string productName, string publisherId)
    {
        if (!string.Equals(publisherId, RenamedPublisherId, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }
        // LastIndexOf returns -1 when there is no dot, so the whole product name is compared;
        // "Other.EmailSprucer" compares as "EmailSprucer".
        return string.Equals(productName[(productName.LastIndexOf('.') + 1)..], ProductName, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>Splits a package family name (<c>Name_PublisherId</c>) or full name
    /// (<c>Name_Version_Arch_ResourceId_PublisherId</c>).</summary>
    private static bool TrySplitPackageName(string name, out string productName, out string publisherId)
    {
        productName = string.Empty;
        publisherId = string.Empty;
        if (string.IsNullOrWhiteSpace(name))
        {
            return false;
        }

        string[] parts = name.Split('_');
        // Only two parts (family name) or five or more (full name) pass. "A_1.0_x64__P" gives five
        // parts with an empty resource id, so the product is A and the publisher is P.
        if (parts.Length != 2 && parts.Length < 5)
        {
            return false;
        }
        if (parts[0].Length == 0 || parts[^1].Length == 0)
        {
            return false;
        }

        productName = parts[0];
        publisherId = parts[^1];
        return true;
    }
}
