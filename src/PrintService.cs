using System;
using System.Drawing;
using System.Drawing.Printing;

namespace StampaDesigner
{
	internal class PrintService
	{
		private bool installed = false;

		public PrintService()
		{
			PageSettings pageSettings = new PageSettings();

			try
			{
				// Reading the paper size throws when no printer is installed (Bounds doesn't under
				// Mono); checked once, at construction.
				PaperSize paperSize = pageSettings.PaperSize;

				installed = true;
			}
			catch (Exception)
			{
				installed = false;
			}
		}

		public bool PrinterInstalled
		{
			get{ return installed; }
		}
	}
}
