/*
 * Bundles one detected-event record with its fractions, analysis settings, plot style and
 * assistant value into a single protobuf-net message; a null reference member is not written and
 * reads back as null.
 */
using System.Collections.Generic;
using ProtoBuf;
using ValmemexCommon.Lannerel.RecordingDetails.RecordingDetailsXmlFormat;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class BlockadeViewerRecord
    {
        [ProtoMember(10)]
        public DetectedEventRecord EventRecord;

        [ProtoMember(15)]
        public List<BlockadeFraction> Fractions;

        [ProtoMember(20)]
        public SettingsModel AnalysisModel;

        [ProtoMember(50)]
        public CSDataColours DataStyle;

        [ProtoMember(60)]
        public AssistantType Assistant;
    }
}
