/*
 * Resolves keys through one ResourceManager over the Strings resources in this assembly. Format
 * looks up the key and formats with the same culture, which defaults to the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace EmailSprucer.Core.Localization;

/// <summary>Looks up the product's localized strings; a missing key reads as itself.</summary>
public static class Loc
{
    private static readonly ResourceManager Manager = new("EmailSprucer.Core.Localization.Strings", typeof(Loc).Assembly);

    public static string Get(string key, CultureInfo? culture = null)
    {
        ArgumentNullException.ThrowIfNull(key);
        // A key with no entry in that culture or its fallbacks comes back unchanged, and Format
        // then uses the key itself as its format string.
        return Manager.GetString(key, culture ?? CultureInfo.CurrentUICulture) ?? key;
    }

    public static string Format(string key, params object?[] args) =>
        Format(key, (CultureInfo?)null, args);

    public static string Format(string key, CultureInfo? culture, params object?[] args)
    {
        CultureInfo effective = culture ?? CultureInfo.CurrentUICulture;
        return string.Format(effective, Get(key, effective), args);
    }
}
