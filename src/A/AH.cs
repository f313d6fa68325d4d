/*
 * Declares an empty sealed class with no members or state.
 */
namespace A
{
    public sealed class AH
    {
    }
}
