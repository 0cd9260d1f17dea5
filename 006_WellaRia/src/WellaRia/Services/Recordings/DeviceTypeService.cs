/*
 * Maps a device type name to a label: the Exoid name gives "Nanopore", and every other string,
 * unknown ones included, gives "Chip".
 */
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace WellaRia.Services.Recordings;

public static class DeviceTypeService
{
    public static string GetChipOrNanoporeLabel(string deviceType)
    {
        return deviceType switch
        {
            nameof(DeviceType.Exoid) => nameof(ChipOrNanopore.Nanopore),
            _ => nameof(ChipOrNanopore.Chip),
        };
    }
}
