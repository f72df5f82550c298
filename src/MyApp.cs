/*
 * Exposes one shared, synchronized settings instance through Default, which Form1 uses to read and
 * save the Language choice.
 */
using System.Configuration;

namespace COM_update
{
    internal sealed partial class MyApp : ApplicationSettingsBase
    {
        private static MyApp defaultInstance = ((MyApp)(ApplicationSettingsBase.Synchronized(new MyApp())));

        public static MyApp Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}
