/*
 * Positions storage of a managed PAMM account (kind "38"): such an account is traded by its
 * manager, so it holds no positions of its own and never adds one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BranoVex
{
    internal sealed class ManagedPAMMAccountPositionsStorage : IPositionsStorageInternal
    {
        public event EventHandler<PositionAddedEventArgs> PositionAdded { add { } remove { } }

        public ReadOnlyCollection<IPosition> Positions
        {
            get { return new List<IPosition>().AsReadOnly(); }
        }

        public void Dispose()
        {
        }
    }
}
