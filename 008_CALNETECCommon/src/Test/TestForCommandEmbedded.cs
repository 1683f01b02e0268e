/*
 * Writes the value returned by ArchitectureHelper.DetermineFrameworkVersionInstalledV4 to the
 * debug log, with a German label.
 */
using Microsoft.Win32.SafeHandles;

namespace CALNETEC.Common.Test
{
    class TestForCommandEmbedded
    {
        public static void Main()
        {
            DebugLogI.WriteLine(string.Format("Aktuelle Frameworkversion: {0}", ArchitectureHelper.DetermineFrameworkVersionInstalledV4()));
        }
    }
}
