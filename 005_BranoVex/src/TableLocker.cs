/*
 * Holds the session's table updates back while the tables are read, so an enumeration sees one
 * consistent state. Dispose lets the updates go on.
 */
using System;
using fxcore2;

namespace BranoVex
{
    internal sealed class TableLocker : IDisposable
    {
        private readonly O2GTableManager tableManager;

        public TableLocker(O2GSession session)
        {
            tableManager = session.getTableManager();
            tableManager.lockUpdates();
        }

        public void Dispose()
        {
            tableManager.unlockUpdates();
        }
    }
}
