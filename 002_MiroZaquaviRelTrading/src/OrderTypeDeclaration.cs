/*
 * Declares an order type through a display name and a user type, optionally tied to a standard
 * type. The constructors that take a standard type chain to the three-argument one, and every path
 * rejects a null or empty display name.
 */
using System;

namespace MiroZa.quaviRel.Trading
{
    public sealed class OrderTypeDeclaration
    {
        public StandardOrderType? Type { get; private set; }
        public OrderType UserType { get; private set; }
        public string DisplayName { get; private set; }

        /// <summary>
        /// Via the two-argument form, the display name defaults to the enum name and the user type
        /// to an OrderType that wraps the enum value.
        /// </summary>
        public OrderTypeDeclaration(StandardOrderType Type)
            : this(Type, Type.ToString())
        {
            this.Type = Type;
        }

        public OrderTypeDeclaration(StandardOrderType Type, string DisplayName)
            : this(Type, DisplayName, new OrderType(Type))
        { }

        public OrderTypeDeclaration(StandardOrderType Type, OrderType UserType)
            : this(Type, Type.ToString(), UserType)
        { }

        public OrderTypeDeclaration(StandardOrderType Type, string DisplayName, OrderType UserType)
        {
            if (string.IsNullOrEmpty(DisplayName))
                throw new ArgumentException("Display name cannot be empty string.", "DisplayName");

            this.Type = Type;
            this.DisplayName = DisplayName;
            this.UserType = UserType;
        }

        /// <summary>
        /// Custom-only form, so Type stays null.
        /// </summary>
        public OrderTypeDeclaration(string DisplayName, OrderType UserType)
        {
            if (string.IsNullOrEmpty(DisplayName))
                throw new ArgumentException("Display name cannot be empty string.", "DisplayName");

            this.DisplayName = DisplayName;
            this.UserType = UserType;
        }
    }
}
