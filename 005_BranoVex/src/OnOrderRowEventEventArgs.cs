/*
 * Internal event argument carrying one row of the API's order table.
 */
using System;
using fxcore2;

namespace BranoVex
{
    internal class OnOrderRowEventEventArgs : EventArgs
    {
        public O2GOrderTableRow Row { get; set; }
    }
}
