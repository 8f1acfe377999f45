/*
 * Turns a table manager status into a readable message for each of the three known statuses.
 */
namespace VelraNor
{
    using System;
    using fxcore2;

    internal static class TableManagerStatusExtensions
    {
        public static string ToMessage(this O2GTableManagerStatus status)
        {
            switch (status)
            {
                case O2GTableManagerStatus.TablesLoadFailed:
                    return "JALMEREX Tables loading failed";

                case O2GTableManagerStatus.TablesLoaded:
                    return "JALMEREX Tables loaded";

                case O2GTableManagerStatus.TablesLoading:
                    return "JALMEREX Tables loading";

                default:
                    // Any other status value, including an undefined cast, throws with the
                    // parameter name "status".
                    throw new ArgumentOutOfRangeException("status");
            }
        }
    }
}
