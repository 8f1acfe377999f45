/*
 * Event argument that carries the Account whose fields were just refreshed.
 */
using System;

namespace BranoVex
{
    public class AccountChangedEventArgs : EventArgs
    {
        public Account Account { get; set; }
    }
}
