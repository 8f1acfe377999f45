/*
 * Adds user, password and system fields to the platform connection settings. isValid holds only
 * when all three are neither null nor empty.
 */
using MiroZa.quaviRel.Trading;

namespace TalnoDor
{
    class ConnectionSettings : MiroZa.quaviRel.Trading.ConnectionSettings
    {
        public string user { get; set; }
        public string password { get; set; }
        public string system { get; set; }

        internal bool isValid
        {
            get { return !string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(system); }
        }
    }
}
