/*
 * Serializable record carrying reporting identifiers, a separately stored length and an XML
 * payload as raw bytes.
 */
using System;

namespace Transact.WireTypes
{
    [Serializable()]
    public struct WirePnLXML_Struct
    {

        public int reportingID;

        public int pnlXMLReportingLevel;

        public int XMLResponsize;

        public byte[] XMLResponse;

    }
}
