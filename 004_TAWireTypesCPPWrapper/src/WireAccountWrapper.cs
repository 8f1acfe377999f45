using System;
using System.Collections.Generic;
using Transact;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using TransactPriceConverter;
using Transact.CommonEnums;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// Wrapper for C++ Dll WireAccount Class
    /// </summary>
    public partial class WireAccountWrapper : IWireTypes, IDisposable
    {
        /// <summary>
        /// Points at a native block from AllocHGlobal, owned by this wrapper and freed only in
        /// Dispose or ReleaseNativeResources.
        /// </summary>
        private unsafe WireAccount* _wireAccount;
        private WireAccountContractCollection _wireAccountContracts;
        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe WireAccountWrapper(Int32 acctID)
        {
            // AllocHGlobal does not zero memory, so the next line writes a default struct over it
            // before any field is read.
            _wireAccount = (WireAccount*)Marshal.AllocHGlobal(sizeof(WireAccount)).ToPointer();
            *_wireAccount = new WireAccount();
            _wireAccount->accountID = acctID;
            // The contract collection is created with the account, so the lookups below never see
            // a null collection.
            _wireAccountContracts = new WireAccountContractCollection();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe WireAccountWrapper()
        {
            // Same allocate-then-default order as the other constructor; accountID stays at the
            // struct default.
            _wireAccount = (WireAccount*)Marshal.AllocHGlobal(sizeof(WireAccount)).ToPointer();
            *_wireAccount = new WireAccount();
            _wireAccountContracts = new WireAccountContractCollection();
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the native account and the account contracts
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            if (_wireAccount != null)
            {
                // The native block's own contents are cleaned before the block is freed; freeing
                // first would leave them unreachable.
                CleanupWasteTransaction(_wireAccount);
                Marshal.FreeHGlobal(new IntPtr(_wireAccount));
                _wireAccount = null;
            }
            if (_wireAccountContracts != null)
            {
                _wireAccountContracts.Dispose();
            }
        }

        /// <summary>
        /// Lets a corrupted-state exception raised during native cleanup reach a catch here instead
        /// of ending the process unseen.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            // Both branches release the same native memory and set the pointer to null afterwards,
            // so a second Dispose does not free it again.
            if (disposing)
            {
                // Release the native unmanaged memory.
                if (_wireAccount != null)
                {
                    CleanupWasteTransaction(_wireAccount);
                    Marshal.FreeHGlobal(new IntPtr(_wireAccount));
                    _wireAccount = null;
                }
                if (_wireAccountContracts != null)
                {
                    _wireAccountContracts.Dispose();
                }
            }
            else
            {
                // Release the native unmanaged memory. 
                ReleaseNativeResources();
            }
        }
        /// <summary>
        /// Disposes of the Client's resources
        /// </summary> 
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        #endregion
        /// <summary>
        /// Gets the Account Contract by Contract Name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public WireAccountContractWrapper getAccountContract(string name)
        {
            // Linear search; with duplicate names the first match wins, and null comes back when
            // none match.
            foreach (WireAccountContractWrapper wac in _wireAccountContracts.accountContracts)
            {
                // Contract is read on every entry, so an entry without a contract would throw
                // here.
                if (wac.Contract.name == name)
                    return wac;
            }

            return null;
        }
        /// <summary>
        /// Gets the Account Contract by Contract ID
        /// </summary>
        /// <param name="contractID"></param>
        /// <returns></returns>
        public WireAccountContractWrapper getAccountContract(int contractID)
        {
            foreach (WireAccountContractWrapper wac in _wireAccountContracts.accountContracts)
            {
                if (wac.Contract.contractID == contractID)
                    return wac;
            }

            return null;
        }
        /// <summary>
        /// Clears the account contract collection
        /// </summary>
        public void ClearContracts()
        {
            // Only the collection is emptied; the native account block keeps its values.
            _wireAccountContracts.ClearContracts();
        }
        /// <summary>
        /// Adds an account contract object to the account contract collection
        /// </summary>
        /// <param name="accountContract"></param>
        public void AddAccountContract(WireAccountContractWrapper accountContract)
        {
            // Adds only if no contract with the same contractID is already held, so duplicates are
            // dropped without notice.
            if (_wireAccountContracts.getAccountContract(accountContract.Contract.contractID) == null)
            {
                _wireAccountContracts.AddAccountContract(accountContract);
            }
        }
        /// <summary>
        /// Representing the Transact.dll Encode method
        /// </summary>
        /// <returns></returns>
        public virtual byte[] Encode()
        {
            // Encode always asks toPacket for packet type 0.
            return toPacket(0);
        }
        /// <summary>
        /// List of account contracts collectionn
        /// </summary>
        public List<WireAccountContractWrapper> accountContracts
        {
            get
            {
                // Returns the collection's live list, so changes made through it skip the
                // duplicate check in AddAccountContract.
                return _wireAccountContracts.accountContracts;
            }
        }
        /// <summary>
        /// Gets or sets the account identifier.
        /// </summary>
        /// <value>The account identifier.</value>
        public unsafe int accountID
        {
            // Reads straight from native memory; after Dispose this pointer no longer refers to a
            // live block.
            get { return _wireAccount->accountID; }

            set { _wireAccount->accountID = value; }
        }

        /// <summary>
        /// Held in managed memory, not in the native block, so it is not part of the wire struct.
        /// </summary>
        private string _lossLimitValue;
        /// <summary>
        /// Gets or sets the loss limit value.
        /// </summary>
        /// <value>The loss limit value.</value>
        public string lossLimitValue
        {
            get { return _lossLimitValue; }

            set { _lossLimitValue = value; }
        }
    }
}
