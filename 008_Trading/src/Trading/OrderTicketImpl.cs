/*
 * Builds the order ticket a plug-in edits. The constructor creates one control per topic field
 * whose id is listed in inputs, picking the control class from the field's property type. It seeds
 * each control from the order record and registers the ticket as that control's domains validator.
 * The named properties look controls up by fixed field ids. Detach then reads back each control's
 * domain and read-only flag and marks the control detached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;

namespace Trading
{
    /// <summary>
    /// What the host needs of every control of an order ticket besides the plug-in's view of it.
    /// </summary>
    internal interface IOrderTicketControlInternal
    {
        bool IsReadonly { get; }
        void MarkAsDetached();
        /// <summary>
        /// Exposes the domain as plain objects, so Detach can collect it without knowing the
        /// control's value type.
        /// </summary>
        object[] getDomainAsObjects();
        void setControlValue(object value);
        void SetDomainsValidator(IDomainsValidator validator);
    }

    /// <summary>
    /// Checks the domains that the plug-in sets on an order ticket.
    /// </summary>
    internal interface IDomainsValidator
    {
        void validatePositionDomain(List<object> domain, IOrderTicket orderTicket);
    }

    /// <summary>
    /// A control of a custom field, or of a standard field of no specific control type.
    /// </summary>
    internal interface ICustomControl : IOrderTicketControl
    {
        object[] Domain { get; set; }
    }

    internal class TextOrderTicketControl : TopicOrderTicketControl, ITextControl
    {
        public TextOrderTicketControl(TopicField topicField, IOrderTicket orderTicket) : base(topicField, orderTicket) { }
        /// <summary>
        /// A direct cast: null stays null, and any non-string value throws InvalidCastException.
        /// </summary>
        string ITextControl.Value { get { return (string)Value; } }
        /// <summary>
        /// Cast&lt;string&gt; throws on any non-string element, while the setter stores the string
        /// array itself as the object domain through array covariance.
        /// </summary>
        string[] ITextControl.Domain { get { return Domain.Cast<string>().ToArray(); } set { Domain = value; } }
    }

    internal class OrderTypeOrderTicketControl : TopicOrderTicketControl, IOrderTypeControl
    {
        public OrderTypeOrderTicketControl(TopicField topicField, IOrderTicket orderTicket) : base(topicField, orderTicket) { }
        /// <summary>
        /// A missing value reads as a newly constructed OrderType instead of failing on the cast.
        /// </summary>
        OrderType IOrderTypeControl.Value { get { return Value == null ? new OrderType() : (OrderType)Value; } }
        /// <summary>
        /// The setter copies the elements into a new object array and keeps null as null.
        /// </summary>
        OrderType[] IOrderTypeControl.Domain { get { return Domain.Cast<OrderType>().ToArray(); } set { Domain = value == null ? null : value.Cast<object>().ToArray(); } }
    }

    internal class PriceOrderTicketControl : TopicOrderTicketControl, IPriceControl
    {
        public PriceOrderTicketControl(TopicField topicField, IOrderTicket orderTicket) : base(topicField, orderTicket) { }
        /// <summary>
        /// Casting to double? yields null for a missing value and unboxes a stored double.
        /// </summary>
        double? IPriceControl.Value { get { return (double?)Value; } }
    }

    /// <summary>
    /// The order ticket handed to the plug-in's UpdateControls: a control for each order input field,
    /// valued from the order record. Detach collects the domains and read-only flags the plug-in set.
    /// </summary>
    internal class OrderTicketImpl : IOrderTicket, IDomainsValidator
    {
        /// <summary>
        /// Keyed by the field's attribute id; a later field with the same id would replace the
        /// earlier control.
        /// </summary>
        private readonly Dictionary<string, IOrderTicketControl> m_controls = new Dictionary<string, IOrderTicketControl>();
        private readonly PluginDataConverter m_converter;
        private readonly PluginDataValidator m_validator;

        public OrderTicketImpl(OrderTicketMode mode, TopicObject orderTopic, IEnumerable<string> inputs,
            ApplicationSideRecordData orderData, PluginDataConverter converter, PluginDataValidator validator)
        {
            Mode = mode;
            m_converter = converter;
            m_validator = validator;
            // Symbol is null when the record holds no symbol value.
            Symbol = orderData.HasValue("symbol") ? (string)orderData["symbol"] : null;
            // Only fields whose id appears in inputs get a control, taken in the topic's field
            // order.
            foreach (TopicField field in orderTopic.Fields.Where(field => inputs.Contains(field.Attribute.Id)))
            {
                IOrderTicketControl control = CreateControl(field);
                var internalControl = (IOrderTicketControlInternal)control;
                internalControl.SetDomainsValidator(this);
                string id = field.Attribute.Id;
                if (orderData.HasValue(id))
                {
                    object value = orderData[id];
                    // An order type stored as text is converted to OrderType before it is set,
                    // mirroring the string conversion in Detach; other values pass unchanged.
                    internalControl.setControlValue(id == "type" && value is string ? converter.ConvertOrderTypeFromString((string)value) : value);
                }
                m_controls[id] = control;
            }
        }

        public OrderTicketMode Mode { get; private set; }
        public string Symbol { get; private set; }
        /// <summary>
        /// Each of these returns null when its field id was not among the inputs, and throws
        /// InvalidCastException if the control built for that id has a different class.
        /// </summary>
        public ITextControl Account { get { return (ITextControl)GetCustomControl("account"); } }
        public IOrderTypeControl Type { get { return (IOrderTypeControl)GetCustomControl("type"); } }
        public IOrderActionControl Action { get { return (IOrderActionControl)GetCustomControl("action"); } }
        public IIntegerNumberControl Quantity { get { return (IIntegerNumberControl)GetCustomControl("quantity"); } }
        public IPriceControl LimitPrice { get { return (IPriceControl)GetCustomControl("limit-price"); } }
        public IPriceControl StopPrice { get { return (IPriceControl)GetCustomControl("stop-price"); } }
        public IOrderExpiryControl Expiry { get { return (IOrderExpiryControl)GetCustomControl("expiry"); } }
        public IDateTimeControl GoodTillDate { get { return (IDateTimeControl)GetCustomControl("good-till-date"); } }
        public ITextControl Position { get { return (ITextControl)GetCustomControl("position-id"); } }

        /// <summary>
        /// Returns null rather than throwing for an id with no control.
        /// </summary>
        public IOrderTicketControl GetCustomControl(string FieldId)
        {
            IOrderTicketControl control;
            return m_controls.TryGetValue(FieldId, out control) ? control : null;
        }

        public void validatePositionDomain(List<object> domain, IOrderTicket orderTicket)
        {
            // Compares each entry by its string form against the validator's known position ids;
            // the first unknown one throws ArgumentException, so an empty domain always passes.
            foreach (object position in domain)
            {
                if (!m_validator.PositionIds.Contains(position.ToString()))
                    throw new ArgumentException(string.Format("Position '{0}' is unknown.", position), "values");
            }
        }

        /// <summary>
        /// Ends the plug-in's use of the ticket and returns the domains and read-only flags it set.
        /// </summary>
        public DomainsAndReadonly Detach()
        {
            var result = new DomainsAndReadonly();
            foreach (KeyValuePair<string, IOrderTicketControl> pair in m_controls)
            {
                var control = (IOrderTicketControlInternal)pair.Value;
                object[] domain = control.getDomainAsObjects();
                // The type domain is turned back into strings so the result carries the same text
                // form the order record uses.
                result.SetDomain(pair.Key, pair.Key == "type" ? m_converter.ConvertOrderTypeDomainToStrings(domain) : domain);
                result.SetReadonly(pair.Key, control.IsReadonly);
                // Marked detached only after its domain and flag have been read.
                control.MarkAsDetached();
            }
            return result;
        }

        private IOrderTicketControl CreateControl(TopicField field)
        {
            // A nullable property maps to its underlying type, so int? gets the same integer
            // control as int.
            Type type = Nullable.GetUnderlyingType(field.PropertyType) ?? field.PropertyType;
            if (type == typeof(int))
                return new IntegerOrderTicketControl(field, this);
            if (type == typeof(double))
                return new PriceOrderTicketControl(field, this);
            if (type == typeof(DateTime))
                return new DateTimeOrderTicketControl(field, this);
            if (type == typeof(OrderExpiry))
                return new OrderExpiryOrderTicketControl(field, this);
            if (type == typeof(OrderAction))
                return new OrderActionOrderTicketControl(field, this);
            if (type == typeof(OrderType))
                return new OrderTypeOrderTicketControl(field, this);
            if (type == typeof(string))
                return new TextOrderTicketControl(field, this);
            // Any other property type falls back to the generic topic control.
            return new TopicOrderTicketControl(field, this);
        }
    }
}
