/*
 * Protobuf contract for one analysis group. It holds a name, a label and a Guid, the group's
 * blockade viewer records, the fractions defined over them, calibration sets, the nested assistant
 * state, expansion flags, and a separate ChartStyle for each chart.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using ProtoBuf;
// ReSharper disable InconsistentNaming

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    /// <summary>
    /// Tags in use are 5, 10, 15, 20, 25, 30, 38, 40, 42, 45, 50, 55, 60, 65, 67, 70, 75, 77, 80,
    /// 100, 110, 120, 130 and 140, so a new member needs a number not among them.
    /// </summary>
    [ProtoContract]
    public class AnalysisGroup
    {
        [ProtoMember(30)] public bool CalibrationExpanded { get; set; }

        [ProtoMember(15)] public List<BlockadeViewerRecord> Data { get; set; }

        [ProtoMember(40)] public ChartStyle DurationHistogramStyle { get; set; }

        /// <summary>
        /// IsRequired = false is the attribute's default and changes nothing in how these members
        /// are written.
        /// </summary>
        [ProtoMember(42, IsRequired = false)] public ChartStyle ChargeHistogramStyle { get; set; }

        [ProtoMember(75)] public ChartStyle DurationVFwhmStyle { get; set; }

        [ProtoMember(77, IsRequired = false)] public ChartStyle DurationvChargeStyle { get; set; }

        [ProtoMember(65)] public ChartStyle DurationVSizeStyle { get; set; }
        
        [ProtoMember(67, IsRequired = false)] public ChartStyle ChargevSizeStyle { get; set; }

        [ProtoMember(45)] public ChartStyle FwhmHistogramStyle { get; set; }

        [ProtoMember(70)] public ChartStyle FwhmVSizeStyle { get; set; }

        [ProtoMember(10)] public String Label { get; set; }

        [ProtoMember(60)] public ChartStyle MeanDurationPlotStyle { get; set; }

        [ProtoMember(120)] public ChartStyle FullTracePlotStyle { get; set; }

        /// <summary>
        /// Nests a whole AssistantStateRecord, so its lists and private fields are written inside
        /// this group's data.
        /// </summary>
        [ProtoMember(140)] public AssistantStateRecord Assistant { get; set; }

        [ProtoMember(130)] public ChartStyle RMSTracePlotStyle { get; set; }

        [ProtoMember(55)] public ChartStyle MeanSizePlotStyle { get; set; }

        [ProtoMember(5)] public String Name { get; set; }

        [ProtoMember(20)] public bool NodeExpanded { get; set; }

        [ProtoMember(50)] public ChartStyle ParticleRateStyle { get; set; }

        [ProtoMember(25)] public bool SamplesExpanded { get; set; }

        [ProtoMember(38)] public ChartStyle SizeHistogramStyle { get; set; }
        
        [ProtoMember(80)] public Guid ID { get; set; }

        [ProtoMember(100)] public List<BlockadeFraction> Fractions { get; set; }

        [ProtoMember(110)] public List<CalibrationSet> CalibrationSets { get; set; }
    }
}
