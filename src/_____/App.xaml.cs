/*
 * Application class with a handler that iterates over the startup arguments.
 */
using System.Windows;

namespace WpfApp5
{
	public partial class App : Application
	{
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			foreach (string argument in e.Args)
			{
			}
		}
	}
}
