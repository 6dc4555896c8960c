/*
 * Singleton registry that pairs a display name with a component exposing a Text property and an
 * optional composite format string. Register must come first; Display then formats its arguments
 * and writes the result into that Text property through reflection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Reflection;

using Stampa;

namespace StampaDesigner
{
	sealed internal class DisplayService
	{
		static readonly DisplayService instance = new DisplayService();

		Hashtable formats = new Hashtable();
		Hashtable controls = new Hashtable();

		DisplayService()
		{
		}

		public static DisplayService Instance
		{
			get
			{
				return instance;
			}
		}
		
		public void Register(string displayName, System.ComponentModel.Component c)
		{
			this.Register(displayName, c, null);
		}

		public void Register(string displayName, System.ComponentModel.Component c, string format)
		{
			// Components without a Text property are not registered, so Display for that name does
			// nothing; registering a name again replaces its component and format.
			PropertyInfo pi = c.GetType().GetProperty("Text");
			
			if(pi != null)
			{
				this.formats[displayName] = format;
				this.controls[displayName] = c;
			}
		}

		public void Display(string displayName, params object[] content)
		{
			if(!this.controls.Contains(displayName)) return;

			System.ComponentModel.Component c = (System.ComponentModel.Component) this.controls[displayName];
			String format = "{0}";
			// A null format falls back to "{0}"; with "Page {0} of {1}", Display(name, 2, 7)
			// writes "Page 2 of 7".
			if(this.formats[displayName] != null) format = (string) this.formats[displayName];
		
			PropertyInfo pi = c.GetType().GetProperty("Text");

			if(content != null)
			{
				pi.SetValue(c, string.Format(format, content), null);
			}
			else
			{
				pi.SetValue(c, "", null);
			}
		}

	}
}
