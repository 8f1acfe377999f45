/*
 * Polls account data every 1.5 seconds and pushes it to the plugin. InitializeTimer must run
 * first: it builds BackgroundWorkers for profile, balances, orders and positions, then starts the
 * timer. Each tick starts any worker that is not busy; the worker calls UserController off the
 * caller's thread, and its completion handler hands the result to the plugin or reports an error.
 * The norbefenPlugin field is shared state: disposeTimer clears it, and the tick and completion
 * handlers return early when it is null. isOrderQueued pauses only the orders worker.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;
using Norbefen.ESignal.Plugin.Extensions;
using Norbefen.ESignal.Plugin.Models;
using Norbefen.ESignal.Plugin.Common;
using System.Threading;

namespace Norbefen.ESignal.Plugin.Controllers
{
	public sealed class AutoRefreshController
	{
		# region Constructor & Properties

		public AutoRefreshController(NorbefenPlugin norbefenPlugin)
		{
			this.norbefenPlugin = norbefenPlugin;
		}

		NorbefenPlugin norbefenPlugin;

		System.Timers.Timer refreshTimer;
		BackgroundWorker bwProfile;
		BackgroundWorker bwAccounts;
		BackgroundWorker bwOrders;
		BackgroundWorker bwPositions;
		/// <summary>
		/// Set by cancelOrdersTask. While it is true, ticks do not start the orders worker and a
		/// running pass discards its result; nothing in this class sets it back to false.
		/// </summary>
		public bool isOrderQueued { get; set; }


		# endregion Constructor & Properties

		# region Public Methods

		public void InitializeTimer()
		{
			try
			{
				bwProfile = new System.ComponentModel.BackgroundWorker();
				bwProfile.WorkerSupportsCancellation = true;
				bwProfile.WorkerReportsProgress = false;
				bwProfile.DoWork += new DoWorkEventHandler(bwProfile_DoWork);
				bwProfile.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwProfile_RunWorkerCompleted);

				bwAccounts = new System.ComponentModel.BackgroundWorker();
				bwAccounts.WorkerSupportsCancellation = true;
				bwAccounts.WorkerReportsProgress = false;
				bwAccounts.DoWork += new DoWorkEventHandler(bwAccounts_DoWork);
				bwAccounts.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwAccounts_RunWorkerCompleted);

				bwOrders = new System.ComponentModel.BackgroundWorker();
				bwOrders.WorkerSupportsCancellation = true;
				bwOrders.WorkerReportsProgress = false;
				bwOrders.DoWork += new DoWorkEventHandler(bwOrders_DoWork);
				bwOrders.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwOrders_RunWorkerCompleted);

				refreshTimer = new System.Timers.Timer(1500);
				refreshTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);

				bwPositions = new System.ComponentModel.BackgroundWorker();
				bwPositions.WorkerSupportsCancellation = true;
				bwPositions.WorkerReportsProgress = false;
				bwPositions.DoWork += new DoWorkEventHandler(bwPositions_DoWork);
				bwPositions.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwPositions_RunWorkerCompleted);
				refreshTimer = new System.Timers.Timer(1500);
				refreshTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
				// Enabling starts ticks every 1500 ms; with no synchronizing object, Elapsed is
				// raised on a thread-pool thread, not the UI thread.
				refreshTimer.Enabled = true;
			}
			catch (Exception ex)
			{
				// Setup errors are shown in a message box rather than rethrown, which can leave
				// some workers or the timer unset.
				MessageBox.Show("Exception " + ex.Message);
			}
		}

		public void disposeTimer()
		{
			// The timer is stopped before the plugin is cleared, so a tick or completion handler
			// already in flight hits the null checks and does nothing.
			refreshTimer.Enabled = false;
			refreshTimer = null;
			norbefenPlugin = null;
		}

		private void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			if (norbefenPlugin == null)
				return;
			kickoffWorkerThreads();
		}

		public void cancelOrdersTask()
		{
			try
			{
				// The flag is set before CancelAsync so a pass that is already fetching sees it
				// and drops its result. Any exception, such as bwOrders not yet being created, is
				// ignored.
				isOrderQueued = true;
				bwOrders.CancelAsync();
			}
			catch (Exception)
			{

			}
		}

		private void kickoffWorkerThreads()
		{
			// The IsBusy guards skip any worker still running from an earlier tick, so at most one
			// request of each kind is in flight.
			if (!bwProfile.IsBusy)
			{
				bwProfile.RunWorkerAsync();
			}
			if (!bwAccounts.IsBusy)
			{
				bwAccounts.RunWorkerAsync();
			}
			if (!bwOrders.IsBusy && !isOrderQueued)
			{
				bwOrders.RunWorkerAsync();
			}

			if (!bwPositions.IsBusy)
			{
				bwPositions.RunWorkerAsync();
			}

		}

		#endregion Public Methods

		# region Events

		void bwProfile_DoWork(object sender, DoWorkEventArgs e)
		{
			// An exception thrown here is caught by BackgroundWorker and arrives in e.Error in the
			// completion handler.
			NorbefenUserProfile userProfile = UserController.GetUserProfile(norbefenPlugin.ConnectionSettings);
			e.Result = userProfile;
		}
		private void bwProfile_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (norbefenPlugin == null)
				return;
			if (e.Cancelled || e.Error != null)
			{
				norbefenPlugin.SendMessage("Error updating the user profile!");
				return;
			}
			norbefenPlugin.UserProfile = (NorbefenUserProfile)e.Result;
		}

		void bwAccounts_DoWork(object sender, DoWorkEventArgs e)
		{
			var balances = UserController.GetUserBalances(norbefenPlugin.ConnectionSettings);
			e.Result = balances;
		}

		private void bwAccounts_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (norbefenPlugin == null)
				return;
			if (e.Cancelled || e.Error != null)
			{
				norbefenPlugin.SendMessage("Error updating the user accounts!");
				return;
			}
			norbefenPlugin.sendAccountsToApp((List<NorbefenBalance>)e.Result);
		}

		void bwOrders_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bw = sender as BackgroundWorker;
			// While orders are paused, this pass fetches nothing and marks itself cancelled; the
			// 200 ms sleep keeps the worker busy a little longer.
			if (isOrderQueued)
			{
				e.Cancel = true;
				Thread.Sleep(200);
				
			}
			else
			{
				var orders = UserController.GetUserOrders(norbefenPlugin.ConnectionSettings);
				e.Result = orders;
			}
			// This is checked again after the fetch because cancelOrdersTask may run while the
			// request is out; the result is then flagged as cancelled.
			if (bw.CancellationPending || isOrderQueued)
			{
				e.Cancel = true;
				Thread.Sleep(200);
				return;
			}
		}

		private void bwOrders_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			BackgroundWorker bw = sender as BackgroundWorker;
			// Unlike the other workers, order failures and cancellations are dropped silently,
			// with no message to the plugin.
			if (norbefenPlugin == null || e.Cancelled || bw.CancellationPending || isOrderQueued)
			{
				return;
			}
			if (e.Error != null)
			{
				return;
			}
			norbefenPlugin.sendOrdersToApp((List<NorbefenOrder>)e.Result);
		}

		void bwPositions_DoWork(object sender, DoWorkEventArgs e)
		{
			List<NorbefenPosition> positions = UserController.GetUserPositions(norbefenPlugin.ConnectionSettings);
			e.Result = positions;
		}

		private void bwPositions_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (norbefenPlugin == null)
				return;
			if (e.Cancelled || e.Error != null)
			{
				norbefenPlugin.SendMessage("Error updating the user positions!");
				return;
			}
			norbefenPlugin.sendPositionsToApp((List<NorbefenPosition>)e.Result);
		}

		# endregion Events
	}
}
