// Stand-in for CS-Script's CSScriptLibrary, which no registry here serves. It holds only the members
// the engine calls: CSScript.Load compiles a C# file for real with Mono's CSharpCodeProvider, using
// the assemblies the program has loaded as references, and AsmHelper makes instances from it.
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CSScriptLibrary
{
    public static class CSScript
    {
        /// <summary>
        /// Compiles the C# file at path into a loaded assembly; compile errors throw, listing each one.
        /// </summary>
        public static Assembly Load(string path)
        {
            CompilerParameters options = new CompilerParameters { GenerateInMemory = true };
            HashSet<string> names = new HashSet<string>();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic || a.Location == "" || !names.Add(a.GetName().Name))
                {
                    continue;
                }
                options.ReferencedAssemblies.Add(a.Location);
            }
            CompilerResults res = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromFile(options, path);
            if (res.Errors.HasErrors)
            {
                throw new ApplicationException("Compiling " + path + " failed:\n"
                    + string.Join("\n", res.Errors.Cast<CompilerError>().Select(e => e.ToString())));
            }
            return res.CompiledAssembly;
        }
    }

    public class AsmHelper
    {
        readonly Assembly asm;

        public AsmHelper(Assembly asm)
        {
            this.asm = asm;
        }

        /// <summary>
        /// A new instance of the named type through its parameterless constructor, or null when the
        /// assembly has no such type.
        /// </summary>
        public object TryCreateObject(string typeName)
        {
            Type t = asm.GetType(typeName);
            return t == null ? null : Activator.CreateInstance(t);
        }
    }
}
