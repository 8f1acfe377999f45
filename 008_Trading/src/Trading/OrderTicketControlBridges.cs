/*
 * Four order-ticket controls, one each for integer, order-expiry, order-action and date-time
 * values, share one shape. Each is built from a topic field and the owning order ticket, and keeps
 * an untyped current value and a typed array of allowed values called the domain. After
 * MarkAsDetached, the typed Value getter, setControlValue and getDomainAsObjects throw
 * InvalidOperationException, while Field, IsReadonly, Domain and the untyped Value still answer.
 * Assigning Domain runs checks in a fixed order and only then replaces the stored domain: a
 * non-null array, no null or empty-text items, no duplicates by string form, and, for a field
 * whose attribute id is "position-id", a call to the validator set through SetDomainsValidator.
 * The Domain getter hands out a fresh copy, so callers cannot alter the stored array.
 */
#pragma warning disable 109, 114, 219, 429, 168, 162
using Trading;

namespace Trading
{



	/// <summary>
	/// Control for an integer field; its value and domain elements are Nullable&lt;int&gt;, though
	/// the Domain setter rejects null elements, so a stored domain never holds one.
	/// </summary>
	internal class IntegerOrderTicketControl : global::MiroZa.quaviRel.Trading.IOrderTicketControl, global::MiroZa.quaviRel.Trading.IIntegerNumberControl, global::Trading.IOrderTicketControlInternal
	{
		/// <summary>
		/// Starts attached, writable, with no value and an empty domain, so Domain and
		/// getDomainAsObjects return empty arrays until a domain is assigned.
		/// </summary>
		public IntegerOrderTicketControl(global::MiroZa.quaviRel.Trading.Internals.TopicField topicField, global::MiroZa.quaviRel.Trading.IOrderTicket orderTicket)
		{
			this.m_topicField = topicField;
			this.m_orderTicket = orderTicket;
			this.m_isReadonly = false;
			this.m_detached = false;
			m_value = null;
			m_domain = new int?[0];
		}

		/// <summary>
		/// One-way switch: nothing in the class clears m_detached, so once set, the checked members
		/// keep throwing for the life of the object.
		/// </summary>
		public virtual void MarkAsDetached()
		{
			m_detached = true;
		}

		private global::MiroZa.quaviRel.Trading.Internals.TopicField m_topicField;

		/// <summary>
		/// Returns the topic field given to the constructor; the Domain setter reads its
		/// Attribute.Id to decide whether position validation runs.
		/// </summary>
		public virtual global::MiroZa.quaviRel.Trading.Internals.TopicField Field
		{
			get
			{
				return m_topicField;
			}
		}

		/// <summary>
		/// Explicit implementation for the internal interface; it reads the same field as the
		/// public IsReadonly, so both views always agree.
		/// </summary>
		bool global::Trading.IOrderTicketControlInternal.IsReadonly
		{
			get
			{
				return m_isReadonly;
			}
		}

		private bool m_isReadonly;
		/// <summary>
		/// Neither setControlValue nor the Domain setter reads this flag; it is only stored and
		/// reported for callers to act on.
		/// </summary>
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

		/// <summary>
		/// Set only by MarkAsDetached; it guards the typed Value getter, setControlValue and
		/// getDomainAsObjects.
		/// </summary>
		private bool m_detached;

		/// <summary>
		/// Boxes each element, in domain order, into a new object array for callers that handle
		/// every control kind through object.
		/// </summary>
		public virtual object[] getDomainAsObjects()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			global::System.Collections.Generic.List<object> result = new global::System.Collections.Generic.List<object>(this.m_domain.Length);
			global::System.Nullable<int>[] items = this.m_domain;
			for (int index = 0; index < items.Length; index++)
			{
				global::System.Nullable<int> item = items[index];
				result.Add((object)item);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Stores the object as given, with no type check; a value that is not null or a boxed int
		/// is accepted here and fails only when the typed Value getter casts it.
		/// </summary>
		public virtual void setControlValue(object value)
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			this.m_value = value;
		}

