/*
 * Wrapper around an arbitrary order-type value. default(OrderType) has a null Value, so it is
 * invalid and prints as an empty string.
 */
using System;

namespace MiroZa.quaviRel.Trading
{
    public struct OrderType
    {
        public object Value { get; private set; }
        public bool IsValid { get { return this.Value != null; } }

        public OrderType(object Value)
            : this()
        {
            // Only this constructor sets Value, and it rejects null.
            if (Value == null)
                throw new ArgumentNullException("Value");

            this.Value = Value;
        }

        public override string ToString()
        {
            if (!IsValid)
                return string.Empty;

            return Value.ToString();
        }
    }
}
