/*
 * Checks the multileg order actions an add-in declares against whether it supports multileg
 * orders, and throws a validation exception at the first broken rule. With support, the list must
 * be non-empty, each value must be a defined OrderAction and no value may repeat. Without support,
 * the list must be empty.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;

namespace Trading
{
    internal sealed class OrderActionsValidator
    {
        /// <summary>
        /// The private constructor keeps the class from being created, so it is used only through
        /// its static method.
        /// </summary>
        private OrderActionsValidator()
        {
        }

        public static void EnsureValid(OrderAction[] orderActions, [MarshalAs(UnmanagedType.U1)] bool supportsMultilegOrders)
        {
            Debug.Assert(null != orderActions);

            if(supportsMultilegOrders)
            {
                if(0 == orderActions.Length)
                {
                    throw new SupportedMultilegOrderActionsValidationException("List of supported multileg order actions cannot be empty for add-in which supports multileg orders");
                }

                // Holds the values accepted so far. For example, {Buy, Sell, Buy} accepts Buy and
                // Sell, then throws on the second Buy.
                var enumerationValues = new System.Collections.Generic.List<OrderAction>(0);

                for (int i = 0, e = orderActions.Length; i < e; ++i)
				{
                    var value = orderActions[i];

                    // Enum.IsDefined rejects integers cast to OrderAction that match no declared
                    // member, so such a value fails before the duplicate check.
                    if (!Enum.IsDefined(typeof(OrderAction), value))
                    {
                        throw new SupportedMultilegOrderActionsValidationException("List of supported multileg order actions contains invalid value");
                    }

                    if (enumerationValues.Contains(value))
                    {
                        throw new SupportedMultilegOrderActionsValidationException("List of supported multileg order actions contains duplicates");
                    }

                    enumerationValues.Add(value);
				}
            }
            else
            {
                // Any entry at all fails here, whether or not it is a valid action.
                if (0 < orderActions.Length)
                {
                    throw new SupportedMultilegOrderActionsValidationException("List of supported multileg order actions must be empty for add-in which doesn't support multileg orders");
                }
            }
        }
    }
}
