/*
 * Keeps one process-wide list of connection descriptions, persisted as a single JSON string value
 * under the current user's registry key. The static constructor loads it once on first use; Add
 * and Delete change the list in memory and then rewrite the whole value through Save. Connections
 * hands out a read-only view of the live list, so readers see later changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Microsoft.Win32;

namespace VelraNor
{
    internal static class ConnectionsStorage
    {
        private static List<ConnectionDescription> connections;
        private static readonly DataContractJsonSerializer serializer;
        // Registry path to the named value containing the list of connections.
        private const string RegKey = "HKEY_CURRENT_USER\\Software\\MiroZa\\eSignal\\ThirdParty\\Trading";
        private const string RegValueName = "JALMEREXConnections";

        static ConnectionsStorage()
        {
            connections = new List<ConnectionDescription>();
            serializer = new DataContractJsonSerializer(typeof(List<ConnectionDescription>));
            // Load needs the serializer, so it runs last.
            Load();
        }

        public static ReadOnlyCollection<ConnectionDescription> Connections
        {
            get { return connections.AsReadOnly(); }
        }
        
        public static void Add(ConnectionDescription connectionDescription)
        {
            connections.Add(connectionDescription);
            Save();
        }

        public static void Delete(ConnectionDescription connectionDescription)
        {
            if (connectionDescription.IsReadOnly)
            {
                return;
            }
            // Remove compares by reference, since ConnectionDescription defines no Equals, so the
            // argument must come from Connections; Save runs even if nothing matched.
            connections.Remove(connectionDescription);
            Save();
        }

        public static void Save()
        {
            string connectionsText; 
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, Connections.ToList());
                connectionsText = Encoding.UTF8.GetString(stream.ToArray());
            }
            Registry.SetValue(RegKey, RegValueName, connectionsText, RegistryValueKind.String);
        } 

        private static void Load()
        {
            var registryValue = Registry.GetValue(RegKey, RegValueName, null);
            // GetValue returns null when the key or the value is missing; the two read-only
            // defaults then live only in memory until the next Save writes them.
            if (registryValue == null)
            {
                connections = new List<ConnectionDescription> { new ConnectionDescription() { Name = "Demo", Url = "http://www.fxcorporate.com/Hosts.jsp", IsReadOnly = true }, new ConnectionDescription() { Name = "Real", Url = "http://www.fxcorporate.com/Hosts.jsp", IsReadOnly = true } };
                return;
            }
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes((string)registryValue)))
            {
                connections = (List<ConnectionDescription>)serializer.ReadObject(stream);
            }
        } 
    }
}
