namespace Subassembly
{
    using System;
    using System.Reflection;


    /// <summary>
    /// The rStO12_Tafel_1_Zeile_5_V2020_1 subassembly proxy.
    /// </summary>
    internal class RStO12_Tafel_1_Zeile_5_V2020_1
    {
        /// <summary>
        /// The rStO12_Tafel_1_Zeile_5_V2020_1 subassembly proxy object.
        /// </summary>
        private static object _subassemblyProxy;

        /// <summary>
        /// The Draw method.
        /// </summary>
        private static MethodInfo _DrawMethod;

        /// <summary>
        /// The GetLogicalNames method.
        /// </summary>
        private static MethodInfo _GetLogicalNamesMethod;

        /// <summary>
        /// The GetInputParameters method.
        /// </summary>
        private static MethodInfo _GetInputParametersMethod;

        /// <summary>
        /// The GetOutputParameters method.
        /// </summary>
        private static MethodInfo _GetOutputParametersMethod;



        /// <summary>
        /// Runs once, before the first use of this class. It builds the proxy DLL beside this
        /// assembly when needed, then loads it. If it throws, the class is unusable for the rest of
        /// the AppDomain.
        /// </summary>
        static RStO12_Tafel_1_Zeile_5_V2020_1()
        {
            //Initialize all the fields are needed by methods.
            _subassemblyProxy = null;
            _DrawMethod = null;
            _GetLogicalNamesMethod = null;
            _GetInputParametersMethod = null;
            _GetOutputParametersMethod = null;

            //To start compiling.
            string strCurrentPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string strProxyDLLPath = System.IO.Path.Combine(strCurrentPath, "106a79e1fecb4c97af3d867770bbf6f6" + "_Proxy.dll");
            // The template is looked up beside the host executable, not beside this assembly.
            string strTemplatePath = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            strTemplatePath = System.IO.Path.Combine(strTemplatePath, "ProxyDllTemplate.tpl");

            bool bShouldCompile = false;
            if (!System.IO.File.Exists(strProxyDLLPath))
            {
                bShouldCompile = true;
            }
            else
            {
                if (System.IO.File.Exists(strTemplatePath))
                {
                    DateTime dtProxyDLL = System.IO.File.GetLastWriteTime(strProxyDLLPath);

                    DateTime dtTemplate = System.IO.File.GetLastWriteTime(strTemplatePath);


                    // The DLL is rebuilt only when the template is strictly newer; equal
                    // timestamps keep the existing DLL.
                    if (dtProxyDLL < dtTemplate)//If template file is new, compile again.
                        bShouldCompile = true ;
                }
                else
                    return;
            }

            if (bShouldCompile)
            {
                //Read the content of the template file intwo string.
                string strCodes = System.IO.File.ReadAllText(strTemplatePath);

                //Replace the identify symbols with subassembly parameters defined in this file.
                strCodes = strCodes.Replace("%SubassemblyClassName_Proxy%", "RStO12_Tafel_1_Zeile_5_V2020_1");
                strCodes = strCodes.Replace("%XamlFileName_Proxy%", "106a79e1fecb4c97af3d867770bbf6f6");
                strCodes = strCodes.Replace("%Version_Proxy%", "13.0.1361.0");


                // These must cover every assembly the template source uses, or compilation fails.
                string[] assembliesReferenced = { "System.Windows.Forms.dll", "Microsoft.CSharp.dll", "System.dll" };

                //Before start compling, deleting old file firstly.
                if (System.IO.File.Exists(strProxyDLLPath))
                {
                    // Deleting first means a failed compile leaves no DLL, so the next start
                    // compiles again.
                    System.IO.File.Delete(strProxyDLLPath);
                }

                //Compile it.
                CompileCodes(strCodes, assembliesReferenced, strProxyDLLPath);
            }

            //Get all the method to be used in this class.
            InitializeMethods(strProxyDLLPath);
        }//end of RStO12_Tafel_1_Zeile_5_V2020_1.



        private static void InitializeMethods(string dllFile)
        {
            try
            {
                //Load the specified assembly file.
                Assembly asm = Assembly.LoadFrom(dllFile);

                //Get class type by its fully name with its namespace.
                Type type = asm.GetType("Autodesk.SubassemblyComposer.CivilRuntime.RStO12_Tafel_1_Zeile_5_V2020_1", true);

                //Get all the methods in method table and save them in the fields of current class.
                _DrawMethod = type.GetMethod("Draw");
                // GetMethod returns null for a missing name and throws when the name is
                // overloaded.
                _GetLogicalNamesMethod = type.GetMethod("GetLogicalNames");
                _GetInputParametersMethod = type.GetMethod("GetInputParameters");
                _GetOutputParametersMethod = type.GetMethod("GetOutputParameters");

                //Create the object of proxy.
                _subassemblyProxy = Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                // Every load failure is rethrown with the DLL path, keeping the cause as the inner
                // exception.
                throw new ApplicationException("Failed to load the proxy from " + dllFile + "!", e);
            }
        }//end of InitializeMethods.



        private static void CompileCodes(string sourceCodes, string[] assembliesReferenced, string outputDLLPath)
        {
            // The third argument asks for debug information.
            System.CodeDom.Compiler.CompilerParameters cp = new System.CodeDom.Compiler.CompilerParameters(assembliesReferenced, outputDLLPath, true);

            cp.GenerateExecutable = false;

            using (Microsoft.CSharp.CSharpCodeProvider cc = new Microsoft.CSharp.CSharpCodeProvider())
            {
                System.CodeDom.Compiler.CompilerResults results = cc.CompileAssemblyFromSource(cp, sourceCodes);
                // Only errors abort; warnings are ignored.
                if (results.Errors.HasErrors)
                {
                    throw new ApplicationException("Failed to compile assembly from source!" + results.Errors.ToString());
                }
            }
        }//end of CompileCodes


        /// <summary>
        /// The Draw method proxy which invokes the actual method in the dynamically loaded
        /// subassembly.
        /// </summary>
        public void Draw()
        {
            // All instances share the one static proxy object. The target must take no parameters,
            // and its exceptions arrive wrapped in a TargetInvocationException.
            _DrawMethod.Invoke(_subassemblyProxy, null);
        }

        /// <summary>
        /// The GetLogicalNames method proxy which invokes the actual method in the dynamically loaded
        /// subassembly.
        /// </summary>
        public void GetLogicalNames()
        {
            _GetLogicalNamesMethod.Invoke(_subassemblyProxy, null);
        }

        /// <summary>
        /// The GetOutputParameters method proxy which invokes the actual method in the dynamically loaded
        /// subassembly.
        /// </summary>
        public void GetOutputParameters()
        {
            _GetOutputParametersMethod.Invoke(_subassemblyProxy, null);
        }

        /// <summary>
        /// The GetInputParameters method proxy which invokes the actual method in the dynamically loaded
        /// subassembly.
        /// </summary>
        public void GetInputParameters()
        {
            _GetInputParametersMethod.Invoke(_subassemblyProxy, null);
        }
    }
}
