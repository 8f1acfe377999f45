/*
 * Adds login, password and connection name to the host's connection settings; IsValid holds only
 * when all three are non-null and non-empty, and AccountLocker hashes these same values.
 */
namespace VelraNor
{
    // Derive from the default ConnectionSettings 
    // and adding new properties if needed
    public class ConnectionSettings : MiroZa.quaviRel.Trading.ConnectionSettings
    {
        public string Login { get; set; }
        public string Password { get; set; }
        public string CurrentConnection { get; set; }

        internal bool IsValid
        {
            get 
            { 
                return !string.IsNullOrEmpty(Login)
                    && !string.IsNullOrEmpty(Password)
                    && !string.IsNullOrEmpty(CurrentConnection); 
            }
        }
    }
}
