namespace WellaRia.Services.Recordings;

/// <summary>
/// What the device's sensing element is called in labels: a nanopore (Exoid) or a chip (the other devices).
/// </summary>
public enum ChipOrNanopore
{
    /// <summary>
    /// Member names double as label text through nameof in DeviceTypeService.
    /// </summary>
    Chip,
    Nanopore
}
