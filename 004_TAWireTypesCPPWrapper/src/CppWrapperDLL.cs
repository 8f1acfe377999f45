/*
 * Wraps native wire-protocol message objects in managed classes. Each constructor reserves a
 * fixed-size block with operator_new, builds the native message inside it through a matching
 * win_new_ call, and keeps the returned pointer in one private field. Every later getter, setter,
 * GetBuffer or Encode call passes that field back to the native library. Outgoing bytes are
 * produced by asking the native object for an address and a length and copying that many bytes
 * into a new managed array. Three wrappers also implement IWireTypes and can be filled from
 * received bytes through Decode.
 */
using System;

namespace TAWireTypesCPPWrapper {
    /// <summary>
    /// Contract for messages that travel both ways: Encode yields the bytes to send and Decode
    /// loads a received byte array into the message; in this file the risk-violation, logoff and
    /// full-account logon response wrappers implement it.
    /// </summary>
    public interface IWireTypes {
        byte[] Encode();
        void Decode(byte[] buffer);
    }

    public partial class YesModifyResponseMessageWrapper : IDisposable {
        /// <summary>
        /// Native response message owned by this wrapper; it stays null if operator_new returned
        /// null, and every property and GetBuffer call passes it to the native library without a
        /// null check.
        /// </summary>
        private unsafe Transact.YesModifyResponseMessage* _orderResponse;
        /// <summary>
        /// Managed order the response was built for; the default constructor leaves it null.
        /// </summary>
        private WireOrderWrapper _order;

        /// <summary>
        /// Setting Order replaces only the managed reference; the native message is not rebuilt, so
        /// errorCode, messageID, positionApplied and GetBuffer keep reflecting the order passed at
        /// construction.
        /// </summary>
        public WireOrderWrapper Order {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Read from the native message on every access; no value is cached on the managed side.
        /// </summary>
        public unsafe Transact.CommonEnums.enumErrors errorCode {
            get { return CppWrapperDLL.win_YesModifyResponseMessage_get_errorCode(_orderResponse); }
        }

        public unsafe Transact.msgID messageID {
            get { return CppWrapperDLL.win_YesModifyResponseMessage_get_messageID(_orderResponse); }
        }

        public unsafe int positionApplied {
            get { return CppWrapperDLL.win_YesModifyResponseMessage_get_positionApplied(_orderResponse); }
        }

        /// <summary>
        /// Builds the response in four steps: take the native WireOrder pointer from the managed
        /// order, reserve 208 bytes, construct the native message in that block with the error and
        /// applied position, then store the result. A null wireOrder throws on GetWireOrder before
        /// anything is allocated.
        /// </summary>
        public unsafe YesModifyResponseMessageWrapper(WireOrderWrapper wireOrder, Transact.CommonEnums.enumErrors responseError, int positionApplied) {
            _order = wireOrder;
            Transact.YesModifyResponseMessage* yesModifyRespnoseMessagePtr = null;
            Transact.WireOrder* wireOrderPtr = wireOrder.GetWireOrder();

            // The block must be at least as large as the native message, because it is handed to
            // the win_new_ call, which constructs the message inside this memory.
            Transact.YesModifyResponseMessage* yesModifyResponseMessagePtr1 = (Transact.YesModifyResponseMessage*)CppWrapperDLL.operator_new(208u);
            // constructed becomes true only after the native constructor returns; if that call
            // throws, the finally block frees the raw block so it does not leak, and the exception
            // still propagates to the caller.
            bool constructed = false;
            try {
                // When operator_new yields null no constructor runs, and the wrapper ends up
                // holding a null pointer instead of throwing.
                if (yesModifyResponseMessagePtr1 != null) {
                    yesModifyRespnoseMessagePtr = CppWrapperDLL.win_new_YesModifyResponseMessage(yesModifyResponseMessagePtr1, wireOrderPtr, responseError, positionApplied);
                }
                else {
                    yesModifyRespnoseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesModifyResponseMessagePtr1);
                }
            }

            _orderResponse = yesModifyRespnoseMessagePtr;
        }

        /// <summary>
        /// Same allocation sequence as the three-argument constructor, but the native constructor
        /// is called without a positionApplied value.
        /// </summary>
        public unsafe YesModifyResponseMessageWrapper(WireOrderWrapper wireOrder, Transact.CommonEnums.enumErrors responseError) {
            _order = wireOrder;
            Transact.YesModifyResponseMessage* yesModifyRespnoseMessagePtr = null;
            Transact.WireOrder* wireOrderPtr = wireOrder.GetWireOrder();

            Transact.YesModifyResponseMessage* yesModifyResponseMessagePtr1 = (Transact.YesModifyResponseMessage*)CppWrapperDLL.operator_new(208u);
            bool constructed = false;
            try {
                if (yesModifyResponseMessagePtr1 != null) {
                    yesModifyRespnoseMessagePtr = CppWrapperDLL.win_new_YesModifyResponseMessage(yesModifyResponseMessagePtr1, wireOrderPtr, responseError);
                }
                else {
                    yesModifyRespnoseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesModifyResponseMessagePtr1);
                }
            }

