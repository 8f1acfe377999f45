using System;

namespace BranoVex
{
    /// <summary>
    /// A positions storage that its Account disposes together with itself.
    /// </summary>
    internal interface IPositionsStorageInternal : IPositionsStorage, IDisposable
    {
    }
}
