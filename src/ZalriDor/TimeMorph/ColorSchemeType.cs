/*
 * Names four color schemes; Standard is zero and therefore the default.
 */
namespace ZalriDor.TimeMorph
{
    public enum ColorSchemeType
    {
        Standard,
        Blue,
        Red,
        Black
    }
}
