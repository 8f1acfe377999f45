/*
 * Holds the value and the allowed values (the domain) of one topic field on an order ticket. The
 * domain setter copies the incoming array after checking it for null entries, entries with empty
 * text and duplicates by text. For a field whose attribute id is "position-id", it also passes the
 * values, together with the owning ticket, to the validator set through SetDomainsValidator. After
 * MarkAsDetached, getDomainAsObjects, setControlValue and the public Value getter throw
 * InvalidOperationException, while the Domain property and the explicit interface members still
 * answer. Boolean getters are marshaled as one-byte values for interop callers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Trading;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;

namespace Trading {
    internal class TopicOrderTicketControl : IOrderTicketControl, ICustomControl, IOrderTicketControlInternal {
        private TopicField m_topicField;
        private IOrderTicket m_orderTicket;
        private bool m_isReadonly;
        /// <summary>
        /// Only MarkAsDetached sets this, and nothing clears it, so detaching is permanent.
        /// </summary>
        private bool m_detached;
        private object m_value;
        private object[] m_domain;
        private IDomainsValidator m_validator;

        public TopicOrderTicketControl(TopicField topicField, IOrderTicket orderTicket) {
            m_topicField = topicField;
            m_orderTicket = orderTicket;
            m_isReadonly = false;
            m_detached = false;
            m_value = null;
            // Starts as an empty array rather than null, so domain readers can iterate without a
            // null check.
            m_domain = new object[] { };
        }

        public virtual void MarkAsDetached() {
            m_detached = true;
        }
        public virtual TopicField Field {
            get {
                return m_topicField;
            }
        }
        public virtual bool IsReadonly {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return m_isReadonly;
            }
            set {
                m_isReadonly = value;
            }
        }
        bool IOrderTicketControlInternal.IsReadonly {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return m_isReadonly;
            }
        }
        /// <summary>
        /// Returns a new array, so callers cannot change the stored domain through the result.
        /// </summary>
        public virtual object[] getDomainAsObjects() {
            if (m_detached) throw new InvalidOperationException("The control is no longer available.");

            List<object> result = new List<object>(m_domain.Length);
            foreach (object domainValue in m_domain) result.Add(domainValue);

            return result.ToArray();
        }
        public virtual void setControlValue(object value) {
            if (m_detached) throw new InvalidOperationException("The control is no longer available.");

            m_value = value;
        }
        public virtual object Value {
            get {
                if (m_detached) throw new InvalidOperationException("The control is no longer available.");
                return m_value;
            }
        }
        object IOrderTicketControl.Value {
            get {
                return m_value;
            }
        }
        public virtual object[] Domain {
            get {
                List<object> result = new List<object>();
                foreach (object domainValue in m_domain) result.Add(domainValue);

                return result.ToArray();
            }
            set {
                if (value == null) throw new ArgumentNullException("values", "Domain items array cannot be null, use empty array instead.");

                List<object> domain = new List<object>();
                foreach (object domainValue in value) {
                    // Both a null entry and one whose ToString returns null or empty text are
                    // rejected, because duplicates are detected on that text.
                    if (domainValue == null || string.IsNullOrEmpty(domainValue.ToString())) throw new ArgumentNullException("values", "Domain items cannot contain nulls.");
                    domain.Add(domainValue);
                }

                // All checks run before m_domain is replaced, so an array that fails any of them
                // leaves the previous domain in place.
                if (hasDuplicates(value)) throw new ArgumentException("Domain items must be unique.", "values");

                // For this field, SetDomainsValidator must have been called first, because the
                // validator is invoked directly.
                if (Field.Attribute.Id == "position-id")
                    validataPositionDomain(value);

                m_domain = domain.ToArray();
            }
        }
        public IOrderTicket OrderTicket() {
            return m_orderTicket;
        }
        public void SetDomainsValidator(IDomainsValidator validator) {
            m_validator = validator;
        }

        private void CheckAttached() {
            if (m_detached) throw new InvalidOperationException("The control is no longer available.");
        }
        private string[] makeArrayOfStringsFromArrayOfDomainValues(object[] domainValues) {
            int length = domainValues.Length;
            string[] result = new string[length];
            for (int i = 0; i < length; ++i) {
                object domainValue = domainValues[i];
                result[i] = domainValue.ToString();
            }

            return result;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        private bool hasDuplicates(object[] domainValues) {
            // Zero or one value cannot contain a duplicate, and returning early here also keeps
            // group[group.Length - 1] below from indexing an empty array.
            if (domainValues.Length <= 1) return false;

            String[] group = makeArrayOfStringsFromArrayOfDomainValues(domainValues);
            Array.Sort(group);

            // After sorting by text, equal values sit next to each other. Seeding marker with the
            // last element makes the first comparison pit the first entry against the last, which
            // can only match when all entries are equal. Example: "B","A","B" sorts to
            // "A","B","B", and the loop compares B with A, then A with B, then B with B and
            // returns true.
            String marker = group[group.Length - 1];
            foreach (String entry in group) {
                if (marker == entry) return true;
                marker = entry;
            }

            return false;
        }
        private void validataPositionDomain(object[] values) {
            // The values are copied into a list because the validator takes a list together with
            // this control's order ticket.
            List<object> domain = new List<object>();
            foreach (object domainValue in values) domain.Add(domainValue);
            m_validator.validatePositionDomain(domain, OrderTicket());
        }
    }
}
