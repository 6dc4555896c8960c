/*
 * Drives a designer window opened on the test template through its section commands, mouse events
 * on the design pane and browser nodes. It then checks that the pane, the selection service, the
 * object browser and the property grid agree. Each test gets a fresh frame from the field
 * initializer, so edits don't carry over between tests.
 */
using System.Linq;
using System.Windows.Forms;
using Stampa;
using Xunit;

namespace StampaDesigner.Tests
{
	public class EditingTests
	{
		private MainFrame frame = Helpers.NewFrame(Helpers.Template);

		private DesignContainer Container
		{
			get { return Helpers.Field<DesignContainer>(this.frame, "designContainer"); }
		}

		private SelectionService Selection
		{
			get { return Helpers.Field<SelectionService>(this.frame, "selectionService"); }
		}

		private ObjectBrowser Browser
		{
			get { return Helpers.Field<ObjectBrowser>(this.frame, "objectBrowser"); }
		}

		/// <summary>
		/// A click is a mouse-down and mouse-up at one point, given in the same coordinates as the
		/// objects' X and Y.
		/// </summary>
		private void Click(int x, int y)
		{
			Helpers.Mouse(this.Container.DesignPane, "OnMouseDown", MouseButtons.Left, x, y);
			Helpers.Mouse(this.Container.DesignPane, "OnMouseUp", MouseButtons.Left, x, y);
		}

		[Fact]
		public void SectionCommandsGiveTheOrderTheyNameAndEachSectionKeepsItsSelection()
		{
			DesignContainer container = this.Container;
			Section[] s = container.Sections;
			ICustomPaint title = s[0].Objects[0];
			this.Selection.SetSelectedObjects(container, new[] { title });

			container.InsertSectionBefore();
			Section first = container.CurrentSection;
			Assert.Equal(new[] { first, s[0], s[1], s[2] }, container.Sections);
			Assert.Empty(this.Selection.GetSelectedObjects());

			container.SelectSection(s[0]);
			// Backward moves s[0] one place toward the end, so first, s0, s1, s2 becomes first,
			// s1, s0, s2. The selection made in s[0] comes back when s[0] is selected.
			container.MoveSectionBackward();
			Assert.Equal(new[] { first, s[1], s[0], s[2] }, container.Sections);
			Assert.Equal(new[] { title }, this.Selection.GetSelectedObjects());
			container.SelectSection(s[1]);
			Assert.Empty(this.Selection.GetSelectedObjects());

			container.SelectSection(s[0]);
			// Forward moves one place toward the front, so two steps take s[0] from index 2 to
			// index 0.
			container.MoveSectionForward();
			container.MoveSectionForward();
			Assert.Equal(new[] { s[0], first, s[1], s[2] }, container.Sections);
			Assert.Equal(new[] { title }, this.Selection.GetSelectedObjects());

			container.InsertSectionAfter();
			Assert.Equal(1, container.SectionIndex);
			container.DeleteSection();
			container.SelectSection(first);
			// Deleting the section at index 0 makes the one now there, s[0], current.
			container.DeleteSection();
			Assert.Same(s[0], container.CurrentSection);
			Assert.Equal(new[] { title }, this.Selection.GetSelectedObjects());
			Assert.Equal(new[] { s[0], s[1], s[2] }, container.Sections);
			// The browser's second top-level node holds one node per section, so three remain.
			Assert.Equal(3, this.Browser.Nodes[0].Nodes[1].Nodes.Count);
		}

		[Fact]
		public void PaneClicksAndBrowserNodesSelectTheSameObjectsEverywhere()
		{
			DesignContainer container = this.Container;
			Section[] s = container.Sections;
			ICustomPaint title = s[0].Objects[0], logo = s[0].Objects[1];

			this.Click(title.X + 5, title.Y + 5);
			Assert.Equal(new[] { title }, container.DesignPane.Selection);
			Assert.Same(title, this.Browser.SelectedNode.Tag);

			KeyboardService keyboard = Helpers.Field<KeyboardService>(this.frame, "keyboardService");
			// With Control held, the next click adds to the selection instead of replacing it.
			keyboard.HandleKeyDown(new KeyEventArgs(Keys.ControlKey | Keys.Control));
			this.Click(logo.X + 5, logo.Y + 5);
			keyboard.HandleKeyUp();
			Assert.Equal(new[] { title, logo }, this.Selection.GetSelectedObjects());
			Assert.Equal(new[] { title, logo }, container.DesignPane.Selection);
			Assert.Equal(new[] { title, logo }, this.Browser.SelectedNodes.Cast<TreeNode>().Select(n => n.Tag));
			Assert.Equal("2 object(s) selected", Helpers.Field<StatusBarPanel>(this.frame, "selectionPanel").Text);

			// This point lies inside the Letter page (850 by 1100), and the asserts need no object
			// there. Clicking on empty space clears the selection and moves the browser to its
			// root.
			this.Click(840, 1090);
			Assert.Empty(container.DesignPane.Selection);
			Assert.True(this.Browser.IsRootNode(this.Browser.SelectedNode));

			// Mono's TreeView raises AfterSelect, as a click does, once it has its window.
			Assert.NotEqual(System.IntPtr.Zero, this.Browser.Handle);
			ICustomPaint table = s[1].Objects[0];
			// Setting SelectedNode in code, not by a click, still switches to the table's section
			// and shows the table in the pane and the property grid.
			this.Browser.SelectedNode = this.Browser.FindNode(table);
			Assert.Same(s[1], container.CurrentSection);
			Assert.Equal(new[] { table }, container.DesignPane.Selection);
			Assert.Same(table, Helpers.Field<PropertyGrid>(this.frame, "propertyGrid").SelectedObject);

			this.Browser.SelectedNode = this.Browser.FindSectionNode(s[2]);
			Assert.Same(s[2], container.CurrentSection);
		}

		[Fact]
		public void DraggingWithSnapToGridLeavesTheSelectionOnGridPoints()
		{
			DesignPane pane = this.Container.DesignPane;
			ICustomPaint logo = this.Container.Sections[0].Objects[1];
			pane.SnapToGrid = true;
			pane.GridSize = 16;

			Helpers.Mouse(pane, "OnMouseDown", MouseButtons.Left, logo.X + 5, logo.Y + 5);
			Helpers.Mouse(pane, "OnMouseMove", MouseButtons.Left, logo.X + 5 + 37, logo.Y + 5 + 50);
			Helpers.Mouse(pane, "OnMouseUp", MouseButtons.Left, 0, 0);

			// Both values are multiples of the grid size 16 (24 × 16 and 12 × 16), though the drag
			// moved the mouse by 37 and 50.
			Assert.Equal(384, logo.X);
			Assert.Equal(192, logo.Y);
			Assert.True(this.Container.Modified);
		}
	}
}
