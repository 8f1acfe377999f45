using System;
using System.Collections.Generic;
#if NATIVE

internal partial class Module1
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static System.ModuleHandle GetModuleHandle()
    {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }
    [System.Security.SecurityCriticalAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        System.IntPtr methodPointer;
        System.RuntimeMethodHandle methodHandle;
        System.ModuleHandle moduleHandle = GetModuleHandle();
        methodHandle = moduleHandle.ResolveMethodHandle((System.Int32)methodToken);
        methodPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)methodPointer.ToPointer();
    }
}
namespace msclr
{
    namespace interop
    {
        internal class context_node_base
        {
            public static bool _Needs_Context = true;
        }

        internal class marshal_context : global::System.IDisposable
        {
            internal readonly global::System.Collections.Generic.LinkedList<object> _clean_up_list = new global::System.Collections.Generic.LinkedList<object>();
            private void CleanUp()
            {
            global::System.Collections.Generic.LinkedList<object>.Enumerator enumerator = _clean_up_list.GetEnumerator();
            if (enumerator.MoveNext()) {
                do {
                global::System.IDisposable disposable = enumerator.Current as global::System.IDisposable;
                if (disposable != null) {
                disposable.Dispose();
                }
                }
                while (enumerator.MoveNext());
            }
            }
            protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
            {
            if (disposing) {
            CleanUp();
            }
            }
            public void Dispose()
            {
            Dispose(true);
            global::System.GC.SuppressFinalize(this);
            }
        }

        internal class UnmanagedBuffer : context_node_base, global::System.IDisposable
        {
        private unsafe sbyte* _ptr;
        private unsafe void ReleaseOnFinalize()
        {
        Module1.ReleaseBuffer((void*)_ptr);
        }
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute()]
        protected virtual unsafe void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        if (disposing) {
        Module1.ReleaseBuffer((void*)_ptr);
        } else {
        ReleaseOnFinalize();
        }
        }
        public void Dispose()
        {
        Dispose(true);
        global::System.GC.SuppressFinalize(this);
        }
        }

        internal class MarshalledString : context_node_base, global::System.IDisposable
        {
        public unsafe MarshalledString(ushort** _to_object, string _from_object)
        {
        global::System.IntPtr _local = global::System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);
        _ip = _local;
        *_to_object = (ushort*)_ip;
        }
        private nint _ip;
        private void FreeString()
        {
        if (_ip != global::System.IntPtr.Zero) {
        global::System.Runtime.InteropServices.Marshal.FreeHGlobal(_ip);
        }
        }
        [global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute()]
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
        if (disposing) {
        FreeString();
        } else {
        FreeString();
        }
        }
        public void Dispose()
        {
        Dispose(true);
        global::System.GC.SuppressFinalize(this);
        }
        }
    }
}
#endif

namespace Trading
{
    public partial class EventLog
    {
        public enum Verbosity { Normal, Debug };

        public struct Category
        {
            public string Value;

            public Category(string Value)
            {
                this.Value = Value;
            }
        };

        public struct SourceInformation
        {
            public Category Category;
            public string Function;

            public SourceInformation(String Function, Category Category)
            {
                this.Category = Category;
                this.Function = Function;
            }

            public SourceInformation(String Function) : this()
            {
                this.Function = Function;
            }

            public SourceInformation(Category Category) : this()
            {
                this.Category = Category;
            }
        };

        static IEventLogSink s_eventLogSink;

        public static void WriteLine(String format, params object[] arguments)
        {
            SourceInformation sourceInformation = new SourceInformation();
            WriteLine(Verbosity.Normal, sourceInformation, format, arguments);
        }

        static void SetEventLogSinkInternal(IEventLogSink pSink)
        {
            s_eventLogSink = pSink;
        }
    }
}
