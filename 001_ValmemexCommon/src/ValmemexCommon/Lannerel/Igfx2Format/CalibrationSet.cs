/*
 * Protobuf-net contract naming a calibration set by label and Guid, listing its sample and
 * calibration Guids, and giving its calibration type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class CalibrationSet
    {
        [ProtoMember(1)]
        public string Label { get; set; }

        [ProtoMember(5)]
        public Guid Id { get; set; }

        [ProtoMember(10)]
        public List<Guid> SampleIds { get; set; }

        [ProtoMember(20)]
        public List<Guid> CalibrationIds { get; set; }

        [ProtoMember(30)]
        public CalibrationType CalType { get; set; }
    }
}
