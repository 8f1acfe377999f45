/*
 * Plain data that the host fills when describing a plug-in: each Topic pairs a topic type with its
 * fields.
 */
using System;
using MiroZa.quaviRel.Trading;
using System.Diagnostics;

namespace ManagedPluginHost
{
    [DebuggerDisplay("{Id}")]
    public struct TradeField
    {
        public string Id;
        /// <summary>
        /// Custom display name when one is set, otherwise the field Id.
        /// </summary>
        public string Name;
        public Type Type;
        public MiroZa.quaviRel.Trading.Attributes.FormatType Format;
        public bool Visible;
    }

    [DebuggerDisplay("{type}")]
    public struct Topic
    {
        public MiroZa.quaviRel.Trading.Internals.TopicType type;
        public TradeField[] fields;
    }
}
