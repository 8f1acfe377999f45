/*
 * Allows one live connection per login, password and connection name by owning a named system
 * mutex whose name is a hash of those values. The constructor takes ownership or throws; Dispose
 * releases and then closes it, and release only works on the owning thread.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace VelraNor
{
    internal sealed class AccountLocker : IDisposable
    {
        private readonly Mutex mutex;

        public AccountLocker(ConnectionSettings connectionSettings)
        {
            bool isNew;
            // With initiallyOwned true, a new name is owned at once; an existing name sets isNew
            // to false, and the handle is closed before throwing.
            mutex = new Mutex(true, SettingsHash(connectionSettings), out isNew);
            if (!isNew)
            {
                mutex.Dispose();
                throw new InvalidOperationException("A live broker connection with the same credentials exists. " +
                                                    "Please, disconnect the other broker connection prior to proceed.");
            }
        }

        public void Dispose()
        {
            // Released first: under Mono a named mutex closed while owned keeps its name taken.
            mutex.ReleaseMutex();
            mutex.Dispose();
        }

        private static string SettingsHash(ConnectionSettings connectionSettings)
        {
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(connectionSettings.Login,
                                                               connectionSettings.Password,
                                                               connectionSettings.CurrentConnection));
            byte[] hash = SHA512.Create().ComputeHash(data);
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
        }
    }
}
