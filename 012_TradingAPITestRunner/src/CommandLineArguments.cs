namespace TradingAPITestRunner
{
    /// <summary>
    /// The program's command line: <c>TradingAPITestRunner.exe [plug-in directory]</c>.
    /// </summary>
    public static class CommandLineArguments
    {
        public static string PluginDirectory { get; private set; }

        public static void Parse(string[] Args)
        {
            PluginDirectory = Args.Length > 0 ? Args[0] : null;
        }
    }
}
