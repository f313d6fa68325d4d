/*
 * Returns true only when PK.NV(0x2201) yields NK value 5; its range and limit outputs are ignored.
 */
namespace A
{
    public sealed partial class UH
    {
        public static bool IsAvailable()
        {
            bool flag = false;
            string range;
            int limit;
            if ((NK) 5 == PK.NV(0x2201, out range, out limit))
            {
                flag = true;
            }
            return flag;
        }
    }
}
