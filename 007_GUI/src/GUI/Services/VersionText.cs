/*
 * Builds the displayed version: a non-empty git tag as it is, otherwise major.minor.patch, for
 * example 1.4.2.
 */
#nullable enable

namespace GUI.Services;

public static class VersionText
{
    public static string Of(string? gitTag, string major, string minor, string patch)
    {
        if (!string.IsNullOrEmpty(gitTag))
        {
            return gitTag;
        }

        return $"{major}.{minor}.{patch}";
    }
}
