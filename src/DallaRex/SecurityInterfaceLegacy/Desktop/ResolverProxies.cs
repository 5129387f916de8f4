namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;
    using System.IO;
    using System.Reflection;

    internal sealed class DomainService
    {
        internal static AppDomain IncreaseReference()
        {
            return AppDomain.CurrentDomain;
        }
    }

    internal sealed class PluginScope
    {
        internal static void IncreaseReference(AppDomain domain, ResolveEventHandler handler)
        {
            domain.ResourceResolve += handler;
        }
    }

    internal sealed class ConditionCollection
    {
        internal static void IncreaseReference(AppDomain domain, ResolveEventHandler handler)
        {
            domain.AssemblyResolve += handler;
        }
    }

    internal sealed class DockingPaneConverter
    {
        internal static Assembly IncreaseReference(string assemblyName)
        {
            return Assembly.Load(assemblyName);
        }
    }

    internal sealed class ComponentEditor
    {
        internal static Assembly IncreaseReference(byte[] rawAssembly)
        {
            return Assembly.Load(rawAssembly);
        }
    }

    internal sealed class DialogManager
    {
        internal static readonly Assembly reason;
    }

    internal sealed class VectorService
    {
        internal static string IncreaseReference(ResolveEventArgs args)
        {
            return args.Name;
        }
    }

    internal sealed class PartitionContext
    {
        internal static bool IncreaseReference(string first, string second)
        {
            return first == second;
        }
    }

    internal sealed class ContextToken
    {
        internal static Stream IncreaseReference(Assembly assembly, string name)
        {
            return assembly.GetManifestResourceStream(name);
        }
    }

    internal sealed class ConditionTable
    {
        internal static string IncreaseReference(string text, char value)
        {
            return text + value;
        }
    }

    internal sealed class PartitionTable
    {
        internal static string[] IncreaseReference(Assembly assembly)
        {
            return assembly.GetManifestResourceNames();
        }
    }

    internal sealed class PageFactory
    {
        internal static int IncreaseReference(string[] array)
        {
            return array.Length;
        }
    }
}
