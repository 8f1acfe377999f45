using System.Collections.Generic;
using MiroZa.quaviRel.Trading;

namespace Trading
{
    /// <summary>
    /// Keeps what the host learns from the records a plug-in sends: the names of its accounts and the
    /// ids of its positions.
    /// </summary>
    internal sealed class PluginDataValidator
    {
        private readonly List<string> m_accountNames = new List<string>();
        private readonly HashSet<string> m_positionIds = new HashSet<string>();

        public ICollection<string> PositionIds
        {
            get { lock (m_positionIds) return new List<string>(m_positionIds); }
        }

        public void AddPosition(PositionData value)
        {
            lock (m_positionIds) m_positionIds.Add(value.Id);
        }

        public string[] AccountNames
        {
            get { lock (m_accountNames) return m_accountNames.ToArray(); }
        }

        public void AddAccount(AccountData value)
        {
            lock (m_accountNames)
            {
                if (!m_accountNames.Contains(value.Id))
                    m_accountNames.Add(value.Id);
            }
        }
    }
}
