/*
 * Links the test controller to the window in both directions. The controller's property changes
 * refill the test list and its check marks. The user's check marks are written back to the
 * controller's selection and to the configuration's test ids. The controller's run events drive
 * the status line, the results view and the event log window.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace TradingAPITestRunner
{
    /// <summary>
    /// The test runner's window: the settings in a property grid, the known tests with the selection
    /// to run, Run and Abort, the runner's events in the results view, and the Account
    /// Manager and event log. Closing it stops the runner's thread.
    /// </summary>
    public partial class MainWindow : Form
    {
        private readonly TestController controller;
        private readonly EventLogWindow eventLogWindow = new EventLogWindow();
        private AccountManager accountManager;
        /// <summary>
        /// True only while OnControllerPropertyChanged sets check marks, so testsListBox_ItemCheck
        /// ignores the ItemCheck events that those calls raise instead of writing them back to the
        /// controller.
        /// </summary>
        private bool updatingSelection;

        public MainWindow(TestController controller)
        {
            InitializeComponent();
            this.controller = controller;
            configPropertyGrid.SelectedObject = controller.Configuration;
            controller.PropertyChanged += OnControllerPropertyChanged;
            controller.Events.TestCaseStarted += OnTestCaseStarted;
            controller.Events.TestCaseMessage += OnTestCaseMessage;
            controller.Events.EventLogMessage += OnEventLogMessage;
            controller.Events.TestCaseCompleted += OnTestCaseCompleted;
            controller.Events.TestRunCompleted += OnTestRunCompleted;
            // Called after every handler is attached, so whatever the controller reports while
            // loading already reaches this window.
            controller.LoadTestCases();
            // The results view's first document, given as HtmlBrowserExtensions.Clear does (under Mono Document stays null).
            resultsBrowser.DocumentText = string.Empty;
        }

        /// <summary>
        /// Runs an action on the results view. Without an HTML engine (Mono) the view has no
        /// document and shows nothing; the status line still reports each result.
        /// </summary>
        private void Browse(Action<WebBrowser> action)
        {
            if (resultsBrowser.Document != null)
            {
                action(resultsBrowser);
            }
        }

        private void OnControllerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Set before the list is touched, because SetItemChecked raises ItemCheck for each
            // item it changes.
            updatingSelection = true;
            if (e.PropertyName == "AllTestCases")
            {
                testsListBox.Items.Clear();
                testsListBox.Items.AddRange(controller.AllTestCases.ToArray());
            }
            // Runs on every property change, not only AllTestCases, so a new SelectedTestCases is
            // mirrored even when the list itself is unchanged; an item is checked exactly when the
            // selection contains it.
            for (int i = 0; i < testsListBox.Items.Count; i++)
            {
                testsListBox.SetItemChecked(i, controller.SelectedTestCases.Contains(testsListBox.Items[i]));
            }
            updatingSelection = false;
        }

        private void testsListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (updatingSelection)
            {
                return;
            }
            // The event comes before the check changes, so the new state is taken from the event.
            var selected = testsListBox.Items.Cast<TestCase>()
                .Where((testCase, i) => i == e.Index ? e.NewValue == CheckState.Checked : testsListBox.GetItemChecked(i))
                .ToArray();
            // Both are set so the run and the configuration grid see the same choice; the
            // configuration keeps only the tests' ids.
            controller.SelectedTestCases = selected;
            controller.Configuration.TestCases = selected.Select(testCase => testCase.Id).ToArray();
        }

        private void testsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var testCase = testsListBox.SelectedItem as TestCase;
            if (testCase != null)
            {
                Browse(browser => browser.SetTestCaseDescription(testCase.Description));
            }
        }

        private void runButton_Click(object sender, EventArgs e)
        {
            // The results table for the selected tests is written before the run starts, so it
            // comes ahead of any status or message the run's events write into it.
            Browse(browser => browser.CreateTestCasesTable(controller.SelectedTestCases));
            controller.Run();
        }

        private void abortButton_Click(object sender, EventArgs e)
        {
            controller.AbortRun();
        }

        private void accountManagerButton_Click(object sender, EventArgs e)
        {
            // Created on first use and kept, so reopening shows the same window; it shares this
            // window's event log and the controller's configuration.
            if (accountManager == null)
            {
                accountManager = new AccountManager(eventLogWindow) { TestConfig = controller.Configuration };
            }
            accountManager.Show(this);
        }

        private void eventLogButton_Click(object sender, EventArgs e)
        {
            eventLogWindow.Show(this);
        }

        private void OnTestCaseStarted(TestCaseStartedEventArgs e)
        {
            // Each & is doubled because a label reads a single & as a mnemonic marker; a test
            // named "A&B" shows as "A&B: running".
            statusLabel.Text = e.TestCase.DisplayName.Replace("&", "&&") + ": running";
            Browse(browser => browser.SetTestCaseStatus(e.TestCase, "Running", null));
        }

        private void OnTestCaseMessage(TestCaseMessageEventArgs e)
        {
            Browse(browser => browser.WriteTestCaseMessage(e.TestCase, e.Message));
        }

        private void OnEventLogMessage(TestCaseEventLogMessageEventArgs e)
        {
            eventLogWindow.AddEventMessage(e.Message);
        }

        private void OnTestCaseCompleted(TestCaseCompletedEventArgs e)
        {
            // Aborted takes precedence over an error; otherwise any error means failed. A test
            // that was not aborted but has an error gives "Failed", and the status line adds the
            // error message in brackets.
            string status = e.IsAborted ? "Aborted" : e.Error != null ? "Failed" : "Passed";
            statusLabel.Text = e.TestCase.DisplayName.Replace("&", "&&") + ": " + status + (e.Error != null ? " (" + e.Error.Message + ")" : string.Empty);
            Browse(browser =>
            {
                // The third argument is null for aborted, true for passed and false for failed;
                // the full exception text is written under the row only on failure.
                browser.SetTestCaseStatus(e.TestCase, status, e.IsAborted ? (bool?)null : e.Error == null);
                if (e.Error != null)
                {
                    browser.WriteTestCaseError(e.TestCase, e.Error.ToString());
                }
            });
        }

        private void OnTestRunCompleted()
        {
            // Appends to the last test's status text rather than replacing it.
            statusLabel.Text += "; run completed.";
        }

        private void MainWindow_FormClosed(object sender, FormClosedEventArgs e)
        {
            controller.Stop();
        }
    }
}