            _orderResponse = yesModifyRespnoseMessagePtr;
        }

        /// <summary>
        /// Builds an empty native response with no order attached; _order stays null until the
        /// Order setter is used.
        /// </summary>
        public unsafe YesModifyResponseMessageWrapper() {
            Transact.YesModifyResponseMessage* yesModifyRespnoseMessagePtr = null;

            Transact.YesModifyResponseMessage* yesModifyResponseMessagePtr1 = (Transact.YesModifyResponseMessage*)CppWrapperDLL.operator_new(208u);
            bool constructed = false;
            try {
                if (yesModifyResponseMessagePtr1 != null) {
                    yesModifyRespnoseMessagePtr = CppWrapperDLL.win_new_YesModifyResponseMessage(yesModifyResponseMessagePtr1);
                }
                else {
                    yesModifyRespnoseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesModifyResponseMessagePtr1);
                }
            }

            _orderResponse = yesModifyRespnoseMessagePtr;
        }

        /// <summary>
        /// Copies the native message's current bytes: the address and size come from the native
        /// object, a managed array of that size is allocated, and Marshal.Copy fills it. For
        /// example, a size of 40 gives a 40-byte array holding the bytes at that address. The size
        /// is queried twice, so both answers must agree; zero gives an empty array, and a negative
        /// size makes the array allocation throw.
        /// </summary>
        public unsafe byte[] GetBuffer() {
            byte* tempBuffer = CppWrapperDLL.win_YesModifyResponseMessage_getBufferAddress(_orderResponse);

            byte[] buffer = new byte[CppWrapperDLL.win_YesModifyResponseMessage_getBufferSize(_orderResponse)];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)tempBuffer, buffer, 0, CppWrapperDLL.win_YesModifyResponseMessage_getBufferSize(_orderResponse));

            return buffer;
        }

        /// <summary>
        /// Forwards to the Dispose(bool) overload with true, then tells the runtime not to run this
        /// object's finalizer, since disposal has already been done explicitly.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesNotifyRiskViolationMessageWrapper : IWireTypes, IDisposable {
        /// <summary>
        /// Native risk-violation message owned by this wrapper; the three field properties below
        /// write straight into memory reached through it.
        /// </summary>
        private unsafe Transact.YesNotifyRiskViolationMessage* _notifyRiskViolation;

        /// <summary>
        /// Builds an empty native message in a 60-byte block, then loads the received bytes into
        /// it; Decode runs only after the field holds the new message.
        /// </summary>
        public unsafe YesNotifyRiskViolationMessageWrapper(byte[] buffer) {

            Transact.YesNotifyRiskViolationMessage* notifyRiskViolationPtr = null;
            Transact.YesNotifyRiskViolationMessage* yesNotifyRiskViolationPtr1 = (Transact.YesNotifyRiskViolationMessage*)CppWrapperDLL.operator_new(60u);
            bool constructed = false;
            try {
                if (yesNotifyRiskViolationPtr1 != null) {
                    notifyRiskViolationPtr = CppWrapperDLL.win_new_YesNotifyRiskViolationMessage(yesNotifyRiskViolationPtr1);
                }
                else {
                    notifyRiskViolationPtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesNotifyRiskViolationPtr1);
                }
            }

            _notifyRiskViolation = notifyRiskViolationPtr;
            Decode(buffer);
        }

        /// <summary>
        /// Builds an empty native message with the same 60-byte allocation and free-on-failure
        /// rule, without decoding anything.
        /// </summary>
        public unsafe YesNotifyRiskViolationMessageWrapper() {
            Transact.YesNotifyRiskViolationMessage* notifyRiskViolationPtr = null;
            Transact.YesNotifyRiskViolationMessage* yesNotifyRiskViolationPtr1 = (Transact.YesNotifyRiskViolationMessage*)CppWrapperDLL.operator_new(60u);
            bool constructed = false;
            try {
                if (yesNotifyRiskViolationPtr1 != null) {
                    notifyRiskViolationPtr = CppWrapperDLL.win_new_YesNotifyRiskViolationMessage(yesNotifyRiskViolationPtr1);
                }
                else {
                    notifyRiskViolationPtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesNotifyRiskViolationPtr1);
                }
            }

            _notifyRiskViolation = notifyRiskViolationPtr;
        }

        /// <summary>
        /// Asks the native side for the encoded length first, then for the encoded bytes' address,
        /// and copies exactly that length into a new managed array. For a length of 12, the result
        /// is 12 bytes taken from the returned address.
        /// </summary>
        public virtual unsafe byte[] Encode() {
            int encodeSize = CppWrapperDLL.win_YesNotifyRiskViolationMessage_encode_size(_notifyRiskViolation);

            byte* encodePtr = CppWrapperDLL.win_YesNotifyRiskViolationMessage_encode(_notifyRiskViolation);
            byte[] data = new byte[encodeSize];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)encodePtr, data, 0, encodeSize);

            return data;
        }

        /// <summary>
        /// Fields are reached by raw offsets into the structure returned by
        /// YesNotifyRiskViolationMessage_Decoder_Encoder. Code is a 16-bit value at offset 0,
        /// MessageType a 32-bit value at offset 4, and AccountId a 32-bit value at offset 8, so
        /// AccountId covers bytes 8 to 11. These offsets must match the native layout exactly; a
        /// shifted field would silently read or overwrite its neighbour.
        /// </summary>
        public unsafe int AccountId {
            get { return *(int*)((byte*)CppWrapperDLL.YesNotifyRiskViolationMessage_Decoder_Encoder(_notifyRiskViolation) + 8); }
            set { *(int*)((byte*)CppWrapperDLL.YesNotifyRiskViolationMessage_Decoder_Encoder(_notifyRiskViolation) + 8) = value; }
        }

        /// <summary>
        /// Reads and writes only the first two bytes of the structure, and the structure pointer is
        /// fetched again on every access.
        /// </summary>
        public unsafe short Code {
            get { return *(short*)CppWrapperDLL.YesNotifyRiskViolationMessage_Decoder_Encoder(_notifyRiskViolation); }
            set { *(short*)CppWrapperDLL.YesNotifyRiskViolationMessage_Decoder_Encoder(_notifyRiskViolation) = value; }
        }


        /// <summary>
        /// Occupies bytes 4 to 7; bytes 2 and 3, between Code and this field, are not touched by
        /// any property here.
        /// </summary>
        public unsafe int MessageType {
            get { return *(int*)((byte*)CppWrapperDLL.YesNotifyRiskViolationMessage_Decoder_Encoder(_notifyRiskViolation) + 4); }
            set { *(int*)((byte*)CppWrapperDLL.YesNotifyRiskViolationMessage_Decoder_Encoder(_notifyRiskViolation) + 4) = value; }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesOpenOrderMessageWrapper : IDisposable {
        /// <summary>
        /// Native open-order message owned by this wrapper, built from the order passed to the
        /// constructor.
        /// </summary>
        private unsafe Transact.YesOpenOrderMessage* _openOrderMessage;
        private WireOrderWrapper _order;

        /// <summary>
        /// Uses a 200-byte block and the same free-on-failure rule as the other wrappers; the
        /// native WireOrder pointer is fetched from the managed order before allocation, so a null
        /// order throws before any memory is reserved.
        /// </summary>
        public unsafe YesOpenOrderMessageWrapper(WireOrderWrapper wireOrder) {
            _order = wireOrder;
            Transact.YesOpenOrderMessage* yesOpenOrderMessagePtr = null;
            Transact.WireOrder* wireOrderPtr = wireOrder.GetWireOrder();

            Transact.YesOpenOrderMessage* yesOpenOrderMessagePtr1 = (Transact.YesOpenOrderMessage*)CppWrapperDLL.operator_new(200u);
            bool constructed = false;
            try {
                if (yesOpenOrderMessagePtr1 != null) {
                    yesOpenOrderMessagePtr = CppWrapperDLL.win_new_YesOpenOrderMessage(yesOpenOrderMessagePtr1, wireOrderPtr);
                }
                else {
                    yesOpenOrderMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesOpenOrderMessagePtr1);
                }
            }

            _openOrderMessage = yesOpenOrderMessagePtr;
        }

        /// <summary>
        /// Read from the native message on each access.
        /// </summary>
        public unsafe Transact.msgID messageID {
            get { return CppWrapperDLL.win_YesOpenOrderMessage_get_messageID(_openOrderMessage); }
        }

        /// <summary>
        /// Replaces only the managed reference; the native message keeps what it was constructed
        /// from.
        /// </summary>
        public WireOrderWrapper Order {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Same copy sequence as the other GetBuffer methods: native address, native size read
        /// twice, then a Marshal.Copy of that many bytes into a new array.
        /// </summary>
        public unsafe byte[] GetBuffer() {
            byte* tempBuffer = CppWrapperDLL.win_YesOpenOrderMessage_getBufferAddress(_openOrderMessage);

            byte[] buffer = new byte[CppWrapperDLL.win_YesOpenOrderMessage_getBufferSize(_openOrderMessage)];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)tempBuffer, buffer, 0, CppWrapperDLL.win_YesOpenOrderMessage_getBufferSize(_openOrderMessage));

            return buffer;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    }

    public partial class YesOrderMessageWrapper : IDisposable {
        /// <summary>
        /// Native order message owned by this wrapper, constructed with an exchange user key and an
        /// order.
        /// </summary>
        private unsafe Transact.YesOrderMessage* _orderMessage;
        private WireOrderWrapper _order;

        /// <summary>
        /// euk is passed straight to the native constructor together with the native WireOrder
        /// pointer; the 208-byte block is freed again only if that constructor throws.
        /// </summary>
        public unsafe YesOrderMessageWrapper(int euk, WireOrderWrapper wireOrder) {
            _order = wireOrder;
            Transact.YesOrderMessage* yesOrderMessagePtr = null;
            Transact.WireOrder* wireOrderPtr = wireOrder.GetWireOrder();

            Transact.YesOrderMessage* yesOrderMessagePtr1 = (Transact.YesOrderMessage*)CppWrapperDLL.operator_new(208u);
            bool constructed = false;
            try {
                if (yesOrderMessagePtr1 != null) {
                    yesOrderMessagePtr = CppWrapperDLL.win_new_YesOrderMessage(yesOrderMessagePtr1, euk, wireOrderPtr);
                }
                else {
                    yesOrderMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesOrderMessagePtr1);
                }
            }

            _orderMessage = yesOrderMessagePtr;
        }

        /// <summary>
        /// Both directions go through the native message rather than a managed copy.
        /// </summary>
        public unsafe int exchangeUserKey {
            get { return CppWrapperDLL.win_YesOrderMessage_get_exchangeUserKey(_orderMessage); }
            set { CppWrapperDLL.win_YesOrderMessage_set_exchangeUserKey(_orderMessage, value); }
        }


        public WireOrderWrapper Order {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Bytes are copied at call time, so a later change made through exchangeUserKey does not
        /// reach an array that was already returned.
        /// </summary>
        public unsafe byte[] GetBuffer() {
            byte* tempBuffer = CppWrapperDLL.win_YesOrderMessage_getBufferAddress(_orderMessage);

            byte[] buffer = new byte[CppWrapperDLL.win_YesOrderMessage_getBufferSize(_orderMessage)];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)tempBuffer, buffer, 0, CppWrapperDLL.win_YesOrderMessage_getBufferSize(_orderMessage));

            return buffer;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesOrderResponseMessageWrapper : IDisposable {
        /// <summary>
        /// Native order response owned by this wrapper; null if operator_new returned null.
        /// </summary>
        private unsafe Transact.YesOrderResponseMessage* _orderResponse;
        private WireOrderWrapper _order;

        /// <summary>
        /// Replaces only the managed reference; the native response was built from the order given
        /// to the constructor.
        /// </summary>
        public WireOrderWrapper Order {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// errorCode, messageID and positionApplied are all read from the native response each time
        /// they are accessed.
        /// </summary>
        public unsafe Transact.CommonEnums.enumErrors errorCode {
            get { return CppWrapperDLL.win_YesOrderResponseMessage_get_errorCode(_orderResponse); }
        }

        public unsafe Transact.msgID messageID {
            get { return CppWrapperDLL.win_YesOrderResponseMessage_get_messageID(_orderResponse); }
        }

        public unsafe int positionApplied {
            get { return CppWrapperDLL.win_YesOrderResponseMessage_get_positionApplied(_orderResponse); }
        }

        /// <summary>
        /// Takes the native WireOrder pointer from wireOrder, reserves 208 bytes, constructs the
        /// response in place with the error and position, and frees the block only if that
        /// construction throws.
        /// </summary>
        public unsafe YesOrderResponseMessageWrapper(WireOrderWrapper wireOrder, Transact.CommonEnums.enumErrors responseError, int positionApplied) {
            _order = wireOrder;
            Transact.YesOrderResponseMessage* yesOrderRespnoseMessagePtr = null;
            Transact.WireOrder* wireOrderPtr = wireOrder.GetWireOrder();

            Transact.YesOrderResponseMessage* yesOrderResponseMessagePtr1 = (Transact.YesOrderResponseMessage*)CppWrapperDLL.operator_new(208u);
            bool constructed = false;
            try {
                if (yesOrderResponseMessagePtr1 != null) {
                    yesOrderRespnoseMessagePtr = CppWrapperDLL.win_new_YesOrderResponseMessage(yesOrderResponseMessagePtr1, wireOrderPtr, responseError, positionApplied);
                }
                else {
                    yesOrderRespnoseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesOrderResponseMessagePtr1);
                }
            }

            _orderResponse = yesOrderRespnoseMessagePtr;
        }

        /// <summary>
        /// Like the three-argument constructor, but no position value is passed to the native
        /// constructor.
        /// </summary>
        public unsafe YesOrderResponseMessageWrapper(WireOrderWrapper wireOrder, Transact.CommonEnums.enumErrors responseError) {
            _order = wireOrder;
            Transact.YesOrderResponseMessage* yesOrderRespnoseMessagePtr = null;
            Transact.WireOrder* wireOrderPtr = wireOrder.GetWireOrder();

            Transact.YesOrderResponseMessage* yesOrderResponseMessagePtr1 = (Transact.YesOrderResponseMessage*)CppWrapperDLL.operator_new(208u);
            bool constructed = false;
            try {
                if (yesOrderResponseMessagePtr1 != null) {
                    yesOrderRespnoseMessagePtr = CppWrapperDLL.win_new_YesOrderResponseMessage(yesOrderResponseMessagePtr1, wireOrderPtr, responseError);
                }
                else {
                    yesOrderRespnoseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesOrderResponseMessagePtr1);
                }
            }

            _orderResponse = yesOrderRespnoseMessagePtr;
        }

        /// <summary>
        /// Unlike the matching modify-response wrapper, this default constructor also creates a new
        /// WireOrderWrapper, so Order is not null right after construction.
        /// </summary>
        public unsafe YesOrderResponseMessageWrapper() {
            Transact.YesOrderResponseMessage* yesOrderRespnoseMessagePtr = null;

            Transact.YesOrderResponseMessage* yesOrderResponseMessagePtr1 = (Transact.YesOrderResponseMessage*)CppWrapperDLL.operator_new(208u);
            bool constructed = false;
            try {
                if (yesOrderResponseMessagePtr1 != null) {
                    yesOrderRespnoseMessagePtr = CppWrapperDLL.win_new_YesOrderResponseMessage(yesOrderResponseMessagePtr1);
                }
                else {
                    yesOrderRespnoseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesOrderResponseMessagePtr1);
                }
            }

            _orderResponse = yesOrderRespnoseMessagePtr;
            // This managed order is not passed to the native response, which was constructed
            // without an order.
            _order = new WireOrderWrapper();
        }

        /// <summary>
        /// Copies the native bytes the same way as the other GetBuffer methods; the size call is
        /// made twice, and both answers must agree.
        /// </summary>
        public unsafe byte[] GetBuffer() {
            byte* tempBuffer = CppWrapperDLL.win_YesOrderResponseMessage_getBufferAddress(_orderResponse);

            byte[] buffer = new byte[CppWrapperDLL.win_YesOrderResponseMessage_getBufferSize(_orderResponse)];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)tempBuffer, buffer, 0, CppWrapperDLL.win_YesOrderResponseMessage_getBufferSize(_orderResponse));

            return buffer;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesStartUpExchangeMessageWrapper : IDisposable {
        /// <summary>
        /// Native start-up message owned by this wrapper; the only construction path is the default
        /// one.
        /// </summary>
        private unsafe Transact.YesStartUpExchangeMessage* _startupMessage;

        public unsafe YesStartUpExchangeMessageWrapper() {
            Transact.YesStartUpExchangeMessage* yesStartup = null;

            // The largest block in this file at 532 bytes; as elsewhere, it must hold the whole
            // native object being constructed in it.
            Transact.YesStartUpExchangeMessage* yesStartUpExchangeMessagePtr1 = (Transact.YesStartUpExchangeMessage*)CppWrapperDLL.operator_new(532u);
            bool constructed = false;
            try {
                if (yesStartUpExchangeMessagePtr1 != null) {
                    yesStartup = CppWrapperDLL.win_new_YesStartUpExchangeMessage(yesStartUpExchangeMessagePtr1);
                }
                else {
                    yesStartup = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesStartUpExchangeMessagePtr1);
                }
            }

            _startupMessage = yesStartup;
        }

        /// <summary>
        /// Returns a copy of the native buffer taken at call time; a zero size gives an empty
        /// array.
        /// </summary>
        public unsafe byte[] GetBuffer() {
            byte* tempBuffer = CppWrapperDLL.win_YesStartUpExchangeMessage_getBufferAddress(_startupMessage);

            byte[] buffer = new byte[CppWrapperDLL.win_YesStartUpExchangeMessage_getBufferSize(_startupMessage)];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)tempBuffer, buffer, 0, CppWrapperDLL.win_YesStartUpExchangeMessage_getBufferSize(_startupMessage));

            return buffer;
        }

        /// <summary>
        /// Reads UTF-16 code units from input up to the first zero unit, treating each UInt16 as a
        /// char. A null pointer yields an empty string, and input with no terminating zero would be
        /// read past its end.
        /// </summary>
        private unsafe string ConvertFromWChar(UInt16* input) {
            string value = new string((char*)input);

            return value;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesSubscribeMessageWrapper : IDisposable {
        /// <summary>
        /// Native subscribe message owned by this wrapper; exchangeUserKey reads it through a
        /// native getter.
        /// </summary>
        private unsafe Transact.YesSubscribeMessage* _subscribeMessage;
        /// <summary>
        /// Managed contract kept alongside the native message; it is not handed to the native
        /// constructor here.
        /// </summary>
        private WireContractWrapper _wireContract;

        public WireContractWrapper Contract {
            get { return _wireContract; }
            set { _wireContract = value; }
        }

        /// <summary>
        /// Read-only here; taken from the native message on each access.
        /// </summary>
        public unsafe int exchangeUserKey {
            get { return CppWrapperDLL.win_YesSubscribeMessage_get_exchangeUserKey(_subscribeMessage); }
        }

        /// <summary>
        /// Reserves 96 bytes, constructs an empty native subscribe message in them, then attaches a
        /// new empty WireContractWrapper so Contract starts out non-null.
        /// </summary>
        public unsafe YesSubscribeMessageWrapper() {
            Transact.YesSubscribeMessage* yesSubscribeMessagePtr = null;

            Transact.YesSubscribeMessage* yesSubscribeMessagePtr1 = (Transact.YesSubscribeMessage*)CppWrapperDLL.operator_new(96u);
            bool constructed = false;
            try {
                if (yesSubscribeMessagePtr1 != null) {
                    yesSubscribeMessagePtr = CppWrapperDLL.win_new_YesSubscribeMessage(yesSubscribeMessagePtr1);
                }
                else {
                    yesSubscribeMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSubscribeMessagePtr1);
                }
            }

            _subscribeMessage = yesSubscribeMessagePtr;
            _wireContract = new WireContractWrapper();
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesSubscribeResponseMessageWrapper : IDisposable {
        /// <summary>
        /// Native subscribe response owned by this wrapper; errorCode and GetBuffer read it through
        /// native calls.
        /// </summary>
        private unsafe Transact.YesSubscribeResponseMessage* _responseMessage;

        public unsafe Transact.CommonEnums.enumErrors errorCode {
            get { return CppWrapperDLL.win_YesSubscribeResponseMessage_get_errorCode(_responseMessage); }
        }

        /// <summary>
        /// Builds a 20-byte native response carrying only the given error code.
        /// </summary>
        public unsafe YesSubscribeResponseMessageWrapper(Transact.CommonEnums.enumErrors responseError) {
            Transact.YesSubscribeResponseMessage* yesSubscribeResponseMessagePtr = null;

            Transact.YesSubscribeResponseMessage* yesSubscribeResponseMessagePtr1 = (Transact.YesSubscribeResponseMessage*)CppWrapperDLL.operator_new(20u);
            bool constructed = false;
            try {
                if (yesSubscribeResponseMessagePtr1 != null) {
                    yesSubscribeResponseMessagePtr = CppWrapperDLL.win_new_YesSubscribeResponseMessage(yesSubscribeResponseMessagePtr1, responseError);
                }
                else {
                    yesSubscribeResponseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSubscribeResponseMessagePtr1);
                }
            }

            _responseMessage = yesSubscribeResponseMessagePtr;

        }

        /// <summary>
        /// Builds a 20-byte native response using the native constructor's defaults.
        /// </summary>
        public unsafe YesSubscribeResponseMessageWrapper() {
            Transact.YesSubscribeResponseMessage* yesSubscribeResponseMessagePtr = null;

            Transact.YesSubscribeResponseMessage* yesSubscribeResponseMessagePtr1 = (Transact.YesSubscribeResponseMessage*)CppWrapperDLL.operator_new(20u);
            bool constructed = false;
            try {
                if (yesSubscribeResponseMessagePtr1 != null) {
                    yesSubscribeResponseMessagePtr = CppWrapperDLL.win_new_YesSubscribeResponseMessage(yesSubscribeResponseMessagePtr1);
                }
                else {
                    yesSubscribeResponseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSubscribeResponseMessagePtr1);
                }
            }

            _responseMessage = yesSubscribeResponseMessagePtr;

        }

        /// <summary>
        /// Builds a separate native response from the bytes at the source message's buffer address;
        /// only the new message is stored in the field, and responseMessage itself is not kept.
        /// </summary>
        public unsafe YesSubscribeResponseMessageWrapper(Transact.YesSubscribeResponseMessage* responseMessage) {
            // The new message is built from the source's buffer address, so the source must stay
            // alive until construction finishes.

            Transact.YesSubscribeResponseMessage* yesSubscribeResponseMessagePtr = null;
            Transact.YesSubscribeResponseMessage* yesSubscribeResponseMessagePtr1 = (Transact.YesSubscribeResponseMessage*)CppWrapperDLL.operator_new(20u);
            bool constructed = false;
            try {
                if (yesSubscribeResponseMessagePtr1 != null) {
                    yesSubscribeResponseMessagePtr = CppWrapperDLL.win_new_YesSubscribeResponseMessage(yesSubscribeResponseMessagePtr1, CppWrapperDLL.win_YesSubscribeResponseMessage_getBufferAddress(responseMessage));
                }
                else {
                    yesSubscribeResponseMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSubscribeResponseMessagePtr1);
                }
            }
            _responseMessage = yesSubscribeResponseMessagePtr;
        }

        /// <summary>
        /// Copies the native buffer into a new managed array whose length is the native size.
        /// </summary>
        public unsafe byte[] GetBuffer() {
            byte* tempBuffer = CppWrapperDLL.win_YesSubscribeResponseMessage_getBufferAddress(_responseMessage);

            byte[] buffer = new byte[CppWrapperDLL.win_YesSubscribeResponseMessage_getBufferSize(_responseMessage)];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)tempBuffer, buffer, 0, CppWrapperDLL.win_YesSubscribeResponseMessage_getBufferSize(_responseMessage));

            return buffer;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesSystemLogoffMessageWrapper : IWireTypes, IDisposable {
        /// <summary>
        /// Native logoff message owned by this wrapper; SessionId reads and writes it through
        /// native accessors.
        /// </summary>
        private unsafe Transact.YesSystemLogoffMessage* _loggoffMessage;

        /// <summary>
        /// Constructs an empty logoff message in a 20-byte block, then writes the session id into
        /// it. The put call uses the pointer just stored, which is null if operator_new returned
        /// null.
        /// </summary>
        public unsafe YesSystemLogoffMessageWrapper(int sessionID) {
            Transact.YesSystemLogoffMessage* loggoffMessagePtr = null;
            Transact.YesSystemLogoffMessage* yesSystemLogoffMessagePtr1 = (Transact.YesSystemLogoffMessage*)CppWrapperDLL.operator_new(20u);
            bool constructed = false;
            try {
                if (yesSystemLogoffMessagePtr1 != null) {
                    loggoffMessagePtr = CppWrapperDLL.win_new_YesSystemLogoffMessage(yesSystemLogoffMessagePtr1);
                }
                else {
                    loggoffMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSystemLogoffMessagePtr1);
                }
            }
            _loggoffMessage = loggoffMessagePtr;
            // The session id is set only after construction, because the native constructor used
            // here takes no arguments.
            CppWrapperDLL.win_YesSystemLogoffMessage_put_sessionId(loggoffMessagePtr, sessionID);
        }

        /// <summary>
        /// Constructs an empty message, then lets Decode fill it from buffer; Decode runs only
        /// after the field has been assigned.
        /// </summary>
        public unsafe YesSystemLogoffMessageWrapper(byte[] buffer) {

            Transact.YesSystemLogoffMessage* loggoffMessagePtr = null;
            Transact.YesSystemLogoffMessage* yesSystemLogoffMessagePtr1 = (Transact.YesSystemLogoffMessage*)CppWrapperDLL.operator_new(20u);
            bool constructed = false;
            try {
                if (yesSystemLogoffMessagePtr1 != null) {
                    loggoffMessagePtr = CppWrapperDLL.win_new_YesSystemLogoffMessage(yesSystemLogoffMessagePtr1);
                }
                else {
                    loggoffMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSystemLogoffMessagePtr1);
                }
            }
            _loggoffMessage = loggoffMessagePtr;
            Decode(buffer);
        }

        /// <summary>
        /// Empty logoff message; SessionId keeps whatever the native constructor gives it until it
        /// is set.
        /// </summary>
        public unsafe YesSystemLogoffMessageWrapper() {
            Transact.YesSystemLogoffMessage* loggoffMessagePtr = null;
            Transact.YesSystemLogoffMessage* yesSystemLogoffMessagePtr1 = (Transact.YesSystemLogoffMessage*)CppWrapperDLL.operator_new(20u);
            bool constructed = false;
            try {
                if (yesSystemLogoffMessagePtr1 != null) {
                    loggoffMessagePtr = CppWrapperDLL.win_new_YesSystemLogoffMessage(yesSystemLogoffMessagePtr1);
                }
                else {
                    loggoffMessagePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSystemLogoffMessagePtr1);
                }
            }
            _loggoffMessage = loggoffMessagePtr;

        }

        /// <summary>
        /// Queries the size first, then the encoded address, then copies exactly that many bytes.
        /// For a size of 8, the result is an 8-byte array.
        /// </summary>
        public virtual unsafe byte[] Encode() {
            int encodeSize = CppWrapperDLL.win_YesSystemLogoffMessage_encode_size(_loggoffMessage);

            byte* encodePtr = CppWrapperDLL.win_YesSystemLogoffMessage_encode(_loggoffMessage);
            byte[] data = new byte[encodeSize];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)encodePtr, data, 0, encodeSize);

            return data;
        }

        /// <summary>
        /// Reads and writes go straight to the native message; no managed copy of the id is kept.
        /// </summary>
        public unsafe int SessionId {
            get { return CppWrapperDLL.win_YesSystemLogoffMessage_get_sessionId(_loggoffMessage); }
            set { CppWrapperDLL.win_YesSystemLogoffMessage_put_sessionId(_loggoffMessage, value); }
        }


        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class YesSystemLogonUsingFullAccountResponseMessageWrapper : IWireTypes, IDisposable {
        /// <summary>
        /// Native full-account logon response owned by this wrapper; sessionId, accountId and
        /// errorCode read and write it through native accessors.
        /// </summary>
        private unsafe Transact.YesSystemLogonUsingFullAccountResponseMessage* _logonResponse;

        /// <summary>
        /// Passes all three values to the native constructor in one call, after reserving a 28-byte
        /// block that is freed again only if that constructor throws.
        /// </summary>
        public unsafe YesSystemLogonUsingFullAccountResponseMessageWrapper(int sessionID, int accountId, Transact.CommonEnums.enumErrors error) {
            Transact.YesSystemLogonUsingFullAccountResponseMessage* logonResponsePtr = null;

            Transact.YesSystemLogonUsingFullAccountResponseMessage* yesSystemLogonUsingFullAccountResponseMessagePtr1 = (Transact.YesSystemLogonUsingFullAccountResponseMessage*)CppWrapperDLL.operator_new(28u);
            bool constructed = false;
            try {
                if (yesSystemLogonUsingFullAccountResponseMessagePtr1 != null) {
                    logonResponsePtr = CppWrapperDLL.win_new_YesSystemLogonUsingFullAccountResponseMessage(yesSystemLogonUsingFullAccountResponseMessagePtr1, sessionID, accountId, error);
                }
                else {
                    logonResponsePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSystemLogonUsingFullAccountResponseMessagePtr1);
                }
            }
            _logonResponse = logonResponsePtr;
        }

        /// <summary>
        /// Constructs an empty native response, then lets Decode load buffer into it; the field is
        /// assigned before Decode runs.
        /// </summary>
        public unsafe YesSystemLogonUsingFullAccountResponseMessageWrapper(byte[] buffer) {

            Transact.YesSystemLogonUsingFullAccountResponseMessage* logonResponsePtr = null;

            Transact.YesSystemLogonUsingFullAccountResponseMessage* yesSystemLogonUsingFullAccountResponseMessagePtr1 = (Transact.YesSystemLogonUsingFullAccountResponseMessage*)CppWrapperDLL.operator_new(28u);
            bool constructed = false;
            try {
                if (yesSystemLogonUsingFullAccountResponseMessagePtr1 != null) {
                    logonResponsePtr = CppWrapperDLL.win_new_YesSystemLogonUsingFullAccountResponseMessage(yesSystemLogonUsingFullAccountResponseMessagePtr1);
                }
                else {
                    logonResponsePtr = null;
                }
                constructed = true;
            }
            finally {
                if (!constructed) {
                    CppWrapperDLL.operator_delete(yesSystemLogonUsingFullAccountResponseMessagePtr1);
                }
            }
            _logonResponse = logonResponsePtr;
            Decode(buffer);
        }

        /// <summary>
        /// Asks for the encoded length, then for the encoded bytes, and copies that many into a new
        /// array; a length of zero gives an empty array.
        /// </summary>
        public virtual unsafe byte[] Encode() {
            int encodeSize = CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_encode_size(_logonResponse);

            byte* encodePtr = CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_encode(_logonResponse);
            byte[] data = new byte[encodeSize];

            System.Runtime.InteropServices.Marshal.Copy((IntPtr)encodePtr, data, 0, encodeSize);

            return data;
        }

        /// <summary>
        /// Each of these properties forwards straight to a native getter or put call; nothing is
        /// cached in the managed wrapper.
        /// </summary>
        public unsafe int sessionId {
            get { return CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_get_sessionId(_logonResponse); }
            set { CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_put_sessionId(_logonResponse, value); }
        }

        public unsafe int accountId {
            get { return CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_get_accountId(_logonResponse); }
            set { CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_put_accountId(_logonResponse, value); }
        }

        public unsafe Transact.CommonEnums.enumErrors errorCode {
            get { return CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_get_errorCode(_logonResponse); }
            set { CppWrapperDLL.win_YesSystemLogonUsingFullAccountResponseMessage_put_errorCode(_logonResponse, value); }
        }

        /// <summary>
        /// Same disposal sequence as the other wrappers: Dispose(true) first, then finalization is
        /// suppressed.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
