/*
 * Connection settings type for the plugin; it adds nothing to ConnectionSettings.
 */
namespace PrivaRex
{
	using MiroZa.quaviRel.Trading;

	public sealed class PluginConnectionSettings : ConnectionSettings
	{
	}
}
