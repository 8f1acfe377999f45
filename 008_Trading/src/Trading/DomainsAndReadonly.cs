/*
 * Keeps two independent per-field settings: an optional domain (a list of allowed values) and a
 * read-only flag. Booleans are marshalled as one byte for native callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Trading
{
    public class DomainsAndReadonly
    {
        Dictionary<string, object[]> m_domains;
        Dictionary<string, bool> m_readonly;

        public DomainsAndReadonly()
        {
            m_domains = new Dictionary<string, object[]>();
            m_readonly = new Dictionary<string, bool>();
        }

        public IEnumerable<String> GetFields()
        {
            return m_domains.Keys;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool HasDomain(string field)
        {
            return m_domains.ContainsKey(field);
        }

        public object[] GetDomain(string field)
        {
            // Throws KeyNotFoundException when the field has no domain, so callers check HasDomain
            // first.
            return m_domains[field];
        }


        public void SetDomain(string field, Array value)
        {
            if (value == null)
            {
                throw new ArgumentException("Must not be NULL.", "value");
            }

            // Removing first lets the Add below replace an earlier domain instead of throwing on a
            // duplicate key.
            if (m_domains.ContainsKey(field))
                m_domains.Remove(field);

            List<object> domain = new List<object>();
            foreach (object element in value)
            {
                // An element is rejected if it is null or its text form is empty, so {"A", ""}
                // throws on the second element.
                if ((element == null) || (string.IsNullOrEmpty(element.ToString())))
                {
                    throw new ArgumentException(string.Format("Domain for field {0}"
                        + " contains an empty element", field));
                }
                domain.Add(element);
            }
            m_domains.Add(field, domain.ToArray());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetReadonly(string field)
        {
            // Fields that were never set count as writable.
            if (m_readonly.ContainsKey(field))
                return m_readonly[field];
            else
                return false;
        }

        public void SetReadonly(string field, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            // Removing first makes a repeated call overwrite the stored flag.
            if(m_readonly.ContainsKey(field))
                m_readonly.Remove(field);
                
            m_readonly.Add(field,value);
        }
    }
}
