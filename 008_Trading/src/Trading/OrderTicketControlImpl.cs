/*
 * Holds the state behind one order-ticket field: a topic field fixed at construction, a current
 * value, and a domain array of allowed values guarded by two flags. After MarkAsDetached, reading
 * or writing Value or DomainInternal throws InvalidOperationException, while Field, IsReadonly and
 * the flag properties stay usable. Setting the domain checks, in order, detachment, a null array,
 * CanBeModified, CanHaveDomain, then null elements.
 */
using System;
using MiroZa.quaviRel.Trading.Internals;

namespace Trading
{
    internal class OrderTicketControlImpl
		: MiroZa.quaviRel.Trading.IOrderTicketControl
    {
		private bool m_canBeModified;
		private bool m_canHaveDomain;
		/// <summary>
		/// Set only by MarkAsDetached and never cleared here, so detachment is permanent for the
		/// instance.
		/// </summary>
		private bool m_detached;
		private bool m_isReadonly;
		private TopicField m_topicField;
		private object m_value;
		private object[] m_domain;

        public OrderTicketControlImpl(TopicField topicField)
        {
            m_detached = false;
            m_isReadonly = false;
            m_topicField = topicField;
            // The domain starts as an empty array rather than null, in line with the setter
            // refusing null.
            this.m_domain = new object[0];
            this.m_canBeModified = true;
            this.m_canHaveDomain = true;
        }

        public void MarkAsDetached()
        {
            m_detached = true;
        }

        #region IOrderTicketControl Members
        public virtual MiroZa.quaviRel.Trading.Internals.TopicField Field
        {
            get
            {
                return m_topicField;
            }
        }

        public virtual bool IsReadonly
        {
            get
            {
                return m_isReadonly;
            }
            set
            {
                m_isReadonly = value;
            }
        }

        public virtual object Value
        {
            get
            {
                if (m_detached)
                    throw new InvalidOperationException("The control is no longer available.");

                return m_value;
            }
            set
            {
                if (m_detached)
                    throw new InvalidOperationException("The control is no longer available.");

                m_value = value;
            }
        }

        public virtual object[] DomainInternal
        {
            get
            {
                if (m_detached)
                    throw new InvalidOperationException("The control is no longer available.");

                return m_domain;
            }
            set
            {
                if (m_detached)
                    throw new InvalidOperationException("The control is no longer available.");

                if (value == null)
                    throw new ArgumentNullException("value", "Value cannot be null. Use empty array instead.");

                // The flags are checked only when a domain is assigned, so clearing CanHaveDomain
                // later leaves an already stored domain in place.
                if (!this.CanBeModified)
                    throw new InvalidOperationException("This field cannot be modified.");
                if (!this.CanHaveDomain)
                    throw new InvalidOperationException("This field cannot have domain of values.");

                // For example, assigning {1, null} throws at index 1 and the previous domain is
                // kept, because m_domain is replaced only after every element passes.
                for (int i = 0; i < value.Length; i++)
                    if (value[i] == null) throw new ArgumentNullException("value", "Array cannot contain null values.");

                // The caller's array is stored as given, so later edits to its elements skip the
                // null check.
                this.m_domain = value;
            }
        }

        public bool CanBeModified
        {
            get
            {
                return this.m_canBeModified;
            }
            set
            {
                this.m_canBeModified = value;
            }
        }

        public bool CanHaveDomain
        {
            get
            {
                return this.m_canHaveDomain;
            }
            set
            {
                this.m_canHaveDomain = value;
            }
        }

        #endregion

        /// <summary>
        /// Throws with the same message as the inline checks in Value and DomainInternal.
        /// </summary>
        private void CheckAttached()
        {
            if (m_detached)
                throw new InvalidOperationException("The control is no longer available.");
        }
    }
}
