/*
 * Carries the position whose fields Update has just recomputed.
 */
using System;

namespace BranoVex
{
    public class PositionChangedEventArgs : EventArgs
    {
        public IPosition Position { get; set; }
    }
}
