using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace StampaDesigner.Tests
{
	internal static class Helpers
	{
		public static readonly string Template = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example", "report.xml");

		/// <summary>
		/// A main window as the program makes it, with its settings in a file of its own.
		/// </summary>
		public static MainFrame NewFrame(string filename, string settingsPath = null)
		{
			MainFrame.SettingsPath = settingsPath ?? Path.GetTempFileName() + ".settings";
			return new MainFrame(filename);
		}

		public static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		public static object Call(object target, string name, params object[] arguments)
		{
			return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
		}

		/// <summary>
		/// Runs an action that shows a modal form of the named type, and hands that form to
		/// handle while it is shown.
		/// </summary>
		public static void WhileShown(string typeName, Action<Form> handle, Action action)
		{
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName);
				if(form != null)
				{
					timer.Stop();
					handle(form);
				}
			};
			timer.Start();
			action();
			timer.Stop();
		}

		/// <summary>
		/// The texts of the message box that an action shows, which is then closed.
		/// </summary>
		public static string MessageOf(Action action)
		{
			string text = null;
			WhileShown("MessageBoxForm", delegate(Form form)
			{
				text = String.Join("\n", form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
					.Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(form)));
				form.Close();
			}, action);
			return text;
		}

		public static void Mouse(Control control, string handler, MouseButtons button, int x, int y)
		{
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
		}
	}
}
