/*
 * Protobuf-net contract for the drawing style of one data series: colour, translucency, border,
 * drop lines, font, and shape, size and border size for points and for markers.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class CSDataColours
    {
        /// <summary>
        /// FixedSize always writes 4 bytes. A varint would need 5 bytes for any colour with a high
        /// top byte, such as 0xFF000000.
        /// </summary>
        [ProtoMember(5, DataFormat = DataFormat.FixedSize)]
        public uint ARGB { get; set; }

        [ProtoMember(15)]
        public int BorderThickness { get; set; }

        [ProtoMember(20)]
        public bool DropLines { get; set; }

        [ProtoMember(30)]
        public string FontName { get; set; }

        [ProtoMember(35)]
        public float FontSize { get; set; }

        [ProtoMember(25)]
        public FontStyle FontStyle { get; set; }

        [ProtoMember(60)]
        public int MarkerBorderSize { get; set; }

        [ProtoMember(50)]
        public int MarkerShape { get; set; }

        [ProtoMember(55)]
        public int MarkerSize { get; set; }

        [ProtoMember(47)]
        public int PointBorderSize { get; set; }

        [ProtoMember(40)]
        public int PointShape { get; set; }

        [ProtoMember(45)]
        public int PointSize { get; set; }

        [ProtoMember(10)]
        public int Translucency { get; set; }
    }
}
