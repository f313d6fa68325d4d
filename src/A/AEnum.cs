namespace A
{
    public enum BW
    {
        NV,
        VV,
        YV,
        ZV
    }

    /// <summary>
    /// Bar direction used by LevelMeter and LevelBar; Horizontal is the default.
    /// </summary>
    public enum BarOrientation
    {
        Horizontal,
        Vertical
    }

    public enum LinePointLevel
    {
        NV,
        VV,
        YV,
        ZV,
        IV
    }

    public enum ChannelMode
    {
        NV,
        VV,
        YV
    }

    public enum HitZone
    {
        NV,
        VV,
        YV
    }

    public enum SelectionEdge
    {
        NV,
        VV,
        YV
    }

    public enum OptionsTab
    {
        NV,
        VV,
        YV,
        ZV
    }

    /// <summary>
    /// Numbering starts at 1, so default(RenderFileType) is zero and matches no named member.
    /// </summary>
    public enum RenderFileType
    {
        NV = 1,
        VV,
        YV,
        ZV,
        IV
    }
}
