/*
 * Loads a companion assembly from this assembly's embedded resources and defines small EventArgs
 * classes that carry results and errors. The QueueToken static constructor hooks the AppDomain
 * resource and assembly resolve events, then loads an assembly named after the executing
 * assembly's simple name plus '&'. ResolveAssembly answers that name by unpacking the manifest
 * resource of the same name, and ResolveResource then sends resource lookups to the loaded
 * assembly. The remaining classes take starting values from ConnectionSet or AssemblyList index
 * reads, or hold a payload and an Exception given at construction.
 */
namespace DallaRex.SecurityInterfaceLegacy.Desktop
{
    using System;
    using System.CodeDom.Compiler;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Reflection;

    /// <summary>
    /// Every field is filled from ConnectionSet.ReadString in declaration order the first time the
    /// class is touched.
    /// </summary>
    internal sealed class ServerEditor
    {
        internal static string Text1279 = ConnectionSet.ReadString(1279);
        internal static string Text1411 = ConnectionSet.ReadString(1411);
        internal static string Text1480 = ConnectionSet.ReadString(1480);
        internal static string Text1762 = ConnectionSet.ReadString(1762);
        internal static string Text1793 = ConnectionSet.ReadString(1793);
        internal static string Text1852 = ConnectionSet.ReadString(1852);
        internal static string Text1923 = ConnectionSet.ReadString(1923);
        internal static string Text544 = ConnectionSet.ReadString(544);
        internal static string Text1936 = ConnectionSet.ReadString(1936);
        internal static string Text1947 = ConnectionSet.ReadString(1947);
        internal static string Text2010 = ConnectionSet.ReadString(2010);
        internal static string Text2083 = ConnectionSet.ReadString(2083);
        internal static string Text2092 = ConnectionSet.ReadString(2092);
        internal static string Text2153 = ConnectionSet.ReadString(2153);
    }

    internal sealed class QueueToken
    {
        private static readonly Assembly loadedAssembly;

        /// <summary>
        /// The handlers are attached before Assembly.Load, so if resolving the '&amp;' name reaches
        /// the AssemblyResolve event, ResolveAssembly is already listening. A failed type
        /// initializer is not retried, so an exception here leaves the type unusable for the
        /// AppDomain.
        /// </summary>
        static QueueToken()
        {
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(ResolveResource);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);

            Assembly asm = Assembly.GetExecutingAssembly();
            string resName = GetResourceName(asm);
            loadedAssembly = Assembly.Load(resName);
        }

        internal static void EnsureInitialized()
        {
            // All we're doing here is activating the static constructor
            try
            {
            }
            catch (Exception ex)
            {
                // The bare throw keeps the original stack trace after ClientHelper.AddLocals has
                // seen the error.
                ClientHelper.AddLocals(ex);
                throw;
            }
        }

