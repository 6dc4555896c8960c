using System;
using System.IO;
using System.Windows.Forms;

namespace StampaDesigner
{
	internal class Program
	{
		/// <summary>
		/// Shows the splash, then the main window with the template named on the command line, or
		/// a new report.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			SplashFrame.StartSplash();
			Application.Run(new MainFrame(args.Length > 0 ? Path.GetFullPath(args[0]) : null));
		}
	}
}
