using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Trading
{
    /// <summary>
    /// Resolves the assemblies a plug-in loaded from its own directory refers to: one already loaded, or
    /// the file of that name beside the assembly that asks for it.
    /// </summary>
    static class AssemblyResolveHook
    {
        private static ResolveEventHandler s_handler;

        public static void InstallHook()
        {
            if (s_handler != null)
                return;

            s_handler = new ResolveEventHandler(Resolve);
            AppDomain.CurrentDomain.AssemblyResolve += s_handler;
        }

        private static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name);
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(assembly => AssemblyName.ReferenceMatchesDefinition(name, assembly.GetName()));
            if (loaded != null)
                return loaded;

            if (args.RequestingAssembly == null || string.IsNullOrEmpty(args.RequestingAssembly.Location))
                return null;

            string path = Path.Combine(Path.GetDirectoryName(args.RequestingAssembly.Location), name.Name + ".dll");
            return File.Exists(path) ? Assembly.LoadFile(path) : null;
        }
    }
}
