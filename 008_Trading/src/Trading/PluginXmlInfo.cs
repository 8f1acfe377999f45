/*
 * Reads a plug-in manifest XML file into a small struct. The struct holds the Id and Name
 * attributes of the root Plugin element and the text of its Path child.
 */
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;
using System;
using System.Xml;
using System.Xml.Linq;

namespace Trading
{
    /// <summary>
    /// Class to parse plugin XML info.
    /// </summary>
    public class PluginXmlInfo
    {
        public struct PluginManifest
        {
            public string Id;
            public string Path;
            public string Name;
        }

        /// <summary>
        /// Any failure is rethrown as a plain Exception whose message starts with the parse-failure
        /// text; the original exception is not attached. Failures include a missing file and a
        /// missing Plugin element, attribute or Path child.
        /// </summary>
        public static PluginManifest ParsePluginManifest(string xmlFilePath)
        {
            try
            {
                // Parse XML file.
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Parse;
                // With a null resolver, external resources are not fetched, even though DTD
                // parsing is enabled.
                settings.XmlResolver = null;
                XDocument oDoc;
                using (XmlReader reader = XmlReader.Create(xmlFilePath, settings))
                    oDoc = XDocument.Load(reader);

                PluginManifest manifest = new PluginManifest();
                manifest.Id = oDoc.Element("Plugin").Attribute("Id").Value;
                manifest.Name = oDoc.Element("Plugin").Attribute("Name").Value;
                manifest.Path = oDoc.Element("Plugin").Element("Path").Value;
                return manifest;
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Failed to parse add-in XML manifest: " + ex.Message);
            }
        }
    }
}
