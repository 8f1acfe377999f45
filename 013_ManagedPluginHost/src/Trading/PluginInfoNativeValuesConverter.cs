/*
 * Declares an empty unsafe class whose only member is a parameterless constructor.
 */
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Internals;

namespace Trading {
    unsafe class PluginInfoNativeValuesConverter {
        public PluginInfoNativeValuesConverter() {
        }
    }


}
