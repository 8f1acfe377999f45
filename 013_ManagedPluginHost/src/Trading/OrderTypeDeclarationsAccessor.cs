/*
 * Wraps a fixed array of order type declarations and answers lookups in both directions: from an
 * order type value to its declaration or display name, from a display name back to the value, and
 * from a standard type to its declaration. The four standard declarations are found once in the
 * constructor and cached, so the Is...OrderType checks do no scanning. Every scan returns the
 * first match in array order. EnsureValid is a separate static check that rejects null, empty or
 * duplicated lists, and the constructor does not run it.
 */
using System;
using System.Collections.Generic;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;
using System.Runtime.InteropServices;

namespace Trading
{
    public sealed class OrderTypeDeclarationsAccessor
    {
        /// <summary>
        /// The array is kept by reference and must not be null, since each lookup enumerates it. A
        /// standard type with no declaration leaves its cached field null.
        /// </summary>
        public OrderTypeDeclarationsAccessor(OrderTypeDeclaration[] orderTypeDeclarations)
        {
            m_orderTypeDeclarations = orderTypeDeclarations;
            m_marketOrderType = FindOrderTypeDeclarationByStandardType(StandardOrderType.Market);
            m_limitOrderType = FindOrderTypeDeclarationByStandardType(StandardOrderType.Limit);
            m_stopOrderType = FindOrderTypeDeclarationByStandardType(StandardOrderType.Stop);
            m_stopLimitOrderType = FindOrderTypeDeclarationByStandardType(StandardOrderType.StopLimit);
        }

        /// <summary>
        /// U1 marshaling returns the Boolean as a single byte to native callers. The method returns
        /// false when no declaration has the Market standard type; otherwise it compares that
        /// declaration's user type with the value under the AreOrderTypesEqual rules.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsMarketOrderType(OrderType value)
        {
            var orderTypeDeclaration = m_marketOrderType;
            return orderTypeDeclaration != null && AreOrderTypesEqual(orderTypeDeclaration.UserType, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsLimitOrderType(OrderType value)
        {
            var orderTypeDeclaration = m_limitOrderType;
            return orderTypeDeclaration != null && AreOrderTypesEqual(orderTypeDeclaration.UserType, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsStopOrderType(OrderType value)
        {
            var orderTypeDeclaration = m_stopOrderType;
            return orderTypeDeclaration != null && AreOrderTypesEqual(orderTypeDeclaration.UserType, value);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsStopLimitOrderType(OrderType value)
        {
            var orderTypeDeclaration = m_stopLimitOrderType;
            return orderTypeDeclaration != null && AreOrderTypesEqual(orderTypeDeclaration.UserType, value);
        }

        /// <summary>
        /// Throws DataValidationException when no declaration matches, so callers get either a
        /// display name or an exception, never null.
        /// </summary>
        public String ConvertOrderTypeToString(OrderType value)
        {
            var declaration = FindOrderTypeDeclarationByReference(value);
            if (declaration == null)
            {
                throw new DataValidationException(String.Format("Unsupported order type: {0}.", value.Value));
            }

            return declaration.DisplayName;
        }

        /// <summary>
        /// Matching is exact, case-sensitive string equality: for example, a declaration named
        /// "Limit" is not found by "limit".
        /// </summary>
        public OrderType ConvertOrderTypeFromString(String value)
        {
            var orderTypeDeclaration = FindOrderTypeDeclarationByDisplayName(value);
            if (orderTypeDeclaration == null)
            {
                throw new DataValidationException(String.Format("Unsupported order type: {0}.", value));
            }

            return orderTypeDeclaration.UserType;
        }

        /// <summary>
        /// Scans the array again rather than using the cached fields. It returns String.Empty
        /// instead of throwing when the standard type is not declared.
        /// </summary>
        public String GetDisplayNameForStandardTypeOrEmpty(StandardOrderType value)
        {
            var orderTypeDeclaration = FindOrderTypeDeclarationByStandardType(value);
            return orderTypeDeclaration != null
                       ? orderTypeDeclaration.DisplayName
                       : String.Empty;
        }

        /// <summary>
        /// Returns null when nothing matches; two invalid order types count as a match.
        /// </summary>
        public OrderTypeDeclaration FindOrderTypeDeclarationByReference(OrderType value)
        {
            foreach (var i in m_orderTypeDeclarations)
            {
                if (AreOrderTypesEqual(i.UserType, value))
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// Makes one pass over the array, keyed by display name, user type and standard type, and
        /// the first repeat throws SupportedOrderTypesValidationException. For example, two
        /// declarations that both have Type Limit fail at the second one.
        /// </summary>
        public static void EnsureValid(OrderTypeDeclaration[] orderTypeDeclarations)
        {
            if (orderTypeDeclarations == null)
            {
                throw new SupportedOrderTypesValidationException("List of supported order types cannot be null");
            }

            if (orderTypeDeclarations.Length == 0)
            {
                throw new SupportedOrderTypesValidationException("List of supported order types cannot be empty");
            }

            var displayNames = new Dictionary<String, OrderTypeDeclaration>();
            var userTypes = new Dictionary<OrderType, OrderTypeDeclaration>();
            var standardTypes = new Dictionary<StandardOrderType, OrderTypeDeclaration>();

            for (var i = 0; i < orderTypeDeclarations.Length; i++)
            {
                var declaration = orderTypeDeclarations[i];

                if (displayNames.ContainsKey(declaration.DisplayName))
                {
                    throw new SupportedOrderTypesValidationException("Display names must be unique between all supported order types");
                }

                displayNames.Add(declaration.DisplayName, declaration);

                if (userTypes.ContainsKey(declaration.UserType))
                {
                    throw new SupportedOrderTypesValidationException("User-defined order type values must be unique between all order types");
                }

                userTypes.Add(declaration.UserType, declaration);

                // Any number of declarations without a standard type are allowed, and they skip
                // this check.
                if (declaration.Type != null)
                {
                    if (standardTypes.ContainsKey(declaration.Type.Value))
                    {
                        throw new SupportedOrderTypesValidationException(String.Format("Standard order type {0} is met more than once when validating supported order types", declaration.Type.Value));
                    }

                    standardTypes.Add(declaration.Type.Value, declaration);
                }
            }
        }

        /// <summary>
        /// Two invalid values are equal and a valid and an invalid value are not. Two valid values
        /// compare their Value with Object.Equals, which also handles null Values.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static Boolean AreOrderTypesEqual(OrderType left, OrderType right)
        {
            if (!left.IsValid && !right.IsValid)
            {
                return true;
            }

            return left.IsValid && right.IsValid && Object.Equals(left.Value, right.Value);
        }

        private OrderTypeDeclaration FindOrderTypeDeclarationByStandardType(StandardOrderType value)
        {
            foreach (var i in m_orderTypeDeclarations)
            {
                if (i.Type != null && i.Type.Value == value)
                {
                    return i;
                }
            }

            return null;
        }

        private OrderTypeDeclaration FindOrderTypeDeclarationByDisplayName(String value)
        {
            foreach (var i in m_orderTypeDeclarations)
            {
                if (i.DisplayName == value)
                {
                    return i;
                }
            }

            return null;
        }

        private OrderTypeDeclaration[] m_orderTypeDeclarations;
        /// <summary>
        /// Cached first declaration for each standard type, or null when the array has none.
        /// </summary>
        private OrderTypeDeclaration m_marketOrderType;
        private OrderTypeDeclaration m_limitOrderType;
        private OrderTypeDeclaration m_stopOrderType;
        private OrderTypeDeclaration m_stopLimitOrderType;
    }
}
