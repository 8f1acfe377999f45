using System;
using MiroZa.quaviRel.Trading;

namespace Norbefen.ESignal.Plugin.Extensions
{
    public sealed class NorbefenConnectionSettings : ConnectionSettings
    {
        public string Code { get; set; }
        public string AccessToken { get; set; }
        public string State { get; set; }
        public string Scope { get; set; }
        public DateTime IssuedAt { get; set; }
        public int ExpiresIn { get; set; }
    }
}
