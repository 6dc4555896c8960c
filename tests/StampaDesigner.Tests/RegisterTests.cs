/*
 * Checks the licence dialog built over the main window's services: before any key it shows an ID
 * line and a filled ID field, and each key tried is refused with the invalid-key message while the
 * licence service stays unlicensed.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Xunit;

namespace StampaDesigner.Tests
{
	public class RegisterTests
	{
		[Fact]
		public void TheRegisterDialogRefusesAnEmptyOrWrongKeyAndTheLicenceStaysOff()
		{
			MainFrame frame = Helpers.NewFrame(null);
			LicenseService license = Helpers.Field<LicenseService>(frame, "licenseService");
			RegisterFrame dialog = new RegisterFrame(Helpers.Field<ServiceContainer>(frame, "services"));
			Assert.False(license.Licensed);
			Assert.Matches(@"^ID : \d+$", Helpers.Field<Label>(dialog, "instanceField").Text);
			Assert.NotEmpty(Helpers.Field<TextBox>(dialog, "idField").Text);

			// Both keys must be refused the same way, and the licence must still be off after each
			// try.
			foreach(string key in new[] { "", Convert.ToBase64String(new byte[256]) })
			{
				Helpers.Field<TextBox>(dialog, "keyField").Text = key;
				// okButton_Click is private, so it is called by reflection, and MessageOf closes
				// the message box it raises, which would otherwise hold the test.
				string message = Helpers.MessageOf(() => Helpers.Call(dialog, "okButton_Click", null, EventArgs.Empty));
				Assert.Contains("The provided license key is not valid", message);
				Assert.False(license.Licensed);
			}
			// The dialog keeps a refused key beside the program too; it is dropped again.
			System.IO.File.Delete(System.IO.Path.Combine(Application.StartupPath, "key.txt"));
		}
	}
}
