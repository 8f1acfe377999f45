/*
 * Ties together the saved settings, the discovered tests and the test runner. The constructor
 * loads the settings and then subscribes, so every later change is saved at once. Setting
 * AllTestCases merges the saved test ids into the selection and drops selected tests that are no
 * longer known. Run gives the runner the current settings before starting the selected tests.
 */
namespace TradingAPITestRunner
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	public class TestController : INotifyPropertyChanged
	{
		public TestController()
		{
			m_TestConfigSerializer = new TestConfigSerializer();
			Configuration = m_TestConfigSerializer.Load();
			m_SelectedTestCases = new TestCase[0];
			m_AllTestCases = new TestCase[0];

			// This runs before the save handler is attached, so a directory from the command line
			// is only saved together with a later change.
			if (!string.IsNullOrEmpty(CommandLineArguments.PluginDirectory))
				Configuration.PluginDirectory = CommandLineArguments.PluginDirectory;

			m_Events = new TestCaseRunnerEventsImpl();
			m_TestCaseRunner = new TestCaseRunner(m_Events);

			Configuration.PropertyChanged += (e, i) =>
			{
				m_TestConfigSerializer.Save(Configuration);
			};
		}
		void LoadPreConfiguredTestCases()
		{
			if (Configuration.TestCases == null || Configuration.TestCases.Length == 0)
				return;

			List<TestCase> preconfiguredTestCases = new List<TestCase>(SelectedTestCases);

			// Example: saved ids {"a","b"} with "a" already selected and tests a, b, c known give
			// the selection a, b. Ids that match no test are skipped, and an already selected test
			// is not added twice.
			foreach (var testCaseId in Configuration.TestCases)
			{
				foreach (var testCase in AllTestCases)
				{
					if (testCase.Id != testCaseId)
						continue;

					if (preconfiguredTestCases.Contains(testCase))
						break;

					preconfiguredTestCases.Add(testCase);
					break;
				}
			}

			SelectedTestCases = preconfiguredTestCases;
		}
		public void LoadTestCases()
		{
			AllTestCases = TestStorage.EnumerateTestCases();
		}
		public void Run()
		{
			m_TestCaseRunner.TestConfig = Configuration;
			m_TestCaseRunner.Run(SelectedTestCases);
		}
		public void AbortRun()
		{
			m_TestCaseRunner.Abort();
		}
		public void Stop()
		{
			m_TestCaseRunner.Stop();
		}
		public ITestControllerEvents Events
		{
			get
			{
				return m_Events;
			}
		}
		public TestConfig Configuration { get; set; }

		public IEnumerable<TestCase> AllTestCases
		{
			get
			{
				return m_AllTestCases;
			}
			set
			{
				// The comparison is by order and by element, so the same tests in a new order
				// still replace the list and raise the event.
				if (Enumerable.SequenceEqual(m_AllTestCases, value))
					return;

				m_AllTestCases = value.ToArray();

				if (PropertyChanged != null)
					PropertyChanged(this,new PropertyChangedEventArgs("AllTestCases"));
				// The saved selection is restored only after the new list is stored, because both
				// it and the filter below check membership against AllTestCases.
				LoadPreConfiguredTestCases();

				SelectedTestCases = SelectedTestCases.Where((TestCase) =>
					AllTestCases.Contains(TestCase)).ToArray();
			}
		}
		public IEnumerable<TestCase> SelectedTestCases
		{
			get
			{
				return m_SelectedTestCases;
			}
			set
			{
				if (Enumerable.SequenceEqual(m_SelectedTestCases, value))
					return;

				// The stored selection can be smaller than the assigned one: any test not in
				// AllTestCases is silently dropped.
				m_SelectedTestCases = value.Where((TestCase) =>
					AllTestCases.Contains(TestCase)).ToArray();

				if (PropertyChanged != null)
					PropertyChanged(this,new PropertyChangedEventArgs("SelectedTestCases"));
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;

		readonly TestCaseRunnerEventsImpl m_Events;
		readonly TestCaseRunner m_TestCaseRunner;
		readonly TestConfigSerializer m_TestConfigSerializer;
		IEnumerable<TestCase> m_AllTestCases;
		IEnumerable<TestCase> m_SelectedTestCases;
	}
}
