/*
 * Keeps the latest key-down arguments and whether a key is held, set by HandleKeyDown and
 * HandleKeyUp.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;

using Stampa;

namespace StampaDesigner
{
	internal class KeyboardService
	{
		KeyEventArgs keyEventArgs = new KeyEventArgs(Keys.None);

		bool keyDown = false;

		public KeyboardService() {}

		public KeyEventArgs KeyArguments
		{
			get
			{
				return this.keyEventArgs;
			}
		}
		
		public bool KeyDown
		{
			get
			{
				return this.keyDown;
			}
		}

		internal void HandleKeyDown(KeyEventArgs args)
		{
			this.keyEventArgs = args;

			this.keyDown = true;
		}

		/// <summary>
		/// KeyArguments still returns the last pressed key after release.
		/// </summary>
		internal void HandleKeyUp()
		{
			this.keyDown = false;
		}

	}
}
