/*
 * Frees the native state held by a 12-byte error record through one native call.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct PluginErrorInfo
{
    public static unsafe void ReleaseNativeState(PluginErrorInfo* errorInfo)
    {
        Module1.DestroyPluginErrorInfo(errorInfo);
    }
}