		/// <summary>
		/// Held as object so the untyped interface can return it unchanged; the typed getter
		/// unboxes it on each read.
		/// </summary>
		private object m_value;

		/// <summary>
		/// Unboxes the stored object: null gives a Nullable&lt;int&gt; with no value, a boxed int
		/// gives that number, and any other type throws InvalidCastException.
		/// </summary>
		public virtual global::System.Nullable<int> Value
		{
			get
			{
				if (m_detached)
					throw new global::System.InvalidOperationException("The control is no longer available.");
				return ((global::System.Nullable<int>)m_value);
			}
		}

		/// <summary>
		/// Untyped view of the same stored object; unlike the typed getter, it skips the detached
		/// check and performs no cast.
		/// </summary>
		object global::MiroZa.quaviRel.Trading.IOrderTicketControl.Value
		{
			get
			{
				return m_value;
			}
		}

		/// <summary>
		/// Never null: the constructor starts it empty and the setter refuses a null array.
		/// </summary>
		private global::System.Nullable<int>[] m_domain;

		public virtual global::System.Nullable<int>[] Domain
		{
			get
			{
				// Builds a new array on each read, so changing the returned array does not change
				// the stored domain.
				global::System.Collections.Generic.List<global::System.Nullable<int>> copy = new global::System.Collections.Generic.List<global::System.Nullable<int>>();
				global::System.Nullable<int>[] items = this.m_domain;
				for (int index = 0; index < items.Length; index++)
				{
					global::System.Nullable<int> item = items[index];
					copy.Add(item);
				}
				return copy.ToArray();
			}

			set
			{
				// A null array is refused, but an empty array is accepted and clears the domain.
				if (value == null)
				{
					throw new global::System.ArgumentNullException("values", "Domain items array cannot be null, use empty array instead.");
				}

				// Items are copied into a separate list while being checked; the stored domain is
				// replaced from this list only after every check below passes, so any exception
				// leaves the previous domain untouched.
				global::System.Collections.Generic.List<global::System.Nullable<int>> items = new global::System.Collections.Generic.List<global::System.Nullable<int>>();
				{
					int index = 0;
					while (index < value.Length)
					{
						global::System.Nullable<int> item = value[index];
						// An item whose text form is empty is rejected with the same exception as
						// a null item.
						if (item == null || global::System.String.IsNullOrEmpty(item.ToString()))
						{
							throw new global::System.ArgumentNullException("values", "Domain items cannot contain nulls.");
						}

						items.Add(item);
						index++;
					}
				}

				// Duplicates are found by comparing string forms; for example, {5, 7, 5} sorts to
				// "5", "5", "7", and the adjacent "5" pair is reported.
				if (hasDuplicates(value))
				{
					throw new global::System.ArgumentException("Domain items must be unique.", "values");
				}

				// Only a field whose attribute id is exactly "position-id" goes to the domains
				// validator. A validator must be set through SetDomainsValidator before such a
				// domain is assigned, because m_validator is called without a null test.
				if (this.Field.Attribute.Id == "position-id")
				{
					validataPositionDomain(value);
				}

				this.m_domain = items.ToArray();
			}
		}

		/// <summary>
		/// Returns the ticket passed to the constructor; validataPositionDomain hands it to the
		/// validator alongside the candidate domain.
		/// </summary>
		public global::MiroZa.quaviRel.Trading.IOrderTicket OrderTicket()
		{
			return m_orderTicket;
		}

		/// <summary>
		/// Throws InvalidOperationException once MarkAsDetached has run, with the same message as
		/// the inline checks in the other members.
		/// </summary>
		private void CheckAttached()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
		}

		/// <summary>
		/// Read only by validataPositionDomain, so it matters only for the "position-id" field.
		/// </summary>
		private global::Trading.IDomainsValidator m_validator;

