// Stand-in for the Subassembly Composer runtime's ProxyDllTemplate.tpl, which would run the subassembly's
// XAML workflow in the corridor. Each method only writes one line naming what was called; no XAML is read.
namespace Autodesk.SubassemblyComposer.CivilRuntime
{
    using System;


    /// <summary>
    /// The runtime proxy of the subassembly.
    /// </summary>
    public class %SubassemblyClassName_Proxy%
    {
        public void Draw()
        {
            Report("Draw");
        }

        public void GetLogicalNames()
        {
            Report("GetLogicalNames");
        }

        public void GetInputParameters()
        {
            Report("GetInputParameters");
        }

        public void GetOutputParameters()
        {
            Report("GetOutputParameters");
        }

        private static void Report(string method)
        {
            Console.WriteLine("%SubassemblyClassName_Proxy% %Version_Proxy% %XamlFileName_Proxy%.xaml " + method);
        }
    }
}
