/*
 * Pairs one request packet with a tick queue, a bar queue and an auto-reset event. The event is
 * created unsignaled, so a waiter blocks until another thread sets it, and each Set releases one
 * waiter.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Transact.BackFillServer.Common
{
    public class BackFillResponseHolder
    {
        // the request object 
        BackFillCommon.RequestPacket _reqPacket;
        Queue<BackFillCommon.TransferTick> _TicksCollection;
        AutoResetEvent _RequestEvent;
        Queue<BackFillCommon.TransferMinBar> _BarsCollection;

        public AutoResetEvent RequestEvent
        {
            get { return _RequestEvent; }
        }

        public Queue<BackFillCommon.TransferTick> TicksCollection
        {
            get { return _TicksCollection; }
        }

        public Queue<BackFillCommon.TransferMinBar> BarsCollection
        {
            get { return _BarsCollection; }
        }

        /// <summary>
        /// The getter returns a copy of the struct, so changing fields on the result leaves the
        /// holder unchanged. Assign a whole packet through the setter, or change serverID through
        /// ServerID.
        /// </summary>
        public BackFillCommon.RequestPacket ReqPacket
        {
            get { return _reqPacket; }
            set { _reqPacket = value; }
        }

        public Int32 ServerID
        {
            get { return _reqPacket.serverID; }
            set { _reqPacket.serverID = value; }
        }

        public ResultTypes ResultType
        {
            // The stored int is cast without a check, so any value other than 0 or 1 gives an
            // undeclared ResultTypes value instead of an error.
            get { return (ResultTypes)_reqPacket.resultType; }
        }

        public Int32 UserDefined
        {
            get { return _reqPacket.userDefID; }
        }

        public BackFillResponseHolder(BackFillCommon.RequestPacket reqPacket)
        {
            _reqPacket = reqPacket;
            _TicksCollection = new Queue<BackFillCommon.TransferTick>();
            _BarsCollection = new Queue<BackFillCommon.TransferMinBar>();
            _RequestEvent = new AutoResetEvent(false);
        }
    }
}
