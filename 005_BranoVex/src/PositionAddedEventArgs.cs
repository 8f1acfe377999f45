/*
 * Carries the position that has just been added.
 */
using System;

namespace BranoVex
{
    public class PositionAddedEventArgs : EventArgs
    {
        public IPosition Position { get; set; }
    }
}
