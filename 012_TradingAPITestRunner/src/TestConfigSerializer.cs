/*
 * Reads and writes the test configuration as an XML file. The default constructor points at
 * Config.xml in a product-named folder under the user's roaming application-data directory and
 * creates the folder if needed; the other constructor takes any path. Save overwrites the file
 * with indented XML. Load returns the deserialized configuration or, if reading it fails, a
 * fallback configuration.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace TradingAPITestRunner
{
    public class TestConfigSerializer
    {
        private readonly string m_Filename;

        public TestConfigSerializer()
        {
            var localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            string directoryPath = Path.Combine(localAppDataPath, "Example Vendor", "quaviRel Trading Plug-in SDK", Application.ProductName);

            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            m_Filename = Path.Combine(directoryPath, "Config.xml");
        }

        public TestConfigSerializer(string Filename)
        {
            m_Filename = Filename;
        }

        #region TestConfig Serializer methods

        public void Save(TestConfig Instance)
        {
            XmlSerializer objSerializer = new XmlSerializer(typeof(TestConfig));
            // A null encoding makes the writer use UTF-8.
            using (XmlTextWriter objXmlTW = new XmlTextWriter(m_Filename, null))
            {
                objXmlTW.Formatting = Formatting.Indented;
                objXmlTW.Indentation = 4;
                objSerializer.Serialize(objXmlTW, Instance);
            }
        }

        public TestConfig Load()
        {
            XmlSerializer objSerializer = new XmlSerializer(typeof (TestConfig));
            using (XmlTextReader xtr = new XmlTextReader(m_Filename))
            {
                // A null resolver stops the reader from fetching external resources that the
                // document references.
                xtr.XmlResolver = null;

                try
                {
                    return (TestConfig)objSerializer.Deserialize(xtr);
                }
                catch (Exception)
                {
                    // The fallback sets Timeout to 10 and an empty connection string; its other
                    // members keep their defaults.
                    return new TestConfig()
                               {
                                   Timeout = 10,
                                   ConnectionString = string.Empty
                               };
                }
            }
        }

        #endregion
    }
}
