using System;
using System.Diagnostics;

namespace Trading
{
    [DebuggerDisplay("{Symbol}")]
    internal class InputSymbolImpl : MiroZa.quaviRel.Trading.IInputSymbol
    {
        public unsafe InputSymbolImpl(InputSymbol* symbol)
        {
            m_disposed = false;

            m_symbol = symbol->bsSymbol == null ? null : new string((char*)symbol->bsSymbol);

            if (null != symbol->pEsSymbol)
            {
                m_velleMexSymbol = new VelleMexSymbolImpl(symbol);
            }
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
        private VelleMexSymbolImpl m_velleMexSymbol;
        private bool m_disposed;
    }
}
