/*
 * Wraps a user-entered symbol for use within a mapping call. It keeps the original input text and
 * a companion symbol object built from the same input. Once MarkAsDisposed runs, both getters
 * throw, and the companion is marked as well, so neither object works afterwards.
 */
using System;
using System.Diagnostics;

namespace Trading
{
    [DebuggerDisplay("{Symbol}")]
    internal class InputSymbolImpl : MiroZa.quaviRel.Trading.IInputSymbol
    {
        public InputSymbolImpl(ManagedPluginHost.TestUserInput symbol)
        {
            m_disposed = false;

            m_symbol = symbol.OriginalUserInput;
            m_velleMexSymbol = new ESignalSymbolImpl(symbol);
        }

        public void MarkAsDisposed()
        {
            m_disposed = true;

            if (null != m_velleMexSymbol)
            {
                m_velleMexSymbol.MarkAsDisposed();
            }
        }

        public virtual string Symbol
        {
            get
            {
                // Checks disposal first, so a reference kept after the mapping call throws instead
                // of returning the saved text.
                if (m_disposed)
                {
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                }

                return m_symbol;
            }
        }

        public virtual MiroZa.quaviRel.Trading.IVelleMexSymbol VelleMexSymbol
        {
            get
            {
                if (m_disposed)
                {
                    throw new InvalidOperationException("Object should not be used outside the scope of MapSymbolFrom method.");
                }

                return m_velleMexSymbol;
            }
        }

        private string m_symbol;
        private ESignalSymbolImpl m_velleMexSymbol;
        private bool m_disposed;
    }
}
