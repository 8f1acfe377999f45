/*
 * Supplies a plugin's id, name, assembly path and types, and creates its plugin instance. It is
 * built either from an already loaded assembly or from an XML manifest. In the manifest case the
 * assembly is loaded lazily from the resolved path on the first use of Types or CreatePlugin.
 * Attribute and field lookups are passed to PluginMetaInfo, with this provider handed along where
 * needed.
 */
using System;
using System.Collections.Generic;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using System.Reflection;
using MiroZa.quaviRel.Trading.Exceptions;
using System.IO;

namespace Trading
{
    class PluginTypesProvider : IPluginMetaInformationProvider
    {
        public PluginTypesProvider(String id, String name, Assembly assembly)
        {
            m_id = id;
            m_name = name;
            m_assemblyPath = assembly.Location;
            m_assembly = assembly;
        }
        
        /// <summary>
        /// The manifest's Path must be a bare file name and is resolved against the manifest's own
        /// folder. A manifest in folder p naming x.dll gives p/x.dll, while sub/x.dll or any rooted
        /// path throws AddInLoaderException.
        /// </summary>
        public PluginTypesProvider(String manifestFileName)
        {
            String fullManifestFileName = Path.GetFullPath(manifestFileName);

            PluginXmlInfo.PluginManifest manifest = PluginXmlInfo.ParsePluginManifest(fullManifestFileName);

            m_id = manifest.Id;
            m_name = manifest.Name;
            String manifestPath = manifest.Path;
            String manifestPathDirName = Path.GetDirectoryName(manifestPath);
            if (!Path.IsPathRooted(manifestPath) && manifestPathDirName.Length <= 0)
            {
                String manifestDirName = Path.GetDirectoryName(fullManifestFileName);
                m_assemblyPath = Path.Combine(manifestDirName, manifestPath);
            }
            else
            {
                throw new AddInLoaderException(String.Format("Add-in manifest must contain only executable module file name and extension (.dll), not its path, relative or absolute. Current value: {0}", manifestPath));
            }
        }

        #region IPluginTypesProvider Members

        public virtual string Id
        {
            get { return m_id; }
        }

        public virtual string Name
        {
            get { return m_name; }
        }

        public virtual string AssemblyPath
        {
            get { return m_assemblyPath; }
        }

        public virtual IEnumerable<Type> Types
        {
            get { return Assembly.GetTypes(); }
        }

        #endregion

        #region Implementation of IPluginMetaInformationProvider

        public virtual IEnumerable<T> GetAttributes<T>(MemberInfo Type)
            where T: Attribute
        {
            return PluginMetaInfo.GetAttributesImpl<T>(Type);
        }

        public virtual IEnumerable<TopicField> GetDataObjectFields(Type Type)
        {
            return PluginMetaInfo.GetDataObjectFieldsImpl(this, Type);
        }

        /// <summary>
        /// Instantiates the type that PluginMetaInfo picks, by full name, through its default
        /// constructor; the cast throws if that type does not implement IPlugin.
        /// </summary>
        public virtual IPlugin CreatePlugin()
        {
            return (IPlugin)Assembly.CreateInstance(PluginMetaInfo.GetPluginType(this).FullName);
        }

        #endregion

        private Assembly Assembly
        {
            get
            {
                // Assembly.LoadFile loads from the exact path, and the result is kept for later
                // calls, so load errors appear here and not in the constructor.
                if (m_assembly == null)
                {
                    m_assembly = Assembly.LoadFile(AssemblyPath);
                }

                return m_assembly;
            }
        }

        private String m_id;
        private String m_name;
        private String m_assemblyPath;
        private Assembly m_assembly;
    }
}