        /// <summary>
        /// Only an exact match on the computed resource name is handled; any other name gets null,
        /// leaving it to other resolvers.
        /// </summary>
        private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            Assembly assemblyFromRes = Assembly.GetExecutingAssembly();
            string resName = GetResourceName(assemblyFromRes);
            if (args.Name == resName)
            {
                //
                // We read the precompiled library assembly from our embedded resource
                // 
                Stream resStream = assemblyFromRes.GetManifestResourceStream(resName);
                // The assembly is loaded from the output of Unpack, not from the raw resource
                // bytes.
                byte[] precompiledLib = CommandSerializer.Unpack(97, resStream);
                return Assembly.Load(precompiledLib);
            }
            return null;
        }

        /// <summary>
        /// Keeps the text before the first comma of FullName and appends '&amp;', so "Foo,
        /// Culture=neutral" becomes "Foo&amp;"; a name with no comma keeps its whole text.
        /// </summary>
        private static string GetResourceName(Assembly assembly)
        {
            string resourceName = assembly.FullName;
            int commaIndex = resourceName.IndexOf(',');
            if (commaIndex >= 0)
            {
                resourceName = resourceName.Substring(0, commaIndex);
            }
            return resourceName + '&';
        }

        private static Assembly ResolveResource(object sender, ResolveEventArgs args)
        {
            // While loadedAssembly is still null, including inside the static constructor before
            // Assembly.Load returns, the final return yields null.
            if (QueueToken.loadedAssembly != null)
            {

                string[] manifestResNames = QueueToken.loadedAssembly.GetManifestResourceNames();

                // Names are compared with case-sensitive string equality; the first match returns
                // the whole loaded assembly, and no match returns null.
                for (int i = 0; i < manifestResNames.Length; i++) // Loop through all the manifest resource names
                {
                    string manifestResName = manifestResNames[i];
                    if (manifestResName == args.Name)
                    {
                        return QueueToken.loadedAssembly;
                    }
                }
                return null;

            }

            return QueueToken.loadedAssembly;
        }
    }

    /// <summary>
    /// Success and Error have only public getters, so they can change only through the internal
    /// fields.
    /// </summary>
    internal sealed class DriveEditor : EventArgs
    {
        internal bool success;
        internal bool cancel;
        internal bool handled;
        internal Exception error;
        internal static bool globalOption1;
        internal static bool globalOption2;
        public string Text1;
        public string Text2;
        public string Text3;
        /// <summary>
        /// Each flag is true when the stored integer is nonzero, and both are read once per type.
        /// </summary>
        static DriveEditor()
        {
            globalOption1 = AssemblyList.ReadInt32(964) != 0;
            globalOption2 = AssemblyList.ReadInt32(968) != 0;
        }
        public bool Success
        {
            get { return success; }
        }

        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        public Exception Error
        {
            get { return error; }
        }

        /// <summary>
        /// The setters write static fields, so setting a flag on one instance changes it for all
        /// instances.
        /// </summary>
        public bool GlobalOption1
        {
            get { return globalOption1; }
            set { globalOption1 = value; }
        }

        public bool GlobalOption2
        {
            get { return globalOption2; }
            set { globalOption2 = value; }
        }
    }

    internal sealed class AssemblyScope : EventArgs
    {
        internal HttpWebRequest request;
        internal Exception error;
        internal AssemblyScope(HttpWebRequest request, Exception ex)
        {
            this.request = request;
            error = ex;
        }
        public HttpWebRequest Request
        {
            get { return request; }
        }
        public Exception Error
        {
            get { return error; }
        }
    }
    internal sealed class PartitionHelper : EventArgs
    {
        internal bool result;
        internal Exception error;
        public PartitionHelper(bool result, Exception ex)
        {
            this.result = result;
            error = ex;
        }
        public bool Result
        {
            get { return result; }
        }
        public Exception Error
        {
            get { return error; }
        }
    }
    internal sealed class DriveStream : EventArgs
    {
        internal System.Collections.Generic.Dictionary<string, string> values;
        internal Exception error;
        internal DriveStream(System.Collections.Generic.Dictionary<string, string> values, Exception ex)
        {
            this.values = values;
            error = ex;
        }
        /// <summary>
        /// The getter returns the held dictionary itself, so a handler's changes are seen by every
        /// holder of that reference.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> Values
        {
            get { return values; }
        }
        public Exception Error
        {
            get { return error; }
        }
    }
    internal sealed class MenuSettings : EventArgs
    {
        internal System.Diagnostics.Process process;
        internal Exception error;
        internal bool enabled;
        internal MenuSettings(System.Diagnostics.Process process, Exception ex)
        {
            // Each new instance starts from this read, so a value set on an earlier instance does
            // not carry over.
            enabled = AssemblyList.ReadInt32(972) != 0;
            this.process = process;
            error = ex;
        }
        public System.Diagnostics.Process Process
        {
            get { return process; }
        }
        public Exception Error
        {
            get { return error; }
        }
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }
}
