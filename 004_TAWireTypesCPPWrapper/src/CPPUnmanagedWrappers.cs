/*
 * Wraps native Transact message and struct objects in disposable managed classes that read, set
 * and serialize them. Most wrappers hold one pointer to a native object. That object is made by
 * allocating a block with Module1.@new and running the type's __ctor on it, and the block is freed
 * with Module1.delete if that constructor throws. Fields are reached either by raw reads and
 * writes at fixed byte offsets from the pointer or through static get/set functions. Serialization
 * copies getBufferSize bytes from the native getBuffer pointer into a new managed array. Order
 * messages pass a WireOrderWrapper's native order to the native constructor and keep the managed
 * wrapper, while WireServerSwitchPacket holds only a managed string.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Transact;
using Transact.CommonEnums;
using Transact.PriceConverter;

namespace TAWireTypesCPPWrapper
{
    /// <summary>
    /// Wire format for riskexceptions
    ///
    /// </summary>
    public partial class WireRiskExceptionWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Owns the native object built in either constructor. It stays null if Module1.@new
        /// returned null, and Dispose(true) resets it to null after freeing. Property access is
        /// therefore valid only between construction and disposal, since the properties dereference
        /// it with no null check.
        /// </summary>
        private unsafe global::Transact.WireRiskException* _riskException;
        /// <summary>
        /// Builds an empty native object exactly as the parameterless constructor does, then hands
        /// the received bytes to Decode. Decode runs last, after _riskException has been assigned,
        /// so it works against the constructed object rather than a null pointer.
        /// </summary>
        public unsafe WireRiskExceptionWrapper(byte[] buffer)
            : base()
        {
            // Reserves a raw 40-byte block; the native __ctor below then runs on that block and
            // returns the pointer that is stored.
            global::Transact.WireRiskException* memory = (global::Transact.WireRiskException*)global::Module1.@new(40u);
            global::Transact.WireRiskException* riskException;
            try
            {
                // A null block skips construction and leaves the field null. If __ctor throws, the
                // catch frees the raw block and rethrows, so the field is never assigned a
                // half-built object and the block is not left allocated.
                riskException = memory != null ? global::Transact.WireRiskException.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._riskException = riskException;
            this.Decode(buffer);
        }

        /// <summary>
        /// Creates the native object without decoding anything; its fields keep whatever the native
        /// __ctor gives them until they are set through the properties below.
        /// </summary>
        public unsafe WireRiskExceptionWrapper()
            : base()
        {
            global::Transact.WireRiskException* memory = (global::Transact.WireRiskException*)global::Module1.@new(40u);
            global::Transact.WireRiskException* riskException;
            try
            {
                riskException = memory != null ? global::Transact.WireRiskException.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._riskException = riskException;
        }

        /// <summary>
        /// Runs the native destructor before releasing the block, since freeing first would leave
        /// __dtor working on released memory. The pointer field keeps its value after this call.
        /// </summary>
        private unsafe void DisposeNative()
        {
            global::Transact.WireRiskException* riskException;
            if ((riskException = this._riskException) != null)
            {
                global::Transact.WireRiskException.__dtor((global::Transact.WireRiskException*)riskException);
                global::Module1.delete((void*)riskException);
            }
        }

        /// <summary>
        /// Performs the same teardown as DisposeNative, __dtor then Module1.delete on the current
        /// pointer, and is skipped when the pointer is null.
        /// </summary>
        private unsafe void FinalizeNative()
        {
            global::Transact.WireRiskException* riskException;
            if ((riskException = this._riskException) != null)
            {
                global::Transact.WireRiskException.__dtor((global::Transact.WireRiskException*)riskException);
                global::Module1.delete((void*)riskException);
            }
        }

        /// <summary>
        /// Reads and writes a 16-bit value stored at byte offset 0 of the native object. Bytes 2
        /// and 3 are not exposed by any property in this class; MessageType starts at offset 4.
        /// </summary>
        public unsafe global::System.Int16 Code
        {
            get
            {
                return ((*(global::System.Int16*)((global::System.IntPtr)_riskException)));
            }
            set
            {
                *(global::System.Int16*)((global::System.IntPtr)_riskException) = value;
            }
        }

        /// <summary>
        /// 32-bit value at byte offset 4 of the native object, read and written straight through
        /// the pointer in the machine's byte order.
        /// </summary>
        public unsafe global::System.Int32 MessageType
        {
            get
            {
                return ((*(global::System.Int32*)((global::System.IntPtr)_riskException + 4)));
            }
            set
            {
                *(global::System.Int32*)((global::System.IntPtr)_riskException + 4) = value;
            }
        }

        /// <summary>
        /// 32-bit value at byte offset 8. Example: after AccountId = 7, the four bytes at pointer+8
        /// hold 7, and reading AccountId returns 7 until the native object is freed.
        /// </summary>
        public unsafe global::System.Int32 AccountId
        {
            get
            {
                return ((*(global::System.Int32*)((global::System.IntPtr)_riskException + 8)));
            }
            set
            {
                *(global::System.Int32*)((global::System.IntPtr)_riskException + 8) = value;
            }
        }

        /// <summary>
        /// The disposing flag is marshaled as a one-byte value. With true, the native object is
        /// destroyed and the field cleared; with false, the work goes to FinalizeNative, which
        /// leaves the field as it was.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
            global::Transact.WireRiskException* riskException;
            if (disposing)
            {
                // The field is cleared after the delete, so a later Dispose call skips the
                // teardown.
                if ((riskException = this._riskException) != null)
                {
                    global::Transact.WireRiskException.__dtor((global::Transact.WireRiskException*)riskException);
                    global::Module1.delete((void*)riskException);
                    this._riskException = null;
                }
            }
            else
            {
                FinalizeNative();
            }
        }

        /// <summary>
        /// Tears down through Dispose(true), then tells the runtime not to run this object's
        /// finalizer, because the native object has already been released on this path.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    ///  Struct for Transmitting a server change
    /// </summary>
    public class WireServerSwitchPacket : IDisposable, global::TAWireTypesCPPWrapper.IWireTypes
    {
        /// <summary>
        /// The only state in this class; Encode reads it and Decode replaces it.
        /// </summary>
        private global::System.String _serverName;
        /// <summary>
        /// Builds the packet straight from received bytes. Decode sets _serverName, so the buffer
        /// must hold at least the 4-byte length prefix plus that many bytes.
        /// </summary>
        public WireServerSwitchPacket(global::System.Byte[] buffer)
        {
            this.Decode(buffer);
        }

        /// <summary>
        /// Leaves _serverName null, so serverName has to be assigned before Encode, which reads its
        /// Length.
        /// </summary>
        public WireServerSwitchPacket()
        {
        }

        private void DisposeNative()
        {
        }

        private void FinalizeNative()
        {
        }

        /// <summary>
        /// Writes a 4-byte little-endian Int32 holding _serverName.Length, followed by the UTF-8
        /// bytes of the string with no terminator. Example: "abc" gives 03 00 00 00 61 62 63, seven
        /// bytes in total. A null _serverName throws NullReferenceException at the Length read.
        /// </summary>
        public virtual global::System.Byte[] Encode()
        {
            global::System.IO.BinaryWriter writer;
            global::System.IO.MemoryStream stream;
            global::System.Text.UTF8Encoding encoding = new global::System.Text.UTF8Encoding();
            stream = new global::System.IO.MemoryStream();
            // BinaryWriter.Write(byte[]) emits the raw bytes without adding a length prefix of its
            // own, so the Int32 written first is the only length on the wire.
            writer = new global::System.IO.BinaryWriter(stream);
            writer.Write(this._serverName.Length);
            writer.Write(encoding.GetBytes(this._serverName));
            // ToArray returns a copy of everything written so far, independent of the stream's
            // current position.
            return stream.ToArray();
        }

        /// <summary>
        /// Reads the Int32 length from bytes 0 to 3 with BitConverter, which follows the machine's
        /// byte order, then decodes exactly that many bytes starting at offset 4. Example: 03 00 00
        /// 00 61 62 63 yields "abc" on a little-endian machine. A buffer under 4 bytes, a negative
        /// length, or a length running past the end makes the framework call throw before
        /// _serverName is changed.
        /// </summary>
        public virtual void Decode(global::System.Byte[] buffer)
        {
            global::System.Int32 length;
            global::System.String serverName;
            global::System.Text.ASCIIEncoding encoding = new global::System.Text.ASCIIEncoding();
            length = global::System.BitConverter.ToInt32(buffer, 0);
            serverName = encoding.GetString(buffer, 4, length);
            this._serverName = serverName;
        }

        /// <summary>
        /// Stores any value, including null; a null stored here later makes Encode throw on its
        /// Length read.
        /// </summary>
        public global::System.String serverName
        {
            get
            {
                return this._serverName;
            }
            set
            {
                this._serverName = value;
            }
        }


        /// <summary>
        /// No native memory is held, so both disposal paths have nothing to release.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    ///  Wire type for set price protocol
    /// </summary>
    public class WireSetProtocol : IDisposable, IWireTypes
    {
        /// <summary>
        /// Raw pointer to the native protocol struct, read and written by the protocol property and
        /// passed to Module1.delete on disposal.
        /// </summary>
        private unsafe global::Transact.PriceProtocol_Struct* _protocol;
        /// <summary>
        /// Frees the block with Module1.delete only; no native destructor is run for this struct,
        /// and the field keeps its value.
        /// </summary>
        private unsafe void DisposeNative()
        {
            global::Module1.delete((void*)this._protocol);
        }

        private unsafe void FinalizeNative()
        {
            global::Module1.delete((void*)this._protocol);
        }

        /// <summary>
        /// Treats the first four bytes of the native struct as an Int32 and casts it to
        /// enumPricingProtocol. Integers with no named enum member pass through unchanged in both
        /// directions.
        /// </summary>
        public unsafe global::Transact.CommonEnums.enumPricingProtocol protocol
        {
            get
            {
                return (global::Transact.CommonEnums.enumPricingProtocol)((*(global::System.Int32*)this._protocol));
            }
            set
            {
                *(global::System.Int32*)this._protocol = (global::System.Int32)value;
            }
        }

        /// <summary>
        /// Both branches end in the same Module1.delete on _protocol, the disposing branch directly
        /// and the other through FinalizeNative; the pointer is not reset afterward.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
            if (disposing)
            {
                global::Module1.delete((void*)this._protocol);
            }
            else
            {
                FinalizeNative();
            }
        }

        public void Dispose()
        {
            // Releases through Dispose(true) and then stops the runtime from finalizing this
            // object.
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public class WireStartLogFileSend : IWireTypes, IDisposable
    {
        /// <summary>
        /// Pointer to the native log-file start struct; its first Int32 is exposed as accountNumber
        /// and the next one as fileSize.
        /// </summary>
        private unsafe global::Transact.LogFileStartInfo_Struct* _logFileInfo;
        private unsafe void DisposeNative()
        {
            global::Module1.delete((void*)this._logFileInfo);
        }

        private unsafe void FinalizeNative()
        {
            global::Module1.delete((void*)this._logFileInfo);
        }

        /// <summary>
        /// Int32 at byte offset 0 of the native struct, accessed through the pointer with no null
        /// check.
        /// </summary>
        public unsafe global::System.Int32 accountNumber
        {
            get
            {
                return ((*(global::System.Int32*)this._logFileInfo));
            }
            set
            {
                *(global::System.Int32*)this._logFileInfo = value;
            }
        }

        /// <summary>
        /// Int32 at byte offset 4, directly after accountNumber. Example: setting fileSize to 1024
        /// writes 00 04 00 00 at pointer+4 on a little-endian machine.
        /// </summary>
        public unsafe global::System.Int32 fileSize
        {
            get
            {
                return ((*(global::System.Int32*)((global::System.IntPtr)this._logFileInfo + 4)));
            }
            set
            {
                *(global::System.Int32*)((global::System.IntPtr)this._logFileInfo + 4) = value;
            }
        }

        /// <summary>
        /// Here the non-disposing branch calls DisposeNative rather than FinalizeNative; both
        /// perform the same Module1.delete, so the outcome matches the disposing branch.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
            if (disposing)
            {
                global::Module1.delete((void*)this._logFileInfo);
            }
            else
            {
                DisposeNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public class WireTransferSierraInfo : IDisposable, IWireTypes
    {
        /// <summary>
        /// Pointer to a native struct whose fields this class does not expose; the class only
        /// releases it.
        /// </summary>
        private unsafe global::Transact.TransferSierraInfo_Struct* _sierraInfo;
        private unsafe void DisposeNative()
        {
            global::Module1.delete((void*)this._sierraInfo);
        }

        private unsafe void FinalizeNative()
        {
            global::Module1.delete((void*)this._sierraInfo);
        }

        /// <summary>
        /// Frees _sierraInfo with Module1.delete on either branch; the field is not reset and no
        /// native destructor runs.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
            if (disposing)
            {
                global::Module1.delete((void*)this._sierraInfo);
            }
            else
            {
                FinalizeNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public class WireTransferVendorIDs : IWireTypes, IDisposable
    {
        /// <summary>
        /// Pointer released on disposal; no fields of the native struct are exposed by this class.
        /// </summary>
        private unsafe global::Transact.VendorIDs_Struct* _vendorIDs;
        private unsafe void DisposeNative()
        {
            global::Module1.delete((void*)this._vendorIDs);
        }

        private unsafe void FinalizeNative()
        {
            global::Module1.delete((void*)this._vendorIDs);
        }

        /// <summary>
        /// As in WireStartLogFileSend, the false branch goes through DisposeNative, which performs
        /// the same delete as the true branch.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
            if (disposing)
            {
                global::Module1.delete((void*)this._vendorIDs);
            }
            else
            {
                DisposeNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public class WireUDPLogonPacket : IDisposable, IWireTypes
    {
        /// <summary>
        /// Pointer to the native UDP logon struct; only its first Int32 is exposed, as packetType.
        /// </summary>
        private unsafe global::Transact.UDPLogon_Struct* _udpLogon;
        private unsafe void DisposeNative()
        {
            global::Module1.delete((void*)this._udpLogon);
        }

        private unsafe void FinalizeNative()
        {
            global::Module1.delete((void*)this._udpLogon);
        }

        /// <summary>
        /// Reinterprets the Int32 at offset 0 as enumUDPPacketType, and the setter writes the
        /// enum's underlying integer back to the same four bytes.
        /// </summary>
        public unsafe global::Transact.CommonEnums.enumUDPPacketType packetType
        {
            get
            {
                return (global::Transact.CommonEnums.enumUDPPacketType)((*(global::System.Int32*)this._udpLogon));
            }
            set
            {
                *(global::System.Int32*)this._udpLogon = (global::System.Int32)value;
            }
        }

        /// <summary>
        /// Releases _udpLogon through Module1.delete on both branches, without clearing the field.
        /// </summary>
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
            if (disposing)
            {
                global::Module1.delete((void*)this._udpLogon);
            }
            else
            {
                FinalizeNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public class WireUDPLogonResponse : IDisposable, IWireTypes
    {
        /// <summary>
        /// Pointer to the native logon-response struct; only its leading Int32 is exposed, as
        /// errorCode.
        /// </summary>
        private unsafe global::Transact.LoginResponseUDP_Struct* _logonResponse;
        private unsafe void DisposeNative()
        {
            global::Module1.delete((void*)this._logonResponse);
        }

        private unsafe void FinalizeNative()
        {
            global::Module1.delete((void*)this._logonResponse);
        }

        /// <summary>
        /// Int32 at offset 0 cast to enumErrors; any integer, named or not, round-trips through
        /// this property unchanged.
        /// </summary>
        public unsafe global::Transact.CommonEnums.enumErrors errorCode
        {
            get
            {
                return (global::Transact.CommonEnums.enumErrors)((*(global::System.Int32*)this._logonResponse));
            }
            set
            {
                *(global::System.Int32*)this._logonResponse = (global::System.Int32)value;
            }
        }

        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] global::System.Boolean disposing)
        {
            if (disposing)
            {
                global::Module1.delete((void*)this._logonResponse);
            }
            else
            {
                FinalizeNative();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesCancelAllAccountOrdersMessageWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native message read by Encode and by the accountID and sessionID accessors.
        /// </summary>
        private unsafe global::Transact.YesCancelAllAccountOrdersMessage* _cxlAllOrdersMessage;

        /// <summary>
        /// Managed account wrapper that the accountID setter keeps in step with the native account
        /// ID.
        /// </summary>
        private WireAccountWrapper _wireAccount;

        /// <summary>
        /// Passes the received bytes straight to Decode, which is the only work done in this
        /// constructor.
        /// </summary>
        public YesCancelAllAccountOrdersMessageWrapper(byte[] buffer)
            : base()
        {
            this.Decode(buffer);
        }

        /// <summary>
        /// Asks the native message for its serialized size, allocates a managed array of exactly
        /// that length and copies that many bytes from the native getBuffer pointer. Example: a
        /// size of 24 yields a 24-byte array holding the native buffer's first 24 bytes.
        /// </summary>
        public virtual unsafe byte[] Encode()
        {
            byte[] buffer;
            global::System.Int32 size = global::Transact.YesCancelAllAccountOrdersMessage.getBufferSize(this._cxlAllOrdersMessage);
            buffer = new byte[size];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)global::Transact.YesCancelAllAccountOrdersMessage.getBuffer(this._cxlAllOrdersMessage), buffer, 0, size);
            return buffer;
        }

        /// <summary>
        /// getAccountId returns a pointer into the native message, so both accessors dereference it
        /// instead of calling separate get and set functions.
        /// </summary>
        public unsafe global::System.Int32 accountID
        {
            get
            {
                return ((*(global::System.Int32*)global::Transact.YesCancelAllAccountOrdersMessage.getAccountId(this._cxlAllOrdersMessage)));
            }
            set
            {
                *(global::System.Int32*)global::Transact.YesCancelAllAccountOrdersMessage.getAccountId(this._cxlAllOrdersMessage) = value;
                // Reads the value back through the getter, after the native write above, and
                // copies it into _wireAccount. If _wireAccount is null this throws
                // NullReferenceException with the native value already changed.
                this._wireAccount.accountID = this.accountID;
            }
        }

        /// <summary>
        /// Session ID goes through native get and set functions; unlike accountID it is not
        /// mirrored into any managed field.
        /// </summary>
        public unsafe global::System.Int32 sessionID
        {
            get
            {
                return global::Transact.YesCancelAllAccountOrdersMessage.getSessionId(this._cxlAllOrdersMessage);
            }
            set
            {
                global::Transact.YesCancelAllAccountOrdersMessage.setSessionId(this._cxlAllOrdersMessage, value);
            }
        }


        public void Dispose()
        {
            // Runs Dispose(true) and then suppresses finalization, so releasing the native message
            // happens on the disposing path.
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesCancelAllAccountOrdersResponseMessageWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native response message; Encode and both read-only properties go through it.
        /// </summary>
        private unsafe global::Transact.YesCancelAllAccountOrdersResponseMessage* _cxlAllOrdersMessage;

        /// <summary>
        /// Allocates a 24-byte block and runs the native constructor with the account ID and error
        /// on it. A null block leaves the field null, and a throwing constructor frees the block
        /// and rethrows.
        /// </summary>
        public unsafe YesCancelAllAccountOrdersResponseMessageWrapper(global::System.Int32 accountId, global::Transact.CommonEnums.enumErrors error)
            : base()
        {
            global::Transact.YesCancelAllAccountOrdersResponseMessage* memory = (global::Transact.YesCancelAllAccountOrdersResponseMessage*)global::Module1.@new(24u);
            global::Transact.YesCancelAllAccountOrdersResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesCancelAllAccountOrdersResponseMessage.__ctor(memory, accountId, error) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._cxlAllOrdersMessage = message;
        }

        /// <summary>
        /// Passes the received bytes to Decode; nothing else happens in this constructor.
        /// </summary>
        public YesCancelAllAccountOrdersResponseMessageWrapper(byte[] buffer)
        {
            this.Decode(buffer);
        }

        /// <summary>
        /// Same copy scheme as the request wrapper's Encode: size from getBufferSize, bytes from
        /// getBuffer, one Marshal.Copy of exactly that length.
        /// </summary>
        public virtual unsafe byte[] Encode()
        {
            byte[] buffer;
            global::System.Int32 size = global::Transact.YesCancelAllAccountOrdersResponseMessage.getBufferSize(this._cxlAllOrdersMessage);
            buffer = new byte[size];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)global::Transact.YesCancelAllAccountOrdersResponseMessage.getBuffer(this._cxlAllOrdersMessage), buffer, 0, size);
            return buffer;
        }

        /// <summary>
        /// Read-only through this property; the value comes from the native message.
        /// </summary>
        public unsafe global::System.Int32 accountID
        {
            get
            {
                return global::Transact.YesCancelAllAccountOrdersResponseMessage.getAccountId(this._cxlAllOrdersMessage);
            }
        }

        public unsafe global::Transact.CommonEnums.enumErrors errorCode
        {
            get
            {
                return global::Transact.YesCancelAllAccountOrdersResponseMessage.getResponseError(this._cxlAllOrdersMessage);
            }
        }


        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesCancelMessageWrapper : IDisposable
    {
        /// <summary>
        /// Native cancel message, built around the native order taken from the WireOrderWrapper
        /// given to the constructor.
        /// </summary>
        private unsafe global::Transact.YesCancelMessage* _cancelMessage;

        /// <summary>
        /// Holds the order wrapper whose native order was given to the native constructor, which
        /// keeps that wrapper reachable for as long as this one is.
        /// </summary>
        private WireOrderWrapper _order;

        /// <summary>
        /// Stores the order wrapper, fetches its native WireOrder pointer, then builds the native
        /// message in a 208-byte block from euk and that pointer. A null wireOrder throws
        /// NullReferenceException at GetWireOrder before any native memory is allocated.
        /// </summary>
        public unsafe YesCancelMessageWrapper(global::System.Int32 euk, WireOrderWrapper wireOrder)
            : base()
        {
            this._order = wireOrder;
            global::Transact.WireOrder* nativeOrder = wireOrder.GetWireOrder();
            global::Transact.YesCancelMessage* memory = (global::Transact.YesCancelMessage*)global::Module1.@new(208u);
            global::Transact.YesCancelMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesCancelMessage.__ctor(memory, euk, nativeOrder) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._cancelMessage = message;
        }

        /// <summary>
        /// Exchange user key held in the native message, read and changed through native functions.
        /// </summary>
        public unsafe global::System.Int32 exchangeUserKey
        {
            get
            {
                return global::Transact.YesCancelMessage.getExchangeUserKey(this._cancelMessage);
            }
            set
            {
                global::Transact.YesCancelMessage.setExchangeUserKey(this._cancelMessage, value);
            }
        }

        /// <summary>
        /// Replacing the wrapper here changes only the managed reference. The native message keeps
        /// the order it was constructed with, since the setter does not touch _cancelMessage.
        /// </summary>
        public WireOrderWrapper Order
        {
            get
            {
                return this._order;
            }
            set
            {
                this._order = value;
            }
        }

        /// <summary>
        /// Copies the native serialized bytes into a new managed array. getBufferSize is called
        /// twice, once to size the array and once for the copy length, so the native size must not
        /// change between the two calls.
        /// </summary>
        public unsafe global::System.Byte[] GetBuffer()
        {
            global::System.Byte* source = global::Transact.YesCancelMessage.getBuffer(this._cancelMessage);
            global::System.Byte[] buffer = new global::System.Byte[global::Transact.YesCancelMessage.getBufferSize(this._cancelMessage)];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)source, buffer, 0, global::Transact.YesCancelMessage.getBufferSize(this._cancelMessage));
            return buffer;
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }


    public partial class YesCancelResponseMessageWrapper : IDisposable
    {
        /// <summary>
        /// Native cancel-response message, created by either constructor below.
        /// </summary>
        private unsafe global::Transact.YesCancelResponseMessage* _orderResponse;

        private WireOrderWrapper _order;

        public WireOrderWrapper Order
        {
            get
            {
                return this._order;
            }
            set
            {
                this._order = value;
            }
        }

        /// <summary>
        /// Response error read from the native message; there is no setter on this wrapper
        /// property.
        /// </summary>
        public unsafe global::Transact.CommonEnums.enumErrors errorCode
        {
            get
            {
                return global::Transact.YesCancelResponseMessage.getResponseError(this._orderResponse);
            }
        }

        /// <summary>
        /// Message ID read from the native message through its getter.
        /// </summary>
        public unsafe global::Transact.msgID messageID
        {
            get
            {
                return global::Transact.YesCancelResponseMessage.getMessageId(this._orderResponse);
            }
        }

        /// <summary>
        /// Stores the order wrapper, then builds the native response in a 208-byte block from that
        /// wrapper's native order and the response error. A null wireOrder fails at GetWireOrder
        /// before allocation, with _order already set to null.
        /// </summary>
        public unsafe YesCancelResponseMessageWrapper(WireOrderWrapper wireOrder, global::Transact.CommonEnums.enumErrors responseError)
        {
            this._order = wireOrder;
            global::Transact.WireOrder* nativeOrder = wireOrder.GetWireOrder();
            global::Transact.YesCancelResponseMessage* memory = (global::Transact.YesCancelResponseMessage*)global::Module1.@new(208u);
            global::Transact.YesCancelResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesCancelResponseMessage.__ctor(memory, nativeOrder, responseError) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._orderResponse = message;
        }

        /// <summary>
        /// Builds a native response with the native default constructor and no order. _order stays
        /// null until Order is set, and setting Order does not change the native message.
        /// </summary>
        public unsafe YesCancelResponseMessageWrapper()
        {
            global::Transact.YesCancelResponseMessage* memory = (global::Transact.YesCancelResponseMessage*)global::Module1.@new(208u);
            global::Transact.YesCancelResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesCancelResponseMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._orderResponse = message;
        }

        /// <summary>
        /// Same two-call size-and-copy scheme as the other GetBuffer methods in this file.
        /// </summary>
        public unsafe global::System.Byte[] GetBuffer()
        {
            global::System.Byte* source = global::Transact.YesCancelResponseMessage.getBuffer(this._orderResponse);
            global::System.Byte[] buffer = new global::System.Byte[global::Transact.YesCancelResponseMessage.getBufferSize(this._orderResponse)];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)source, buffer, 0, global::Transact.YesCancelResponseMessage.getBufferSize(this._orderResponse));
            return buffer;
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }


    public partial class YesFillMessageWrapper : IDisposable
    {
        /// <summary>
        /// Native fill message, built around the native order of the wrapper passed in.
        /// </summary>
        private unsafe global::Transact.YesFillMessage* _fillMessage;

        private WireOrderWrapper _order;

        /// <summary>
        /// Same construction order as YesCancelMessageWrapper: keep the managed order, take its
        /// native pointer, allocate 208 bytes and run the native constructor, freeing the block if
        /// it throws.
        /// </summary>
        public unsafe YesFillMessageWrapper(global::System.Int32 euk, WireOrderWrapper wireOrder)
            : base()
        {
            this._order = wireOrder;
            global::Transact.WireOrder* nativeOrder = wireOrder.GetWireOrder();
            global::Transact.YesFillMessage* memory = (global::Transact.YesFillMessage*)global::Module1.@new(208u);
            global::Transact.YesFillMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesFillMessage.__ctor(memory, euk, nativeOrder) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._fillMessage = message;
        }

        public unsafe global::System.Int32 exchangeUserKey
        {
            get
            {
                return global::Transact.YesFillMessage.getExchangeUserKey(this._fillMessage);
            }
            set
            {
                global::Transact.YesFillMessage.setExchangeUserKey(this._fillMessage, value);
            }
        }

        /// <summary>
        /// Swapping this wrapper does not alter the native fill message, which still uses the order
        /// given at construction.
        /// </summary>
        public WireOrderWrapper Order
        {
            get
            {
                return this._order;
            }
            set
            {
                this._order = value;
            }
        }

        /// <summary>
        /// Returns a managed copy, so later changes to the native message do not affect an array
        /// already returned.
        /// </summary>
        public unsafe global::System.Byte[] GetBuffer()
        {
            global::System.Byte* source = global::Transact.YesFillMessage.getBuffer(this._fillMessage);
            global::System.Byte[] buffer = new global::System.Byte[global::Transact.YesFillMessage.getBufferSize(this._fillMessage)];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)source, buffer, 0, global::Transact.YesFillMessage.getBufferSize(this._fillMessage));
            return buffer;
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }


    public partial class YesLiquidateAccountMessageWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native liquidation request; the constructors below each allocate a 24-byte block for it.
        /// </summary>
        private unsafe global::Transact.YesLiquidateAccountMessage* _liqAccountMessage;

        /// <summary>
        /// Builds the request straight from a session ID and an account ID, the same pair
        /// setMessage accepts later.
        /// </summary>
        public unsafe YesLiquidateAccountMessageWrapper(global::System.Int32 sessionId, global::System.Int32 accountId)
            : base()
        {
            global::Transact.YesLiquidateAccountMessage* memory = (global::Transact.YesLiquidateAccountMessage*)global::Module1.@new(24u);
            global::Transact.YesLiquidateAccountMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLiquidateAccountMessage.__ctor(memory, sessionId, accountId) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._liqAccountMessage = message;
        }

        public unsafe YesLiquidateAccountMessageWrapper(global::System.Byte[] buffer)
        {
            global::Transact.YesLiquidateAccountMessage* memory = (global::Transact.YesLiquidateAccountMessage*)global::Module1.@new(24u);
            global::Transact.YesLiquidateAccountMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLiquidateAccountMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._liqAccountMessage = message;
        }

        /// <summary>
        /// Runs the native default constructor; setMessage can fill in the session and account IDs
        /// afterwards.
        /// </summary>
        public unsafe YesLiquidateAccountMessageWrapper()
            : base()
        {
            global::Transact.YesLiquidateAccountMessage* memory = (global::Transact.YesLiquidateAccountMessage*)global::Module1.@new(24u);
            global::Transact.YesLiquidateAccountMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLiquidateAccountMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._liqAccountMessage = message;
        }

        /// <summary>
        /// Writes both IDs into the existing native message in one call, without reallocating it.
        /// </summary>
        public unsafe void setMessage(global::System.Int32 sessionId, global::System.Int32 accountId)
        {
            global::Transact.YesLiquidateAccountMessage.setMessage(this._liqAccountMessage, sessionId, accountId);
        }

        /// <summary>
        /// Serialized size comes from the native message, and the bytes are copied out in one
        /// Marshal.Copy.
        /// </summary>
        public virtual unsafe global::System.Byte[] Encode()
        {
            byte[] buffer;
            global::System.Int32 size = global::Transact.YesLiquidateAccountMessage.getBufferSize(this._liqAccountMessage);
            buffer = new byte[size];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)global::Transact.YesLiquidateAccountMessage.getBuffer(this._liqAccountMessage), buffer, 0, size);
            return buffer;
        }

        /// <summary>
        /// Read-only here; within this class the session and account IDs change through
        /// construction or setMessage.
        /// </summary>
        public unsafe global::System.Int32 SessionId
        {
            get
            {
                return global::Transact.YesLiquidateAccountMessage.getSessionId(this._liqAccountMessage);
            }
        }

        public unsafe global::System.Int32 AccountID
        {
            get
            {
                return global::Transact.YesLiquidateAccountMessage.getAccountId(this._liqAccountMessage);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesLiquidateAccountResponseMessageWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native liquidation response; its constructors allocate a 24-byte block for it.
        /// </summary>
        private unsafe global::Transact.YesLiquidateAccountResponseMessage* _liqAccountMessage;

        /// <summary>
        /// Builds the response from an account ID and an error in one step; a throwing native
        /// constructor frees the block and rethrows.
        /// </summary>
        public unsafe YesLiquidateAccountResponseMessageWrapper(global::System.Int32 accountId, global::Transact.enumErrors error)
            : base()
        {
            global::Transact.YesLiquidateAccountResponseMessage* memory = (global::Transact.YesLiquidateAccountResponseMessage*)global::Module1.@new(24u);
            global::Transact.YesLiquidateAccountResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLiquidateAccountResponseMessage.__ctor(memory, accountId, error) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._liqAccountMessage = message;
        }

        public unsafe YesLiquidateAccountResponseMessageWrapper(global::System.Byte[] buffer)
        {
            global::Transact.YesLiquidateAccountResponseMessage* memory = (global::Transact.YesLiquidateAccountResponseMessage*)global::Module1.@new(24u);
            global::Transact.YesLiquidateAccountResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLiquidateAccountResponseMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._liqAccountMessage = message;
        }

        public unsafe YesLiquidateAccountResponseMessageWrapper()
            : base()
        {
            global::Transact.YesLiquidateAccountResponseMessage* memory = (global::Transact.YesLiquidateAccountResponseMessage*)global::Module1.@new(24u);
            global::Transact.YesLiquidateAccountResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLiquidateAccountResponseMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._liqAccountMessage = message;
        }

        /// <summary>
        /// Overwrites the account ID and error on the existing native message, so a
        /// default-constructed wrapper can be filled before Encode.
        /// </summary>
        public unsafe void setMessage(global::System.Int32 accountId, global::Transact.enumErrors error)
        {
            global::Transact.YesLiquidateAccountResponseMessage.setMessage(this._liqAccountMessage, accountId, error);
        }

        /// <summary>
        /// Copies exactly getBufferSize bytes from the native buffer into a fresh managed array.
        /// </summary>
        public virtual unsafe global::System.Byte[] Encode()
        {
            byte[] buffer;
            global::System.Int32 size = global::Transact.YesLiquidateAccountResponseMessage.getBufferSize(this._liqAccountMessage);
            buffer = new byte[size];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)global::Transact.YesLiquidateAccountResponseMessage.getBuffer(this._liqAccountMessage), buffer, 0, size);
            return buffer;
        }

        public unsafe global::System.Int32 AccountId
        {
            get
            {
                return global::Transact.YesLiquidateAccountResponseMessage.getAccountId(this._liqAccountMessage);
            }
        }

        public unsafe global::Transact.CommonEnums.enumErrors errorCode
        {
            get
            {
                return global::Transact.YesLiquidateAccountResponseMessage.getResponseError(this._liqAccountMessage);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }


    public partial class YesLockoutAccountMessageWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native lockout request; its constructors allocate a 20-byte block for it.
        /// </summary>
        private unsafe global::Transact.YesLockoutAccountMessage* _lockOutMessage;

        /// <summary>
        /// Builds the lockout request from an account ID alone.
        /// </summary>
        public unsafe YesLockoutAccountMessageWrapper(global::System.Int32 accountId)
            : base()
        {
            global::Transact.YesLockoutAccountMessage* memory = (global::Transact.YesLockoutAccountMessage*)global::Module1.@new(20u);
            global::Transact.YesLockoutAccountMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLockoutAccountMessage.__ctor(memory, accountId) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._lockOutMessage = message;
        }

        public unsafe YesLockoutAccountMessageWrapper(global::System.Byte[] buffer)
        {
            global::Transact.YesLockoutAccountMessage* memory = (global::Transact.YesLockoutAccountMessage*)global::Module1.@new(20u);
            global::Transact.YesLockoutAccountMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLockoutAccountMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._lockOutMessage = message;
        }

        public unsafe YesLockoutAccountMessageWrapper()
            : base()
        {
            global::Transact.YesLockoutAccountMessage* memory = (global::Transact.YesLockoutAccountMessage*)global::Module1.@new(20u);
            global::Transact.YesLockoutAccountMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLockoutAccountMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._lockOutMessage = message;
        }

        /// <summary>
        /// Replaces the account ID in the existing native message, without reallocating it.
        /// </summary>
        public unsafe void setMessage(global::System.Int32 accountId)
        {
            global::Transact.YesLockoutAccountMessage.setMessage(this._lockOutMessage, accountId);
        }

        public virtual unsafe global::System.Byte[] Encode()
        {
            byte[] buffer;
            global::System.Int32 size = global::Transact.YesLockoutAccountMessage.getBufferSize(this._lockOutMessage);
            buffer = new byte[size];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)global::Transact.YesLockoutAccountMessage.getBuffer(this._lockOutMessage), buffer, 0, size);
            return buffer;
        }

        public unsafe global::System.Int32 AccountId
        {
            get
            {
                return global::Transact.YesLockoutAccountMessage.getAccountId(this._lockOutMessage);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesLockoutAccountResponseMessageWrapper : IDisposable, IWireTypes
    {
        /// <summary>
        /// Native lockout response; its constructors allocate a 24-byte block for it.
        /// </summary>
        private unsafe global::Transact.YesLockoutAccountResponseMessage* _lockOutMessage;

        /// <summary>
        /// Builds the response from an account ID and an error; on a throw the raw block is freed
        /// before the exception propagates.
        /// </summary>
        public unsafe YesLockoutAccountResponseMessageWrapper(global::System.Int32 accountId, global::Transact.enumErrors error)
            : base()
        {
            global::Transact.YesLockoutAccountResponseMessage* memory = (global::Transact.YesLockoutAccountResponseMessage*)global::Module1.@new(24u);
            global::Transact.YesLockoutAccountResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLockoutAccountResponseMessage.__ctor(memory, accountId, error) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._lockOutMessage = message;
        }

        public unsafe YesLockoutAccountResponseMessageWrapper(global::System.Byte[] buffer)
        {
            global::Transact.YesLockoutAccountResponseMessage* memory = (global::Transact.YesLockoutAccountResponseMessage*)global::Module1.@new(24u);
            global::Transact.YesLockoutAccountResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLockoutAccountResponseMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._lockOutMessage = message;
        }

        public unsafe YesLockoutAccountResponseMessageWrapper()
            : base()
        {
            global::Transact.YesLockoutAccountResponseMessage* memory = (global::Transact.YesLockoutAccountResponseMessage*)global::Module1.@new(24u);
            global::Transact.YesLockoutAccountResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLockoutAccountResponseMessage.__ctor(memory) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._lockOutMessage = message;
        }

        /// <summary>
        /// Overwrites the account ID and error in place on the existing native message.
        /// </summary>
        public unsafe void setMessage(global::System.Int32 accountId, global::Transact.enumErrors error)
        {
            global::Transact.YesLockoutAccountResponseMessage.setMessage(this._lockOutMessage, accountId, error);
        }

        public virtual unsafe global::System.Byte[] Encode()
        {
            byte[] buffer;
            global::System.Int32 size = global::Transact.YesLockoutAccountResponseMessage.getBufferSize(this._lockOutMessage);
            buffer = new byte[size];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)global::Transact.YesLockoutAccountResponseMessage.getBuffer(this._lockOutMessage), buffer, 0, size);
            return buffer;
        }

        public unsafe global::System.Int32 AccountId
        {
            get
            {
                return global::Transact.YesLockoutAccountResponseMessage.getAccountId(this._lockOutMessage);
            }
        }

        public unsafe global::Transact.CommonEnums.enumErrors errorCode
        {
            get
            {
                return global::Transact.YesLockoutAccountResponseMessage.getResponseError(this._lockOutMessage);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesLogonMessageWrapper : IDisposable
    {
        /// <summary>
        /// Native logon message that logonID reads from.
        /// </summary>
        private unsafe global::Transact.YesLogonMessage* _logonMessage;

        public unsafe global::System.Int32 logonID
        {
            get
            {
                return global::Transact.YesLogonMessage.getLogonID(this._logonMessage);
            }
        }

        /// <summary>
        /// Builds a managed string from a null-terminated run of 16-bit characters; UInt16 and Char
        /// are both 16 bits wide, so the pointer is reinterpreted without conversion. The
        /// String(char*) constructor copies up to the first zero character and returns an empty
        /// string for a null pointer. Example: units 0x0041, 0x0042, 0x0000 give "AB".
        /// </summary>
        private unsafe global::System.String ConvertFromWChar(global::System.UInt16* input)
        {
            global::System.String result = new global::System.String((global::System.Char*)input);
            return result;
        }


        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesLogonResponseMessageWrapper : IDisposable
    {
        /// <summary>
        /// Native logon response, built by the constructor from logonID, euk and the response
        /// error.
        /// </summary>
        private unsafe global::Transact.YesLogonResponseMessage* _logonResponse;


        /// <summary>
        /// Allocates a 28-byte block and runs the native constructor with logonID, euk and
        /// responseError; on a throw the block is freed and the exception rethrown.
        /// </summary>
        public unsafe YesLogonResponseMessageWrapper(global::System.Int32 logonID, global::System.Int32 euk, global::Transact.CommonEnums.enumErrors responseError)
            : base()
        {
            global::Transact.YesLogonResponseMessage* memory = (global::Transact.YesLogonResponseMessage*)global::Module1.@new(28u);
            global::Transact.YesLogonResponseMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesLogonResponseMessage.__ctor(memory, logonID, euk, responseError) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._logonResponse = message;
        }

        /// <summary>
        /// Copies the native serialized response into a managed array sized by getBufferSize.
        /// </summary>
        public unsafe global::System.Byte[] GetBuffer()
        {
            global::System.Byte* source = global::Transact.YesLogonResponseMessage.getBuffer(this._logonResponse);
            global::System.Byte[] buffer = new global::System.Byte[global::Transact.YesLogonResponseMessage.getBufferSize(this._logonResponse)];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)source, buffer, 0, global::Transact.YesLogonResponseMessage.getBufferSize(this._logonResponse));
            return buffer;
        }

        public void Dispose()
        {
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }

    public partial class YesModifyMessageWrapper : IDisposable
    {
        /// <summary>
        /// Native modify message, built around the native order of the wrapper passed in.
        /// </summary>
        private unsafe global::Transact.YesModifyMessage* _modifyMessage;

        private WireOrderWrapper _order;

        /// <summary>
        /// Keeps the managed order, takes its native pointer, allocates 208 bytes and runs the
        /// native constructor with euk, freeing the block if that constructor throws.
        /// </summary>
        public unsafe YesModifyMessageWrapper(global::System.Int32 euk, WireOrderWrapper wireOrder)
            : base()
        {
            this._order = wireOrder;
            global::Transact.WireOrder* nativeOrder = wireOrder.GetWireOrder();
            global::Transact.YesModifyMessage* memory = (global::Transact.YesModifyMessage*)global::Module1.@new(208u);
            global::Transact.YesModifyMessage* message;
            try
            {
                message = memory != null ? global::Transact.YesModifyMessage.__ctor(memory, euk, nativeOrder) : null;
            }
            catch
            {
                global::Module1.delete((void*)memory);
                throw;
            }
            this._modifyMessage = message;
        }

        public unsafe global::System.Int32 exchangeUserKey
        {
            get
            {
                return global::Transact.YesModifyMessage.getExchangeUserKey(this._modifyMessage);
            }
            set
            {
                global::Transact.YesModifyMessage.setExchangeUserKey(this._modifyMessage, value);
            }
        }

        /// <summary>
        /// Replacing the wrapper here does not rebuild _modifyMessage, which keeps the order given
        /// at construction.
        /// </summary>
        public WireOrderWrapper Order
        {
            get
            {
                return this._order;
            }
            set
            {
                this._order = value;
            }
        }

        /// <summary>
        /// Copies the native bytes out; getBufferSize is read once for the array length and again
        /// for the copy count.
        /// </summary>
        public unsafe global::System.Byte[] GetBuffer()
        {
            global::System.Byte* source = global::Transact.YesModifyMessage.getBuffer(this._modifyMessage);
            global::System.Byte[] buffer = new global::System.Byte[global::Transact.YesModifyMessage.getBufferSize(this._modifyMessage)];
            global::System.Runtime.InteropServices.Marshal.Copy((global::System.IntPtr)(void*)source, buffer, 0, global::Transact.YesModifyMessage.getBufferSize(this._modifyMessage));
            return buffer;
        }

        public void Dispose()
        {
            // Runs Dispose(true) and then suppresses finalization for this object.
            this.Dispose(true);
            global::System.GC.SuppressFinalize(this);
        }
    }
}
