/*
 * Supplies plug-in meta information from one assembly, which is either passed in directly or found
 * through an XML manifest. The manifest constructor only records the assembly path. The Assembly
 * property loads the file on the first use of Types or CreatePlugin and keeps it afterwards.
 * Attribute lookups, field lookups and the choice of plug-in type are delegated to PM helpers,
 * which receive this provider.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

using PM = MiroZa.quaviRel.Trading.Internals.PluginMetaInfo;

namespace Trading
{
    class PluginTypesProvider : MiroZa.quaviRel.Trading.Internals.IPluginMetaInformationProvider
    {
        private String m_id;
        private String m_name;
        private String m_assemblyPath;
        private Assembly m_assembly;

        /// <summary>
        /// Takes an assembly that is already loaded, so no file load happens later; the path comes
        /// from its Location.
        /// </summary>
        public PluginTypesProvider(String id, String name, Assembly assembly)
        {
            m_id = id;
            m_name = name;
            m_assemblyPath = assembly.Location;
            m_assembly = assembly;
        }

        public PluginTypesProvider(String manifestFileName)
        {

            String manifestFullName = Path.GetFullPath(manifestFileName);

            PluginXmlInfo.PluginManifest manifest = PluginXmlInfo.ParsePluginManifest(manifestFullName);

            m_id = manifest.Id;
            m_name = manifest.Name;
            String assemblyLocation = manifest.Path;
            String parentDirectory = Path.GetDirectoryName(assemblyLocation);
            // Only a bare file name is accepted, and it is resolved beside the manifest. For
            // example, Path Sample.dll in a manifest inside directory plugins resolves to
            // plugins/Sample.dll under the manifest's full path. A value such as lib/Sample.dll,
            // or an absolute path, throws AddInLoaderException.
            if (Path.IsPathRooted(assemblyLocation) == false && parentDirectory.Length <= 0)
                m_assemblyPath = Path.Combine(Path.GetDirectoryName(manifestFullName), assemblyLocation);
            else
                throw new MiroZa.quaviRel.Trading.Exceptions.AddInLoaderException
                    (String.Format("Add-in manifest must contain only executable module file name and extension (.dll), not its path, relative or absolute. Current value: {0}",assemblyLocation));
        }

        public virtual String Id
        {
            get { return m_id; }
        }
        public virtual String Name
        {
            get { return m_name; }
        }
        public virtual String AssemblyPath
        {
            get { return m_assemblyPath; }
        }
        public virtual IEnumerable<Type> Types
        {
            get { return Assembly.GetTypes(); }
        }
        public virtual IEnumerable<T> GetAttributes<T>(MemberInfo Type) where T : Attribute
        {
            return PM.GetAttributesImpl<T>(Type);
        }

        public virtual IEnumerable<MiroZa.quaviRel.Trading.Internals.TopicField> GetDataObjectFields(Type Type)
        {
            return PM.GetDataObjectFieldsImpl(this, Type);
        }

        public virtual MiroZa.quaviRel.Trading.IPlugin CreatePlugin()
        {
            // Creates an instance using the full name of the type that PM.GetPluginType picks,
            // then casts it to IPlugin.
            return (MiroZa.quaviRel.Trading.IPlugin)Assembly.CreateInstance(PM.GetPluginType(this).FullName);
        }

        private Assembly Assembly
        {
            get
            {
                // Loads from AssemblyPath on first access and reuses that assembly on every later
                // access.
                if (m_assembly == null)
                    m_assembly = Assembly.LoadFile(AssemblyPath);

                return m_assembly;
            }
        }
    }

}
