/*
 * Collects recording details through write-only properties. Create copies them into a new
 * SaveRecord, fills the remaining fields with fixed values and passes the record to the injected
 * creator factory, which writes the file and returns it open. Create leaves the properties as they
 * were, so call Reset before building the next record.
 */
using System.Collections.Generic;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace ValmemexCommon.Lannerel.RecordingDetails
{
    public class Gen2RecoringDetailsXmlV1Builder : IGen2RecordingDetailsBuilder
    {
        private readonly IRecordingDetailsCreatorFactory _recordingDetailsFactory;

        public Gen2RecoringDetailsXmlV1Builder(IRecordingDetailsCreatorFactory recordingDetailsFactory)
        {
            _recordingDetailsFactory = recordingDetailsFactory;
        }

        /// <summary>
        /// The private getters make these properties write-only from outside. Value types are
        /// nullable, so one left unset stays null until Create reads it.
        /// </summary>
        public string SrAperture { private get; set; }
        public double? SrDilution { private get; set; }
        public string SrElectrolyteID { private get; set; }
        public string SrExperiment { private get; set; }
        public string SrFileName { private get; set; }
        public double? SrPressure { private get; set; }
        public double? SrRawConcentration { private get; set; }
        public string SrSampleId { private get; set; }
        public double? SrSize { private get; set; }
        public SaveRecordType? SrType { private get; set; }
        public double? SrMembraneCharge { private get; set; }
        public double? SrParticleCharge { private get; set; }
        public bool? PressureIsPa { private get; set; }

        public System.DateTime? SrRecordTime { private get; set; }
        public System.Guid? SrGuid { private get; set; }
        public int? Gain { private get; set; }
        public string RawFile { private get; set; }
        public string DeviceId { private get; set; }
        public DeviceType? DeviceType { private get; set; }
        public List<string> Warnings { private get; set; }

        /// <summary>
        /// Sets all twenty properties back to null, the same state as a newly constructed builder.
        /// </summary>
        public void Reset()
        {
            SrAperture = null;
            SrDilution = null;
            SrElectrolyteID = null;
            SrExperiment = null;
            SrFileName = null;
            SrPressure = null;
            SrRawConcentration = null;
            SrSampleId = null;
            SrSize = null;
            SrType = null;
            SrMembraneCharge = null;
            SrRecordTime = null;
            SrGuid = null;
            Gain = null;
            RawFile = null;
            DeviceId = null;
            DeviceType = null;
            Warnings = null;
            SrParticleCharge = null;
            PressureIsPa = null;
        }

        /// <summary>
        /// Every nullable value-type property must be set before this call. Reading .Value on a
        /// null one throws InvalidOperationException before any file is created. The string
        /// properties and Warnings may be left null.
        /// </summary>
        public IGen2RecordingDetailsXmlV1File Create(string targetPath)
        {
            // Fields with no builder property get fixed values: notes, part number, operator ID,
            // operator name and application version are null; the bandwidth filter is 0 and off;
            // AnalysisVolume, CFRangeMin and CFRangeMax are 0; PressureModule is false. Warnings
            // is assigned by reference, so later changes to that list show up in the record.
            var data = new SaveRecord
            {
                SrAperture = SrAperture,
                SrDilution = SrDilution.Value,
                SrElectrolyteID = SrElectrolyteID,
                SrExperiment = SrExperiment,
                SrFileName = SrFileName,
                SrNotes = null,
                SrPartNumber = null,
                SrPressure = SrPressure.Value,
                SrRawConcentration = SrRawConcentration.Value,
                SrSampleID = SrSampleId,
                SrSize = SrSize.Value,
                SrType = SrType.Value,
                SrMembraneCharge = SrMembraneCharge.Value,
                SrRecordTime = SrRecordTime.Value,
                SrBandwidthFilter = 0,
                SrBandwidthFilterOn = false,
                OperatorID = null,
                OperatorName = null,
                SrGuid = SrGuid.Value,
                Gain = Gain.Value,
                RawFile = RawFile,
                DeviceID = DeviceId,
                DeviceType = DeviceType.Value,
                AnalysisVolume = 0,
                ApplicationVersion = null,
                CFRangeMin = 0,
                CFRangeMax = 0,
                PressureModule = false,
                Warnings = Warnings,
                SrParticleCharge = SrParticleCharge.Value,
                PressureIsPa = PressureIsPa.Value,
            };
            // The factory serializes the record to targetPath and returns the still-open file,
            // which the caller then has to dispose.
            return _recordingDetailsFactory.CreateAndOpen(targetPath, data);
        }
    }
}
