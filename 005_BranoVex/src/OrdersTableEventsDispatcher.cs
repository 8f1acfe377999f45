/*
 * Relays order-table row notifications from a trading session to the thread that created the
 * dispatcher. The constructor subscribes to the session's orders table. Each row event is posted
 * through the captured synchronization context, where the row is cast to an order row and two
 * events are raised, the "-ing" one first. Dispose removes the handlers.
 */
using System;
using BranoVex.Extensions;
using fxcore2;

namespace BranoVex
{
    class OrdersTableEventsDispatcher : IDisposable
    {
        private readonly O2GSession session;


        public OrdersTableEventsDispatcher( O2GSession session )
        {
            this.session = session;

            ((O2GTable)this.session.OrdersTable()).RowAdded += new EventHandler<RowEventArgs>( this.OnOrderAdded );
            ((O2GTable)this.session.OrdersTable()).RowChanged += new EventHandler<RowEventArgs>( this.OnOrderRowChangedOrDeleted );
            ((O2GTable)this.session.OrdersTable()).RowDeleted += new EventHandler<RowEventArgs>( this.OnOrderRowChangedOrDeleted );
        }

        /// <summary>
        /// Each event starts with an empty delegate, so raising it needs no null check when nobody
        /// listens.
        /// </summary>
        public event EventHandler<OnOrderRowEventEventArgs> OrderRowCreating = delegate { };

        public event EventHandler<OnOrderRowEventEventArgs> OrderRowCreated = delegate { };

        public event EventHandler<OnOrderRowEventEventArgs> OrderRowChangingOrDeleting = delegate { };

        public event EventHandler<OnOrderRowEventEventArgs> OrderRowChangedOrDeleted = delegate { };
        
        /// <summary>
        /// Removing new delegate instances still detaches the handlers, because delegates compare
        /// equal by target and method.
        /// </summary>
        public void Dispose()
        {
            ((O2GTable)this.session.OrdersTable()).RowDeleted -= new EventHandler<RowEventArgs>( this.OnOrderRowChangedOrDeleted );
            ((O2GTable)this.session.OrdersTable()).RowChanged -= new EventHandler<RowEventArgs>( this.OnOrderRowChangedOrDeleted );
            ((O2GTable)this.session.OrdersTable()).RowAdded -= new EventHandler<RowEventArgs>( this.OnOrderAdded );
        }

        /// <summary>
        /// Set when the instance is constructed, so the dispatcher must be created on the thread
        /// meant to receive the events.
        /// </summary>
        readonly System.Threading.SynchronizationContext synchronizationContext = System.Threading.SynchronizationContext.Current;
        private void OnOrderAdded(Object sender, RowEventArgs e)
        {
            
            // Post returns at once, and the row is read from the event args later, on the captured
            // context.
            synchronizationContext.Post(new System.Threading.SendOrPostCallback(delegate(object state)
            {
                O2GOrderTableRow o = (O2GOrderTableRow)e.RowData;
                OrderRowCreating(this, new OnOrderRowEventEventArgs { Row = o });
                OrderRowCreated(this, new OnOrderRowEventEventArgs { Row = o });
            }), null);
            
        }

        private void OnOrderRowChangedOrDeleted( Object sender, RowEventArgs e )
        {

            synchronizationContext.Post(new System.Threading.SendOrPostCallback(delegate(object state)
            {
                O2GOrderTableRow o = (O2GOrderTableRow)e.RowData;
                // Changes and deletions raise the same pair of events.
                OrderRowChangingOrDeleting(this, new OnOrderRowEventEventArgs { Row = o });
                OrderRowChangedOrDeleted(this, new OnOrderRowEventEventArgs { Row = o });
            }), null);
            
        }
    }
}
