/*
 * Static holder for the plug-in instance, a meta-information provider with its partial and caching
 * flags, and the declared order types. The setters store these values and the getters return them
 * unchanged. Each bool getter carries U1, so the bool is marshalled as one byte to unmanaged
 * callers.
 */
using System.Runtime.InteropServices;

using MiroZa.quaviRel.Trading;
using Trading;

using IPMetaProvider = MiroZa.quaviRel.Trading.Internals.IPluginMetaInformationProvider;

using Exceptions = MiroZa.quaviRel.Trading.Exceptions;
using Internals = MiroZa.quaviRel.Trading.Internals;

class NativeTradingPluginAdaptorAccessor
{
    /// <summary>
    /// The provider and both flags are set together. Each derived pair,
    /// Partial/CompleteMetaInformation and Enable/DisableMetaInformationCaching, reads a single
    /// field, so the two answers in a pair are always opposite.
    /// </summary>
    public static void SetMetaInformation(IPMetaProvider value, bool partialMetaInformation, bool enableMetaInformationCaching)
    {
        m_metaInformationProvider = value;
        m_partialMetaInformation = partialMetaInformation;
        m_enableMetaInformationCaching = enableMetaInformationCaching;
    }

    public static void SetPlugin(IPlugin value)
    {
        m_plugin = value;
    }

    /// <summary>
    /// Installs AssemblyResolveHook first and UnhandledExceptionHook second; the second skips any
    /// part of itself that is already installed.
    /// </summary>
    public static void InstallHooks()
    {
        AssemblyResolveHook.InstallHook();
        UnhandledExceptionHook.InstallHook();
	}

    public static IPlugin Plugin { get { return m_plugin; } }
    public static IPMetaProvider MetaInformationProvider { get { return m_metaInformationProvider; } }

    /// <summary>
    /// True once SetPlugin or SetMetaInformation has stored a non-null value.
    /// </summary>
    public static bool HasOverrides
    { [return: MarshalAs(UnmanagedType.U1)]get { return m_plugin != null || m_metaInformationProvider != null; } }

    public static bool PartialMetaInformation
    { [return: MarshalAs(UnmanagedType.U1)]get { return m_partialMetaInformation; } }
    public static bool CompleteMetaInformation
    { [return: MarshalAs(UnmanagedType.U1)]get { return m_partialMetaInformation == false; } }

    public static bool EnableMetaInformationCaching
    { [return: MarshalAs(UnmanagedType.U1)]get { return m_enableMetaInformationCaching; } }
    public static bool DisableMetaInformationCaching
    { [return: MarshalAs(UnmanagedType.U1)]get { return m_enableMetaInformationCaching == false; } }

	public static OrderTypeDeclaration[] SupportedOrderTypes()
	{
		return m_supportedOrderTypes;
	}
	public static void setSupportedOrderTypes(OrderTypeDeclaration[] orderTypes)
	{
		m_supportedOrderTypes = orderTypes;
	}

    static IPlugin m_plugin;
    static IPMetaProvider m_metaInformationProvider;
	/// <summary>
	/// Caching stays on until SetMetaInformation passes false.
	/// </summary>
	static bool m_enableMetaInformationCaching = true;
	static bool m_partialMetaInformation;
	static OrderTypeDeclaration [] m_supportedOrderTypes;
}
