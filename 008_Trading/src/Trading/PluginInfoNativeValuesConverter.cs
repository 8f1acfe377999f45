/*
 * Declares PluginInfoNativeValuesConverter with no members. It holds no state and performs no
 * conversion of its own; other code can use only its type name.
 */
using System;

using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;
using D = System.Decimal;


using FieldType = MiroZa.quaviRel.Trading.FieldType;
using PluginStatus = MiroZa.quaviRel.Trading.PluginStatus;
using SpreadType = MiroZa.quaviRel.Trading.SpreadType;
using OrderSpread = MiroZa.quaviRel.Trading.OrderSpread;
using ContainerValue = MiroZa.quaviRel.Trading.ContainerValue;
using ContextHelpIDEntry = MiroZa.quaviRel.Trading.ContextHelpIDEntry;
using PM = MiroZa.quaviRel.Trading.Internals.PluginMetaInfo;

namespace Trading
{
    class PluginInfoNativeValuesConverter
    {
    }
}
