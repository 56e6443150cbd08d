/*
 * Declares an empty Zone class with only a parameterless constructor.
 */
namespace ICClasses
{
    public class Zone
    {
        public Zone()
        {
        }
    }
}
