using System;
using System.Windows.Forms;
using EvtaTro.Common;
using ZENLELIX.Common;
using System.Web;
using System.Threading;
using System.Globalization;
using System.Xml.Serialization;
using QuariVio.Common;
using System.Diagnostics.Eventing.Reader;

namespace EvtaTro
{
	static class Program
	{
		public static FormMethods FormMethods;
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Mono's web requests continue on the captured context; with the Windows Forms one the
			// client's blocking calls on the UI thread deadlock now and then.
			WindowsFormsSynchronizationContext.AutoInstall = false;
			// initialize the app settings
			ICDConfigurationManager.Init("ICD.ini");
			string language = ICDConfigurationManager.GetValueFromSection("QuariVio", "Language");
			FormMethods = new FormMethods();
			// The comparison is exact and case-sensitive, so "en", "fr", a blank value or a
			// missing key all fall back to English.
			if (language != "EN" && language != "FR")
			{
				ZENLELIXLoggerManager.Logger.Error("Invalid Language Set in QuariVio section of ICD.ini file. Value set: " + language + ". Valid values are: 'EN' or 'FR' Language defaulting to English now.");
				language = "EN";
			}
			// Any value other than "FR" has already been forced to "EN" above, so the culture is
			// always en-CA or fr-CA.
			var cultureInfo = language == "EN" ? CultureInfo.GetCultureInfo("en-CA") : CultureInfo.GetCultureInfo("fr-CA");

			// Both cultures must be set before the localized button captions are read below, or
			// the captions come out in the thread's starting culture.
			Thread.CurrentThread.CurrentCulture = cultureInfo;
			Thread.CurrentThread.CurrentUICulture = cultureInfo;
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			ZENLELIXLoggerManager.Logger.Info("QUATAVIO Practice Support application started with Language: " + language);

			// Show our custom message boxes labelled accordingly
			MessageBoxManager.OK = Localization.GetString("MsgBox_OK");
			MessageBoxManager.Cancel = Localization.GetString("MsgBox_Cancel");
			MessageBoxManager.Abort = Localization.GetString("MsgBox_Abort");
			MessageBoxManager.Retry = Localization.GetString("MsgBox_Retry");
			MessageBoxManager.Ignore = Localization.GetString("MsgBox_Ignore");
			MessageBoxManager.Yes = Localization.GetString("MsgBox_Yes");
			MessageBoxManager.No = Localization.GetString("MsgBox_No");
			MessageBoxManager.Register();

			// start it up :)
			Application.Run(new EvtaTroForm());

			// Reached only after the main window closes, because Application.Run blocks until
			// then.
			ZENLELIXLoggerManager.Logger.Info("QUATAVIO Practice Support application terminated");
		}
	}
}