		/// <summary>
		/// Replaces any earlier validator; a null argument is stored as is.
		/// </summary>
		public void SetDomainsValidator(global::Trading.IDomainsValidator validator)
		{
			m_validator = validator;
		}

		/// <summary>
		/// Produces one string per element, in the same order, from each element's ToString.
		/// </summary>
		private string[] makeArrayOfStringsFromArrayOfDomainValues(global::System.Nullable<int>[] domainValues)
		{
			int length = domainValues.Length;
			string[] strings = new string[length];
			{
				int index = 0;
				while (index < length)
				{
					global::System.Nullable<int> item = domainValues[index];
					strings[index] = item.ToString();
					index++;
				}
			}

			return strings;
		}

		private bool hasDuplicates(global::System.Nullable<int>[] domainValues)
		{
			// Arrays of zero or one element cannot contain a duplicate and return false at once.
			if (domainValues.Length <= 1)
			{
				return false;
			}

			string[] strings = makeArrayOfStringsFromArrayOfDomainValues(domainValues);
			// Sorting brings equal strings next to each other, so one pass over neighbours finds
			// any repeat.
			global::System.Array.Sort(strings);
			string current;
			// previous starts as the last sorted string, so the first comparison is last against
			// first, which after sorting matches only when every string is equal. For
			// {"3","1","3"} the sort gives "1","3","3"; the pass compares "3" with "1", "1" with
			// "3", then "3" with "3", and returns true.
			string previous = strings[strings.Length - 1];
			{
				int index = 0;
				while (index < strings.Length)
				{
					current = strings[index];
					if (previous == current)
					{
						return true;
					}
					previous = current;
					index++;
				}
			}

			return false;
		}

		/// <summary>
		/// Boxes each candidate element into a List&lt;object&gt; so the validator sees the same
		/// shape for every control kind.
		/// </summary>
		private void validataPositionDomain(global::System.Nullable<int>[] values)
		{
			global::System.Collections.Generic.List<object> objects = new global::System.Collections.Generic.List<object>();
			{
				int index = 0;
				while (index < values.Length)
				{
					global::System.Nullable<int> item = values[index];
					objects.Add((object)item);
					index++;
				}
			}

			// Runs before the setter stores the domain, so an exception thrown by the validator
			// leaves the old domain in place.
			m_validator.validatePositionDomain(objects, OrderTicket());
		}

