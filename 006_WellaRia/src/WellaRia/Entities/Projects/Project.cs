/*
 * A project record with an author, a name and two timestamps kept as UTC round-trip text. The
 * update methods convert an incoming DateTime to UTC and format it with the "o" specifier. The
 * matching Local methods parse that text back and convert it to the machine's local time.
 */
using System.Globalization;

namespace WellaRia.Entities.Projects;

public class Project
{
    private List<Recordings.Recording> Recordings { get; set; }

    private Project()
    {
        Recordings = new List<Recordings.Recording>();
    }

    public Project(string author, string projectName)
    {
        Author = author;
        ProjectName = projectName;
        // Both stamps start at the current local time, which the update methods convert to UTC.
        UpdateLastSavedTime(DateTime.Now);
        UpdateLastModifiedTime(DateTime.Now);
    }

    public ulong Id { get; private set; }
    public string Author { get; private set; }
    public string ProjectName { get; private set; } = null!;

    // Stored in UTC as "o" (ISO 8601).
    public string LastSavedTimeUtc { get; protected set; } = null!;

    // Stored in UTC as "o" (ISO 8601).
    public string LastModifiedTimeUtc { get; protected set; } = null!;


    public void Rename(string newName)
    {
        ProjectName = newName;
    }

    /// <summary>
    /// ToUniversalTime treats a DateTime with Kind Unspecified as local and leaves one already
    /// marked Utc unchanged.
    /// </summary>
    public void UpdateLastSavedTime(DateTime lastSavedTimeLocal)
    {
        // Expect LOCAL input
        var utc = lastSavedTimeLocal.ToUniversalTime();
        LastSavedTimeUtc = utc.ToString("o", CultureInfo.InvariantCulture);
    }

    public void UpdateLastModifiedTime(DateTime lastModifiedTimeLocal)
    {
        // Expect LOCAL input
        var utc = lastModifiedTimeLocal.ToUniversalTime();
        LastModifiedTimeUtc = utc.ToString("o", CultureInfo.InvariantCulture);
    }


    public DateTime LastSavedTimeLocal()
    {
        // RoundtripKind reads the trailing Z as UTC, so ToLocalTime shifts the value into the
        // local zone. Text that cannot be parsed throws FormatException.
        return DateTime
            .Parse(LastSavedTimeUtc, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
            .ToLocalTime();
    }

    public DateTime LastModifiedTimeLocal()
    {
        return DateTime
            .Parse(LastModifiedTimeUtc, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
            .ToLocalTime();
    }
}
