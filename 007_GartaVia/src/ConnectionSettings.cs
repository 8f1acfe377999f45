/*
 * Connection settings of this plug-in; IsValid holds only when login, password and server are
 * non-empty and the port lies from 1 to 65535, so a port left at 0 fails.
 */
namespace GartaVia
{
    public class ConnectionSettings : MiroZa.quaviRel.Trading.ConnectionSettings
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }

        internal bool IsValid
        {
            get
            {
                return !string.IsNullOrEmpty(Login)
                    && !string.IsNullOrEmpty(Password)
                    && !string.IsNullOrEmpty(Server)
                    && Port > 0 && Port <= 65535;
            }
        }
    }
}
