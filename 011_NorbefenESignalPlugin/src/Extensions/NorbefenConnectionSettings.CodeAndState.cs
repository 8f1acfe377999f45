/*
 * Adds two plain string properties, Code and State, to the connection settings.
 */
using System;
using MiroZa.quaviRel.Trading;

namespace Norbefen.ESignal.Plugin.Extensions
{
    public sealed partial class NorbefenConnectionSettings : ConnectionSettings
    {
        public string Code { get; set; }
        public string State { get; set; }
    }
}
