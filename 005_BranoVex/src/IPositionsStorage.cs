/*
 * Contract for a read-only position list with an event for each added position.
 */
using System;
using System.Collections.ObjectModel;

namespace BranoVex
{
    public interface IPositionsStorage
    {
        event EventHandler<PositionAddedEventArgs> PositionAdded;
        ReadOnlyCollection<IPosition> Positions { get; }
    }
}
