// Stand-in for Civil 3D, the CAD host (not rebuilt here): it loads a subassembly class, creates it and
// calls its methods by reflection, as Civil 3D does. Usage: Civil3D.exe ASSEMBLY CLASS METHOD...
namespace Civil3D
{
    using System;
    using System.Reflection;


    /// <summary>
    /// The Civil 3D stand-in host.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Loads ASSEMBLY, creates CLASS and invokes each METHOD with no arguments, in the order given.
        /// </summary>
        private static int Main(string[] args)
        {
            try
            {
                Type type = Assembly.LoadFrom(args[0]).GetType(args[1], true);
                object subassembly = Activator.CreateInstance(type);
                for (int i = 2; i < args.Length; i++)
                {
                    type.GetMethod(args[i]).Invoke(subassembly, null);
                }
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                Console.Error.WriteLine(inner.Message);
                return 1;
            }
        }
    }
}
