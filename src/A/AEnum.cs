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
    /// Bar direction used by JH and LH; Horizontal is the default.
    /// </summary>
    public enum CH
    {
        Horizontal,
        Vertical
    }

    public enum EH
    {
        NV,
        VV,
        YV,
        ZV,
        IV
    }

    public enum IS
    {
        NV,
        VV,
        YV
    }

    public enum NH
    {
        NV,
        VV,
        YV
    }

    public enum OH
    {
        NV,
        VV,
        YV
    }

    public enum YW
    {
        NV,
        VV,
        YV,
        ZV
    }

    /// <summary>
    /// Numbering starts at 1, so default(ZS) is zero and matches no named member.
    /// </summary>
    public enum ZS
    {
        NV = 1,
        VV,
        YV,
        ZV,
        IV
    }
}
