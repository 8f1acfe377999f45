#define DEBUG
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Exceptions;
using MiroZa.quaviRel.Trading.Internals;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ManagedPluginHost
{
    class NativePluginResponseProcessor : IDataRequestSink
    {
        public class DataResponse
        {
            #region Construction
            public DataResponse(PluginTopic topic, Object data)
            {
                m_topic = topic;
                m_data = data;
            }

            public DataResponse(PluginTopic topic)
            {
                m_topic = topic;
            }
            #endregion

            #region Public members
            public bool IsSnapshot
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get
                {
                    return m_data == null;
                }
            }

            public Object Data
            {
                get { return m_data; }
            }

            public PluginTopic Topic
            {
                get { return m_topic; }
            }
            #endregion
            #region Private members
            private object m_data;
            private PluginTopic m_topic;
            #endregion
        }

        #region Construction
        public NativePluginResponseProcessor(Trading.ApplicationSideDataConverter converter)
        {
            m_converter = converter;
            m_dataResponses = new List<DataResponse>();
        }
        #endregion

        #region IDataRequestSink Members
#if NATIVE
        unsafe public virtual void OnRecord(PluginTopic topic, tagVARIANT* fields, int count)
        {
            object item = null;
            try
            {
                item = Convert(topic, fields, count);
            }
            catch (DataValidationException)
            {
                throw;
            }
            catch (Exception exception)
            {
                string discription = exception.ToString();
                Debug.Fail(string.Format("Unhandled exception occurred in TestRunner application while handling incoming data. Please contact developers. Error:\r\n\r\n{0}.", discription));
            }
            if (item != null)
            {
                lock (m_dataResponses)
                {
                    m_dataResponses.Add(new DataResponse(topic, item));
                }
            }
        }
#endif
        public virtual void OnRecord(PluginTopic topic, IRecordData record)
        {
            Module1.WriteLogLines(Module1.AppendRecordData(new List<string>(), record));
            object item = Convert(topic, record);
            if (item != null)
            {
                lock (m_dataResponses)
                {
                    m_dataResponses.Add(new DataResponse(topic, item));
                }
            }
        }

        public virtual void OnEndSnapshot(PluginTopic topic)
        {
            lock (m_dataResponses)
            {
                m_dataResponses.Add(new DataResponse(topic));
            }   
        }
        #endregion

        #region Public members
        public DataResponse PopResponse()
        {
            DataResponse response = null;

            lock (m_dataResponses)
            {
                if (m_dataResponses.Count > 0)
                {
                    response = m_dataResponses[0];
                    m_dataResponses.RemoveAt(0);
                }
            }

            return response;
        }

        public void Clear()
        {
            lock (m_dataResponses)
            {
                m_dataResponses.Clear();
            }
        }
        #endregion
        #region Private members

#if NATIVE
        unsafe private Object Convert(PluginTopic topic, tagVARIANT* fields, int count)
        {
            switch (topic)
            {
                case PluginTopic.DEPTH:
                    return m_converter.ConvertMarketDepth(fields, count);
                case PluginTopic.HISTORICAL:
                    break;
                case PluginTopic.SYMBOL:
                    return m_converter.ConvertSymbol(fields, count);
                case PluginTopic.QUOTE:
                    return m_converter.ConvertQuote(fields, count);
                case PluginTopic.ORDER:
                    return m_converter.ConvertOrder(fields, count);
                case PluginTopic.EXECUTION:
                    return m_converter.ConvertExecution(fields, count);
                case PluginTopic.POSITION:
                    return m_converter.ConvertPosition(fields, count);
                case PluginTopic.ACCOUNT:
                    return m_converter.ConvertAccount(fields, count);
                case PluginTopic.CONNSTATUS:
                    return m_converter.ConvertConnectionState(fields, count);
                case PluginTopic.MESSAGE:
                    return m_converter.ConvertMessage(fields, count);
            }
            return null;
        }
#endif

        private Object Convert(PluginTopic topic, IRecordData record)
        {
            switch (topic)
            {
                case PluginTopic.HISTORICAL:
                    return null;
                case PluginTopic.ORDER:
                    return m_converter.ConvertOrder(record);
                case PluginTopic.EXECUTION:
                case PluginTopic.POSITION:
                case PluginTopic.ACCOUNT:
                    return m_converter.ConvertToApplicationRecordData(record);
                case PluginTopic.MESSAGE:
                    return m_converter.ConvertMessage(record);
            }
            return record;
        }

        private List<DataResponse> m_dataResponses;
        private Trading.ApplicationSideDataConverter m_converter;
        #endregion
    }

}
