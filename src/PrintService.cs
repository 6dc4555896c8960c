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
				// Reading Bounds throws when no printer is installed; checked once, at
				// construction.
				Rectangle bounds = pageSettings.Bounds;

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
