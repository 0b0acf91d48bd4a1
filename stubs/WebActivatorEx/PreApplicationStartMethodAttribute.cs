// Stand-in for WebActivatorEx, which is not served here: the PreApplicationStartMethodAttribute that
// SwaggerConfig.cs (003) puts on its assembly. System.Web runs this assembly's own
// System.Web.PreApplicationStartMethod at application start (Mono does too), and that runs every
// WebActivatorEx.PreApplicationStartMethod found on the assemblies in the application's bin folder
// that reference this one, in their Order.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;

[assembly: PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), nameof(WebActivatorEx.ActivationManager.Run))]

namespace WebActivatorEx
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class PreApplicationStartMethodAttribute : Attribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName)
        {
            Type = type;
            MethodName = methodName;
        }

        public Type Type { get; }
        public string MethodName { get; }
        public int Order { get; set; }

        /// <summary>Calls the public or private static method of that name with no arguments.</summary>
        public void InvokeMethod()
        {
            MethodInfo method = Type.GetMethod(MethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?? throw new MissingMethodException(Type.FullName, MethodName);
            method.Invoke(null, null);
        }
    }

    public static class ActivationManager
    {
        private static bool hasRun;

        public static void Run()
        {
            if (hasRun) return;
            hasRun = true;
            string self = typeof(ActivationManager).Assembly.GetName().Name;
            var attributes = Directory.GetFiles(HttpRuntime.BinDirectory, "*.dll")
                .Select(LoadAssembly).Where(a => a != null && a.GetReferencedAssemblies().Any(r => r.Name == self))
                .SelectMany(a => a.GetCustomAttributes<PreApplicationStartMethodAttribute>())
                .OrderBy(a => a.Order).ToList();
            foreach (PreApplicationStartMethodAttribute attribute in attributes)
                attribute.InvokeMethod();
        }

        private static Assembly LoadAssembly(string file)
        {
            try { return Assembly.Load(AssemblyName.GetAssemblyName(file)); }
            catch (BadImageFormatException) { return null; } // a native library
            catch (FileLoadException) { return null; }
        }
    }
}
