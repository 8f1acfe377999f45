/*
 * Empty abstract base for connection settings. Its protected constructor lets only subclasses
 * create instances.
 */
using MiroZa.quaviRel.Trading.Internals;

namespace MiroZa.quaviRel.Trading
{
    public abstract class ConnectionSettings
    {
        protected ConnectionSettings()
        {
        }
    }
}
