/*
 * Holds a user's full name and ID together with the list of their accounts.
 */
using System.Collections.Generic;

namespace Norbefen.ESignal.Plugin.Models
{
    public class NorbefenUserProfile
    {
        public string FullName { get; set; }
        public string UserID { get; set; }
        public List<NorbefenAccount> Accounts { get; set; }
    }
}
