/*
 * Wraps one public configuration handler field, which stays null until a caller assigns it.
 */
using ICClasses.Configuration;

namespace ICClasses
{
    public class ICConfiguration
    {
        public IConfigurationHandler config;
    }
}
