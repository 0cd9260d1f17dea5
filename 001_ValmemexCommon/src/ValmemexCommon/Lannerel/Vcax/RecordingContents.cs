/*
 * Shared base for raw recording contents: it holds a recording-details file and a VCAX file, maps
 * the details into RecordingInfo, and disposes both. Subclasses supply the trace samples and trace
 * settings for their header format.
 */
using ValmemexCommon.Lannerel.RecordingDetails;
using System;

namespace ValmemexCommon.Lannerel.Vcax
{
    public abstract class RecordingContentsBase : IRawRecordingContents
    {
        /// <summary>
        /// Each access calls GetData again, so GetRecordingInfo reads it once per field.
        /// </summary>
        public RecordingDetails.RecordingDetailsXmlFormat.SaveRecord MetaData => _recordingDetailsFile.GetData();

        private IGen2RecordingDetailsXmlV1File _recordingDetailsFile;
        private IVcaxFile _vcaxFile;

        public RecordingContentsBase(IGen2RecordingDetailsXmlV1File recordingDetailsFile, IVcaxFile vcaxFile)
        {
            _recordingDetailsFile = recordingDetailsFile;
            _vcaxFile = vcaxFile;
        }

        public RecordingInfo GetRecordingInfo()
        {
            // Any SrType other than Calibration becomes Data, and an SrRecordTime of
            // DateTime.MinValue is treated as unset and gives a null timestamp.
            return new RecordingInfo()
            {
                DeviceType = MetaData.DeviceType.ToString(),
                DeviceId = MetaData.DeviceID,
                ElectrolyteName = MetaData.SrElectrolyteID,
                InvestigationId = MetaData.SrExperiment,
                SampleName = MetaData.SrSampleID,
                Type = MetaData.SrType == RecordingDetails.RecordingDetailsXmlFormat.SaveRecordType.Calibration ? RecordingInfo.RecordingType.Calibration : RecordingInfo.RecordingType.Data,
                CalibrationParticleDiameter_nm = MetaData.SrSize,
                CalibrationRawConcentration_pPerMl = MetaData.SrRawConcentration,
                DilutionFactor = MetaData.SrDilution,
                NanoporeId = MetaData.SrAperture,
                RecordingTimestamp = MetaData.SrRecordTime == DateTime.MinValue ? null : new DateTime?(MetaData.SrRecordTime)
            };
        }

        public abstract IVcaxSampleReader GetTraceSamples();

        public abstract TraceInfo GetTraceInfo();

        /// <summary>
        /// Disposes the details file first, then the VCAX file that subclasses also hand out as
        /// their sample reader.
        /// </summary>
        public virtual void Dispose()
        {
            _recordingDetailsFile.Dispose();
            _vcaxFile.Dispose();
        }
    }

}
