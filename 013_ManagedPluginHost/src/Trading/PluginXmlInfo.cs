/*
 * Reads a plugin manifest whose root Plugin element carries Id and Name attributes and a Path
 * child element, and returns the three values in a PluginManifest struct.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Linq;


namespace Trading
{
    public class PluginXmlInfo
    {
        public struct PluginManifest
        {
            public string Id;
            public string Path;
            public string Name;
        }

        public static PluginManifest ParsePluginManifest(String xmlFilePath)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // With DTDs prohibited and no resolver, a document with a DOCTYPE fails to load
                // and no external resource is fetched.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;

                XDocument pluginXmlDoc;
                using (XmlReader reader = XmlReader.Create(xmlFilePath, settings))
                {
                    pluginXmlDoc = XDocument.Load(reader);
                }

                PluginManifest m = new PluginManifest();
                
                m.Id = pluginXmlDoc.Element("Plugin").Attribute("Id").Value;
                m.Name = pluginXmlDoc.Element("Plugin").Attribute("Name").Value;
                m.Path = pluginXmlDoc.Element("Plugin").Element("Path").Value;
                return m;
            }
            catch (Exception ex)
            {
                // Any failure, including a missing element or attribute, is rethrown as a plain
                // Exception that carries only the original message.
                String msg = ex.Message;
                throw new Exception("Failed to parse add-in XML manifest: " + msg);
            }
        }
    }
}
