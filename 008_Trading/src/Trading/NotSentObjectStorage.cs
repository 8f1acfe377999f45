/*
 * Holds records for each topic until the host can forward them, and notes whether that topic's
 * end-of-snapshot arrived while the records were held. Add and EndSnapshot create a topic's entry
 * on demand. SendAllOfType replays the held records through the caller's sender and removes the
 * entry. If the snapshot had ended, it then calls the snapshot sender, so the end signal always
 * follows its records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;

namespace Trading
{
    class NotSentObjectStorage
    {
        class Data
        {
            bool m_snapshot = false;
            public virtual bool Snapshot
			{
				[return: MarshalAs(UnmanagedType.U1)]get{return m_snapshot;}
				[param: MarshalAs(UnmanagedType.U1)]set{m_snapshot = value;}
			}
			
            List<IRecordData> m_objects = new List<IRecordData>();
            public virtual List<IRecordData> Objects
			{
				get{return m_objects;}
				set{m_objects = value;}
			}
        }

        PluginHostImpl m_host;
		Dictionary<Topic.ID, Data> m_objects;
		public NotSentObjectStorage(PluginHostImpl host)
        {
            m_host = host;
			m_objects = new Dictionary<Topic.ID, Data>();
        }

		public void Add(Topic.ID topic, IRecordData value)
        {
			if (m_objects.ContainsKey(topic) == false)
				m_objects.Add(topic, new NotSentObjectStorage.Data());

			m_objects[topic].Objects.Add(value);
        }

		public void EndSnapshot(Topic.ID topic)
		{
			if (m_objects.ContainsKey(topic) == false)
				m_objects.Add(topic, new NotSentObjectStorage.Data());
			
			m_objects[topic].Snapshot = true;
		}

		/// <summary>
		/// Returns the live list for a known topic, or a new empty list otherwise, so callers never
		/// receive null.
		/// </summary>
		public List<IRecordData> GetObjects(Topic.ID topic)
        {
			if (m_objects.ContainsKey(topic))
				return m_objects[topic].Objects;

			return new List<IRecordData>();
        }

		public void SendAllOfType<T>(Topic.ID topic, Action<T> dataSender, Action snapshotSender)
		{
			// Each item is cast to T, so the caller must pass the type that was stored under this
			// topic.
			foreach (IRecordData item in GetObjects(topic))
				dataSender((T)item);

			if (m_objects.ContainsKey(topic))
			{
				bool snapshot = m_objects[topic].Snapshot;
				m_objects.Remove(topic);

				if (snapshot)
					snapshotSender();
			}
		}

        public void Clear()
        {
			// Replaces the dictionary, which drops every held record and every snapshot flag for
			// all topics.
			m_objects = new Dictionary<Topic.ID, Data>();
        }
    }
}
