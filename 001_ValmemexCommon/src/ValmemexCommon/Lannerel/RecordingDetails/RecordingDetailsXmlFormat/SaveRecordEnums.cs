/*
 * Kinds of save record, sample or calibration, and the device types a record can name.
 */
namespace ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat
{
    public enum SaveRecordType
    {
        Sample,
        Calibration
    }

    public enum DeviceType
    {
        Exoid,
        NPS,
        Pulsoid,
        EmeraldIschia,
        MiniExtended250
    }
}
