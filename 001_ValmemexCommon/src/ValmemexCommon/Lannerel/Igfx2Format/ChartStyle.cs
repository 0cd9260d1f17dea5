/*
 * Protobuf-net contract holding the X and Y axis settings of one chart.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class ChartStyle
    {
        [ProtoMember(5)]
        public CSAxis XAxis { get; set; }

        [ProtoMember(10)]
        public CSAxis YAxis { get; set; }
    }
}
