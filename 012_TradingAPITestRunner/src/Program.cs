/*
 * Parses the command-line arguments first, then runs the main window on a new test controller
 * until that window closes.
 */
using System;
using System.Windows.Forms;

namespace TradingAPITestRunner
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            CommandLineArguments.Parse(args);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainWindow(new TestController()));
        }
    }
}
