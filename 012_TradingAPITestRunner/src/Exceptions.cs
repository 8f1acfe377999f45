using System;
using System.Runtime.Serialization;

namespace TradingAPITestRunner
{
    /// <summary>
    /// A test condition did not hold. Serializable, because a test's error crosses from its own
    /// application domain to the runner's.
    /// </summary>
    [Serializable]
    public class ConditionFailedException : System.Exception
    {
        public ConditionFailedException(string Description) : base(Description) { }

        public ConditionFailedException(string Description, System.Exception Inner) : base(Description, Inner) { }

        protected ConditionFailedException(SerializationInfo Info, StreamingContext Context) : base(Info, Context) { }
    }

    /// <summary>
    /// A condition waited for did not become true before the timeout.
    /// </summary>
    [Serializable]
    public class WaitConditionFailedException : ConditionFailedException
    {
        public WaitConditionFailedException(string Description)
            : base(string.Format("Timed out waiting for {0}", Description)) { }

        protected WaitConditionFailedException(SerializationInfo Info, StreamingContext Context) : base(Info, Context) { }
    }

    /// <summary>
    /// The plug-in did not reach the connected state after Connect.
    /// </summary>
    [Serializable]
    public class WaitForConnectedStateFailedException : ConditionFailedException
    {
        public WaitForConnectedStateFailedException(WaitConditionFailedException Inner)
            : base("The add-in did not connect; check the connection settings. " + Inner.Message, Inner) { }

        protected WaitForConnectedStateFailedException(SerializationInfo Info, StreamingContext Context) : base(Info, Context) { }
    }
}
