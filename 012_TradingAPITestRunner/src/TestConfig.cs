/*
 * Holds the test run settings shown in a property grid and reports each change through
 * PropertyChanged. Every setter stores the value first and then raises the event with the
 * property's name, so listeners already see the new value. The event is raised on every
 * assignment, even when the value is unchanged.
 */
namespace TradingAPITestRunner
{
	using System.ComponentModel;
	using System;

	public class TestConfig : MarshalByRefObject, ITestConfig, INotifyPropertyChanged
	{
		public TestConfig()
		{
			// Starts as an empty array rather than null so Symbols can be enumerated before
			// anything is assigned; TestCases, by contrast, stays null until set.
			Symbols = new TestSymbol[0];
		}
		/// <summary>
		/// Keeps subscribers, such as a saving handler, out of any serialization of the settings
		/// object.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		[DisplayName("Add-in Directory"), Category("Test Runner")]
		[Editor(typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string PluginDirectory
		{
			get
			{
				return m_pluginDirectory;
			}
			set
			{
				m_pluginDirectory = value;
				OnPropertyChanged("PluginDirectory");
			}
		}
		string m_pluginDirectory;

		[DisplayName("Connection Settings"), Category("Tests")]
		[Editor(typeof(ConnectionSettingsEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string ConnectionString
		{
			get
			{
				return m_connectionSettings;
			}
			set
			{
				m_connectionSettings = value;
				OnPropertyChanged("ConnectionString");
			}
		}
		string m_connectionSettings;

		[DisplayName("Symbols"), Category("Tests")]
		[TypeConverter(typeof(SymbolListTypeConverter))]
		[Editor(typeof(SymbolListEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public TestSymbol[] Symbols
		{
			get
			{
				return m_symbols;
			}
			set
			{
				m_symbols = value;
				OnPropertyChanged("Symbols");
			}
		}
		TestSymbol[] m_symbols;

		[DisplayName("Timeout (seconds)"), Category("Test Runner")]
		public int Timeout
		{
			get
			{
				return m_timeout;
			}
			set
			{
				m_timeout = value;
				OnPropertyChanged("Timeout");
			}
		}
		int m_timeout;

		/// <summary>
		/// Hidden from the grid; holds ids compared with TestCase.Id to restore an earlier
		/// selection, and may be null or empty.
		/// </summary>
		[Browsable(false)]
		public string[] TestCases
		{
			get
			{
				return m_testCases;
			}
			set
			{
				m_testCases = value;
				OnPropertyChanged("TestCases");
			}
		}
		string[] m_testCases;
		/// <summary>
		/// The null check lets properties be set while nobody is subscribed, for example before the
		/// controller attaches its handler.
		/// </summary>
		void OnPropertyChanged(string Name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(Name));
		}
	}
}