		/// <summary>
		/// The owning ticket, supplied once at construction and never replaced.
		/// </summary>
		private global::MiroZa.quaviRel.Trading.IOrderTicket m_orderTicket;
	} // End Of Class - IntegerOrderTicketControl

	/// <summary>
	/// Control for an order-expiry field. Because Value is Nullable&lt;OrderExpiry&gt;, OrderExpiry
	/// is a value type, so domain elements cannot themselves be null.
	/// </summary>
	internal class OrderExpiryOrderTicketControl : global::MiroZa.quaviRel.Trading.IOrderTicketControl, global::MiroZa.quaviRel.Trading.IOrderExpiryControl, global::Trading.IOrderTicketControlInternal
	{
		/// <summary>
		/// Starts attached, writable, valueless and with an empty OrderExpiry domain, matching the
		/// integer control.
		/// </summary>
		public OrderExpiryOrderTicketControl(global::MiroZa.quaviRel.Trading.Internals.TopicField topicField, global::MiroZa.quaviRel.Trading.IOrderTicket orderTicket)
		{
			this.m_topicField = topicField;
			this.m_orderTicket = orderTicket;
			this.m_isReadonly = false;
			this.m_detached = false;
			this.m_value = null;
			this.m_domain = new global::MiroZa.quaviRel.Trading.OrderExpiry[0];
		}

		/// <summary>
		/// Irreversible: after this, the typed Value, setControlValue and getDomainAsObjects throw
		/// InvalidOperationException.
		/// </summary>
		public virtual void MarkAsDetached()
		{
			this.m_detached = true;
		}

		private global::MiroZa.quaviRel.Trading.Internals.TopicField m_topicField;

		public virtual global::MiroZa.quaviRel.Trading.Internals.TopicField Field
		{
			get
			{
				return m_topicField;
			}
		}

		bool global::Trading.IOrderTicketControlInternal.IsReadonly
		{
			get
			{
				return m_isReadonly;
			}
		}

		private bool m_isReadonly;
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

		private bool m_detached;

		/// <summary>
		/// Returns each OrderExpiry boxed as object, in stored order.
		/// </summary>
		public virtual object[] getDomainAsObjects()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			global::System.Collections.Generic.List<object> result = new global::System.Collections.Generic.List<object>(this.m_domain.Length);
			global::MiroZa.quaviRel.Trading.OrderExpiry[] items = this.m_domain;
			for (int index = 0; index < items.Length; index++)
			{
				global::MiroZa.quaviRel.Trading.OrderExpiry item = items[index];
				result.Add((object)item);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Accepts any object; a mismatch surfaces only when the typed Value getter casts it.
		/// </summary>
		public virtual void setControlValue(object value)
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			this.m_value = value;
		}

		private object m_value;

		/// <summary>
		/// The cast succeeds for null or a boxed OrderExpiry; any other stored type throws
		/// InvalidCastException.
		/// </summary>
		public virtual global::System.Nullable<global::MiroZa.quaviRel.Trading.OrderExpiry> Value
		{
			get
			{
				if (m_detached)
					throw new global::System.InvalidOperationException("The control is no longer available.");
				return ((global::System.Nullable<global::MiroZa.quaviRel.Trading.OrderExpiry>)m_value);
			}
		}

		/// <summary>
		/// Returns the stored object without checking detachment or type.
		/// </summary>
		object global::MiroZa.quaviRel.Trading.IOrderTicketControl.Value
		{
			get
			{
				return m_value;
			}
		}

		private global::MiroZa.quaviRel.Trading.OrderExpiry[] m_domain;

		public virtual global::MiroZa.quaviRel.Trading.OrderExpiry[] Domain
		{
			get
			{
				// Returns a fresh copy on each read; the stored array is never exposed.
				global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderExpiry> copy = new global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderExpiry>();
				global::MiroZa.quaviRel.Trading.OrderExpiry[] items = this.m_domain;
				for (int index = 0; index < items.Length; index++)
				{
					global::MiroZa.quaviRel.Trading.OrderExpiry item = items[index];
					copy.Add(item);
				}
				return copy.ToArray();
			}

			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException("values", "Domain items array cannot be null, use empty array instead.");
				}

				global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderExpiry> items = new global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderExpiry>();
				{
					int index = 0;
					while (index < value.Length)
					{
						global::MiroZa.quaviRel.Trading.OrderExpiry item = value[index];
						// Boxing a value-type item never yields null, so for this type only the
						// empty-text test can reject an item.
						if ((object)item == null || global::System.String.IsNullOrEmpty(item.ToString()))
						{
							throw new global::System.ArgumentNullException("values", "Domain items cannot contain nulls.");
						}

						items.Add(item);
						index++;
					}
				}

				// Uses OrderExpiry.ToString, so two elements count as duplicates exactly when
				// their text forms match.
				if (hasDuplicates(value))
				{
					throw new global::System.ArgumentException("Domain items must be unique.", "values");
				}

				if (this.Field.Attribute.Id == "position-id")
				{
					validataPositionDomain(value);
				}

				// Reached only after every check and any position validation pass.
				this.m_domain = items.ToArray();
			}
		}

		public global::MiroZa.quaviRel.Trading.IOrderTicket OrderTicket()
		{
			return m_orderTicket;
		}

		private void CheckAttached()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
		}

		private global::Trading.IDomainsValidator m_validator;

		/// <summary>
		/// Must be called before assigning a domain to a "position-id" field.
		/// </summary>
		public void SetDomainsValidator(global::Trading.IDomainsValidator validator)
		{
			m_validator = validator;
		}

		private string[] makeArrayOfStringsFromArrayOfDomainValues(global::MiroZa.quaviRel.Trading.OrderExpiry[] domainValues)
		{
			int length = domainValues.Length;
			string[] strings = new string[length];
			{
				int index = 0;
				while (index < length)
				{
					global::MiroZa.quaviRel.Trading.OrderExpiry item = domainValues[index];
					strings[index] = item.ToString();
					index++;
				}
			}

			return strings;
		}

		private bool hasDuplicates(global::MiroZa.quaviRel.Trading.OrderExpiry[] domainValues)
		{
			if (domainValues.Length <= 1)
			{
				return false;
			}

			// Same sort-and-neighbour scan as the integer control, applied to OrderExpiry text.
			string[] strings = makeArrayOfStringsFromArrayOfDomainValues(domainValues);
			global::System.Array.Sort(strings);
			string current;
			string previous = strings[strings.Length - 1];
			{
				int index = 0;
				while (index < strings.Length)
				{
					current = strings[index];
					if (previous == current)
					{
						return true;
					}
					previous = current;
					index++;
				}
			}

			return false;
		}

		private void validataPositionDomain(global::MiroZa.quaviRel.Trading.OrderExpiry[] values)
		{
			global::System.Collections.Generic.List<object> objects = new global::System.Collections.Generic.List<object>();
			{
				int index = 0;
				while (index < values.Length)
				{
					global::MiroZa.quaviRel.Trading.OrderExpiry item = values[index];
					objects.Add((object)item);
					index++;
				}
			}

			// The owning ticket is passed with the boxed candidates; any exception stops the
			// Domain setter before it stores anything.
			m_validator.validatePositionDomain(objects, OrderTicket());
		}

		private global::MiroZa.quaviRel.Trading.IOrderTicket m_orderTicket;
	} // End Of Class - OrderExpiryOrderTicketControl

	/// <summary>
	/// Control for an order-action field; it follows the order-expiry control step for step with
	/// OrderAction elements.
	/// </summary>
	internal class OrderActionOrderTicketControl : global::MiroZa.quaviRel.Trading.IOrderTicketControl, global::MiroZa.quaviRel.Trading.IOrderActionControl, global::Trading.IOrderTicketControlInternal
	{
		/// <summary>
		/// Initial state is attached, writable, with no value and an empty OrderAction domain.
		/// </summary>
		public OrderActionOrderTicketControl(global::MiroZa.quaviRel.Trading.Internals.TopicField topicField, global::MiroZa.quaviRel.Trading.IOrderTicket orderTicket)
		{
			this.m_topicField = topicField;
			this.m_orderTicket = orderTicket;
			this.m_isReadonly = false;
			this.m_detached = false;
			this.m_value = null;
			this.m_domain = new global::MiroZa.quaviRel.Trading.OrderAction[0];
		}

		public virtual void MarkAsDetached()
		{
			this.m_detached = true;
		}

		private global::MiroZa.quaviRel.Trading.Internals.TopicField m_topicField;

		public virtual global::MiroZa.quaviRel.Trading.Internals.TopicField Field
		{
			get
			{
				return m_topicField;
			}
		}

		bool global::Trading.IOrderTicketControlInternal.IsReadonly
		{
			get
			{
				return m_isReadonly;
			}
		}

		private bool m_isReadonly;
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

		private bool m_detached;

		public virtual object[] getDomainAsObjects()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			global::System.Collections.Generic.List<object> result = new global::System.Collections.Generic.List<object>(this.m_domain.Length);
			global::MiroZa.quaviRel.Trading.OrderAction[] items = this.m_domain;
			for (int index = 0; index < items.Length; index++)
			{
				global::MiroZa.quaviRel.Trading.OrderAction item = items[index];
				result.Add((object)item);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Stores without type or read-only checks; only detachment is tested.
		/// </summary>
		public virtual void setControlValue(object value)
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			this.m_value = value;
		}

		private object m_value;

		/// <summary>
		/// Throws InvalidCastException if the stored object is neither null nor a boxed
		/// OrderAction.
		/// </summary>
		public virtual global::System.Nullable<global::MiroZa.quaviRel.Trading.OrderAction> Value
		{
			get
			{
				if (m_detached)
					throw new global::System.InvalidOperationException("The control is no longer available.");
				return ((global::System.Nullable<global::MiroZa.quaviRel.Trading.OrderAction>)m_value);
			}
		}

		object global::MiroZa.quaviRel.Trading.IOrderTicketControl.Value
		{
			get
			{
				return m_value;
			}
		}

		private global::MiroZa.quaviRel.Trading.OrderAction[] m_domain;

		public virtual global::MiroZa.quaviRel.Trading.OrderAction[] Domain
		{
			get
			{
				// A new array each read, so callers may modify the result freely.
				global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderAction> copy = new global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderAction>();
				global::MiroZa.quaviRel.Trading.OrderAction[] items = this.m_domain;
				for (int index = 0; index < items.Length; index++)
				{
					global::MiroZa.quaviRel.Trading.OrderAction item = items[index];
					copy.Add(item);
				}
				return copy.ToArray();
			}

			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException("values", "Domain items array cannot be null, use empty array instead.");
				}

				global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderAction> items = new global::System.Collections.Generic.List<global::MiroZa.quaviRel.Trading.OrderAction>();
				{
					int index = 0;
					while (index < value.Length)
					{
						global::MiroZa.quaviRel.Trading.OrderAction item = value[index];
						// OrderAction is a value type, so the boxed item is never null and only an
						// empty ToString result rejects it.
						if ((object)item == null || global::System.String.IsNullOrEmpty(item.ToString()))
						{
							throw new global::System.ArgumentNullException("values", "Domain items cannot contain nulls.");
						}

						items.Add(item);
						index++;
					}
				}

				// Equality is decided by OrderAction text; {A, B, A} sorts to "A", "A", "B" and is
				// reported as a duplicate.
				if (hasDuplicates(value))
				{
					throw new global::System.ArgumentException("Domain items must be unique.", "values");
				}

				// The attribute id test is an exact string comparison, so only "position-id"
				// triggers the validator.
				if (this.Field.Attribute.Id == "position-id")
				{
					validataPositionDomain(value);
				}

				this.m_domain = items.ToArray();
			}
		}

		public global::MiroZa.quaviRel.Trading.IOrderTicket OrderTicket()
		{
			return m_orderTicket;
		}

		private void CheckAttached()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
		}

		private global::Trading.IDomainsValidator m_validator;

		/// <summary>
		/// Stores the validator used by validataPositionDomain; a later call replaces it.
		/// </summary>
		public void SetDomainsValidator(global::Trading.IDomainsValidator validator)
		{
			m_validator = validator;
		}

		private string[] makeArrayOfStringsFromArrayOfDomainValues(global::MiroZa.quaviRel.Trading.OrderAction[] domainValues)
		{
			int length = domainValues.Length;
			string[] strings = new string[length];
			{
				int index = 0;
				while (index < length)
				{
					global::MiroZa.quaviRel.Trading.OrderAction item = domainValues[index];
					strings[index] = item.ToString();
					index++;
				}
			}

			return strings;
		}

		private bool hasDuplicates(global::MiroZa.quaviRel.Trading.OrderAction[] domainValues)
		{
			if (domainValues.Length <= 1)
			{
				return false;
			}

			string[] strings = makeArrayOfStringsFromArrayOfDomainValues(domainValues);
			global::System.Array.Sort(strings);
			string current;
			// Seeding with the last string makes the first step compare the sorted array's ends,
			// which match only if all strings are equal.
			string previous = strings[strings.Length - 1];
			{
				int index = 0;
				while (index < strings.Length)
				{
					current = strings[index];
					if (previous == current)
					{
						return true;
					}
					previous = current;
					index++;
				}
			}

			return false;
		}

		private void validataPositionDomain(global::MiroZa.quaviRel.Trading.OrderAction[] values)
		{
			global::System.Collections.Generic.List<object> objects = new global::System.Collections.Generic.List<object>();
			{
				int index = 0;
				while (index < values.Length)
				{
					global::MiroZa.quaviRel.Trading.OrderAction item = values[index];
					objects.Add((object)item);
					index++;
				}
			}

			// Passes the boxed candidate domain and this control's ticket to the shared validator
			// interface.
			m_validator.validatePositionDomain(objects, OrderTicket());
		}

		private global::MiroZa.quaviRel.Trading.IOrderTicket m_orderTicket;
	} // End Of Class - OrderActionOrderTicketControl

	/// <summary>
	/// Control for a date-time field; it differs from the others only in turning elements into text
	/// by their tick count for the duplicate test.
	/// </summary>
	internal class DateTimeOrderTicketControl : global::MiroZa.quaviRel.Trading.IOrderTicketControl, global::MiroZa.quaviRel.Trading.IDateTimeControl, global::Trading.IOrderTicketControlInternal
	{
		/// <summary>
		/// Begins attached, writable, valueless and with an empty Nullable&lt;DateTime&gt; domain.
		/// </summary>
		public DateTimeOrderTicketControl(global::MiroZa.quaviRel.Trading.Internals.TopicField topicField, global::MiroZa.quaviRel.Trading.IOrderTicket orderTicket)
		{
			this.m_topicField = topicField;
			this.m_orderTicket = orderTicket;
			this.m_isReadonly = false;
			this.m_detached = false;
			m_value = null;
			m_domain = new global::System.Nullable<global::System.DateTime>[0];
		}

		public virtual void MarkAsDetached()
		{
			m_detached = true;
		}

		private global::MiroZa.quaviRel.Trading.Internals.TopicField m_topicField;

		public virtual global::MiroZa.quaviRel.Trading.Internals.TopicField Field
		{
			get
			{
				return m_topicField;
			}
		}

		bool global::Trading.IOrderTicketControlInternal.IsReadonly
		{
			get
			{
				return m_isReadonly;
			}
		}

		private bool m_isReadonly;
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

		private bool m_detached;

		/// <summary>
		/// Throws once detached; otherwise boxes each Nullable&lt;DateTime&gt; into the result
		/// array.
		/// </summary>
		public virtual object[] getDomainAsObjects()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			global::System.Collections.Generic.List<object> result = new global::System.Collections.Generic.List<object>(this.m_domain.Length);
			global::System.Nullable<global::System.DateTime>[] items = this.m_domain;
			for (int index = 0; index < items.Length; index++)
			{
				global::System.Nullable<global::System.DateTime> item = items[index];
				result.Add((object)item);
			}
			return result.ToArray();
		}

		public virtual void setControlValue(object value)
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
			this.m_value = value;
		}

		private object m_value;

		/// <summary>
		/// Returns null for a null stored object, the DateTime for a boxed DateTime, and throws
		/// InvalidCastException for anything else.
		/// </summary>
		public virtual global::System.Nullable<global::System.DateTime> Value
		{
			get
			{
				if (m_detached)
					throw new global::System.InvalidOperationException("The control is no longer available.");
				return ((global::System.Nullable<global::System.DateTime>)m_value);
			}
		}

		object global::MiroZa.quaviRel.Trading.IOrderTicketControl.Value
		{
			get
			{
				return m_value;
			}
		}

		private global::System.Nullable<global::System.DateTime>[] m_domain;

		public virtual global::System.Nullable<global::System.DateTime>[] Domain
		{
			get
			{
				// Copies the stored elements into a new array so the caller cannot alter the
				// domain.
				global::System.Collections.Generic.List<global::System.Nullable<global::System.DateTime>> copy = new global::System.Collections.Generic.List<global::System.Nullable<global::System.DateTime>>();
				global::System.Nullable<global::System.DateTime>[] items = this.m_domain;
				for (int index = 0; index < items.Length; index++)
				{
					global::System.Nullable<global::System.DateTime> item = items[index];
					copy.Add(item);
				}
				return copy.ToArray();
			}

			set
			{
				if (value == null)
				{
					throw new global::System.ArgumentNullException("values", "Domain items array cannot be null, use empty array instead.");
				}

				global::System.Collections.Generic.List<global::System.Nullable<global::System.DateTime>> items = new global::System.Collections.Generic.List<global::System.Nullable<global::System.DateTime>>();
				{
					int index = 0;
					while (index < value.Length)
					{
						global::System.Nullable<global::System.DateTime> item = value[index];
						// A null Nullable<DateTime> is rejected here, which is what later lets the
						// duplicate test read item.Value.
						if (item == null || global::System.String.IsNullOrEmpty(item.ToString()))
						{
							throw new global::System.ArgumentNullException("values", "Domain items cannot contain nulls.");
						}

						items.Add(item);
						index++;
					}
				}

				// Runs only after every element has passed the null check above.
				if (hasDuplicates(value))
				{
					throw new global::System.ArgumentException("Domain items must be unique.", "values");
				}

				if (this.Field.Attribute.Id == "position-id")
				{
					validataPositionDomain(value);
				}

				this.m_domain = items.ToArray();
			}
		}

		public global::MiroZa.quaviRel.Trading.IOrderTicket OrderTicket()
		{
			return m_orderTicket;
		}

		private void CheckAttached()
		{
			if (m_detached)
				throw new global::System.InvalidOperationException("The control is no longer available.");
		}

		private global::Trading.IDomainsValidator m_validator;

		public void SetDomainsValidator(global::Trading.IDomainsValidator validator)
		{
			m_validator = validator;
		}

		private string[] makeArrayOfStringsFromArrayOfDomainValues(global::System.Nullable<global::System.DateTime>[] domainValues)
		{
			int length = domainValues.Length;
			string[] strings = new string[length];
			{
				int index = 0;
				while (index < length)
				{
					global::System.Nullable<global::System.DateTime> item = domainValues[index];
					// Compares by Ticks written with the invariant culture, so the text does not
					// depend on the current culture, and two values with equal ticks but different
					// Kind count as duplicates. item.Value cannot throw here because the setter
					// rejects null items before hasDuplicates is called.
					strings[index] = item.Value.Ticks.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
					index++;
				}
			}

			return strings;
		}

		private bool hasDuplicates(global::System.Nullable<global::System.DateTime>[] domainValues)
		{
			if (domainValues.Length <= 1)
			{
				return false;
			}

			string[] strings = makeArrayOfStringsFromArrayOfDomainValues(domainValues);
			// Sorting the tick strings groups equal instants next to each other for the neighbour
			// scan.
			global::System.Array.Sort(strings);
			string current;
			string previous = strings[strings.Length - 1];
			{
				int index = 0;
				while (index < strings.Length)
				{
					current = strings[index];
					if (previous == current)
					{
						return true;
					}
					previous = current;
					index++;
				}
			}

			return false;
		}

		private void validataPositionDomain(global::System.Nullable<global::System.DateTime>[] values)
		{
			global::System.Collections.Generic.List<object> objects = new global::System.Collections.Generic.List<object>();
			{
				int index = 0;
				while (index < values.Length)
				{
					global::System.Nullable<global::System.DateTime> item = values[index];
					objects.Add((object)item);
					index++;
				}
			}

			// Hands the boxed candidates and the owning ticket to the validator set through
			// SetDomainsValidator; this call needs that validator to be set.
			m_validator.validatePositionDomain(objects, OrderTicket());
		}

		private global::MiroZa.quaviRel.Trading.IOrderTicket m_orderTicket;
	} // End Of Class - DateTimeOrderTicketControl
} // End of namespace Trading
