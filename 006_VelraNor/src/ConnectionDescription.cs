/*
 * A named server URL entry kept by ConnectionsStorage; entries with IsReadOnly set are never
 * deleted.
 */
using System.Runtime.Serialization;

namespace VelraNor
{
    public class ConnectionDescription
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Url { get; set; }

        [DataMember]
        public bool IsReadOnly { get; set; }
    }
}
