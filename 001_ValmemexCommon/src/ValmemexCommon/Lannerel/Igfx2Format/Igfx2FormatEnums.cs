namespace ValmemexCommon.Lannerel.Igfx2Format
{
    // Types of the IDS1 analysis file (AnalysisGroup.igfx2); no code reads or sets their members.
    public enum BlockadeFractionType { }

    public enum AssistantType { }

    public enum PoreTypes { }

    public enum ModelType { }

    public enum ComparisonType { }

    public enum CalibrationType { }

    public enum FontStyle { }
}
