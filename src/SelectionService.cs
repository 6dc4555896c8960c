/*
 * Keeps the current list of selected paintable objects and notifies listeners before and after
 * each replacement. SetSelectedObjects raises SelectionChanging, clears and refills the list, then
 * raises SelectionChanged, passing the caller's sender to both. The last element is treated as the
 * primary selection. SelectedObjects hands out the live list, so changes made through it raise no
 * events.
 */
using System;
using System.Collections;

namespace StampaDesigner {
	using Stampa;

	internal class SelectionService {
		/// <summary>
		/// Expected to hold ICustomPaint items; GetSelectedObjects converts with ToArray(Type),
		/// which throws if anything else was added through SelectedObjects.
		/// </summary>
		private ArrayList selectedObjects;
		private EventHandler selectionChanged;
		private EventHandler selectionChanging;

		public event EventHandler SelectionChanged
		{
			// Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
			// calls cannot lose a handler.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				selectionChanged = (EventHandler) Delegate.Combine(selectionChanged, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				selectionChanged = (EventHandler) Delegate.Remove(selectionChanged, value);
			}
		}

		public event EventHandler SelectionChanging
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				selectionChanging = (EventHandler) Delegate.Combine(selectionChanging, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				selectionChanging = (EventHandler) Delegate.Remove(selectionChanging, value);
			}
		}

		public SelectionService() {
			selectedObjects = new ArrayList();
		}

		public ICustomPaint[] GetSelectedObjects() {
			return (ICustomPaint[]) selectedObjects.ToArray(typeof(ICustomPaint));
		}

		public void SetSelectedObjects(object sender, ICustomPaint[] selection) {
			if(null != selectionChanging)
				selectionChanging(sender, EventArgs.Empty);
			selectedObjects.Clear();
			// A null selection just empties the list; both events still fire.
			if(null != selection)
				selectedObjects.AddRange(selection);
			if(null != selectionChanged)
				selectionChanged(sender, EventArgs.Empty);
		}

		public ArrayList SelectedObjects {
			get { return selectedObjects; }
		}

		public int SelectionCount {
			get { return selectedObjects.Count; }
		}

		/// <summary>
		/// Returns null when nothing is selected; after selecting [A, B] it returns B.
		/// </summary>
		public ICustomPaint PrimarySelection {
			get {
				if(0 == selectedObjects.Count)
					return null;
				return (ICustomPaint) selectedObjects[selectedObjects.Count - 1];
			}
		}
	}
}
