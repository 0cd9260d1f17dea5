/*
 * Protobuf-net contract for one chart axis: automatic and custom range limits, a range-mode flag,
 * tick and label fonts, label text, position, and background and log-scale flags. Members are
 * declared in a different order from their tags (AutoRange is tag 25 but follows tag 11), and only
 * the tags decide the stored layout.
 */
using ProtoBuf;

namespace ValmemexCommon.Lannerel.Igfx2Format
{
    [ProtoContract]
    public class CSAxis
    {
        [ProtoMember(5)]
        public double AutoMax { get; set; }

        [ProtoMember(10)]
        public double AutoMin { get; set; }

        [ProtoMember(11)]
        public bool SetMinToZero { get; set; }

        [ProtoMember(25)]
        public bool AutoRange { get; set; }

        [ProtoMember(15)]
        public double CustomMax { get; set; }

        [ProtoMember(20)]
        public double CustomMin { get; set; }

        [ProtoMember(50)]
        public string FontName { get; set; }

        [ProtoMember(51)]
        public string LabelFontName { get; set; }

        [ProtoMember(55)]
        public float FontSize { get; set; }

        [ProtoMember(56)]
        public float LabelFontSize { get; set; }

        [ProtoMember(45)]
        public FontStyle FontStyle { get; set; }

        [ProtoMember(46)]
        public FontStyle LabelFontStyle { get; set; }

        [ProtoMember(40)]
        public string Label { get; set; }

        [ProtoMember(30)]
        public int Position { get; set; }

        [ProtoMember(60)]
        public bool DisplayBackground { get; set; }

        [ProtoMember(70)]
        public bool Log { get; set; }
    }
}
