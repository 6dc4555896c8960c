/*
 * Shows a print document as a tree: one root node with "Parameters" and "Sections" children, and
 * under each section a child node for each of its painted objects, with the section or object
 * stored in the node's Tag. SetData rebuilds the whole tree, and SetNodeText derives each node's
 * label and icon from its Tag. FindNode reaches an object's node through its section's node.
 * MultipleSelect paints a set of nodes in selection colors. Other selection changes clear those
 * colors and pass the node on to AfterCustomSelect subscribers.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Stampa;

namespace StampaDesigner
{
	/// <summary>
	/// Summary description for ObjectBrowser.
	/// </summary>
	internal class ObjectBrowser : System.Windows.Forms.TreeView
	{
		/// <summary>
		/// These three are assigned only by InitNodes, so SetData must run before FindNode,
		/// FindSectionNode or MultipleSelect, which read them.
		/// </summary>
		private System.Windows.Forms.TreeNode rootNode;
		private System.Windows.Forms.TreeNode parametersNode;
		private System.Windows.Forms.TreeNode sectionsNode;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the nodes of the current multiple selection in the order they were found.
		/// MultipleSelect refills it; ObjectBrowser_AfterSelect resets colors but does not clear
		/// it.
		/// </summary>
		private ArrayList mNodesCollection = new ArrayList();
		private AfterCustomSelectHandler afterCustomSelect;

        public event AfterCustomSelectHandler AfterCustomSelect
        {
               // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
               // do not lose handlers.
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
               add
               {
                      afterCustomSelect += value;
               }
               [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
               remove
               {
                      afterCustomSelect -= value;
               }
        }

  		public ObjectBrowser()
		{
			InitializeComponent();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// With HideSelection off, the selected node stays highlighted when the tree loses focus.
		/// </summary>
		private void InitializeComponent()
		{
			this.HideSelection = false;
			this.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ObjectBrowser_AfterSelect);
		}

		private void InitNodes()
		{
			// Clearing first means each SetData call replaces the tree instead of adding to it.
			this.Nodes.Clear();
			parametersNode = new TreeNode("Parameters");
			sectionsNode = new TreeNode("Sections");
			rootNode = new TreeNode("Print Document", 7, 7);
			rootNode.Nodes.Add(parametersNode);
			rootNode.Nodes.Add(sectionsNode);
			rootNode.Expand();
			this.Nodes.Add(rootNode);
		}

		/// <summary>
		/// Parameter nodes are labelled with each item's ToString() and get image 2. Section nodes
		/// get their label from SetNodeText.
		/// </summary>
		public void SetData(ArrayList parameters, Section[] sections)
		{
			InitNodes();
			for(int pc = 0; pc < parameters.Count; pc++)
				parametersNode.Nodes.Add(new TreeNode(parameters[pc].ToString(), 2, 2));
			parametersNode.Expand();
			for(int i = 0; i < sections.Length; i++)
			{
				TreeNode node = new TreeNode("Section");
				node.Tag = sections[i];
				// SetNodeText reads Tag, so Tag must be set before this call.
				SetNodeText(node);
				SetSectionData(sections[i], node);
				sectionsNode.Nodes.Add(node);
			}
			sectionsNode.ExpandAll();
		}

		private void SetSectionData(Section s, TreeNode sectionNode)
		{
			ICustomPaint[] objs = s.Objects;
			// Walks the objects backwards, so the last entry in s.Objects becomes the first child
			// node.
			for(int i = objs.Length - 1; i >= 0; i--)
			{
				TreeNode node = new TreeNode();
				node.Tag = objs[i];
				SetNodeText(node);
				sectionNode.Nodes.Add(node);
			}
		}

		public bool IsRootNode(TreeNode theNode)
		{
			if(theNode == null)
				return false;
			// After InitNodes the only top-level node is rootNode, so this compares against it.
			return (theNode == Nodes[0]);
		}

		public TreeNode FindSectionNode(Section s)
		{
			// Matches by reference on Tag, not by section name.
			foreach(TreeNode aNode in sectionsNode.Nodes)
				if(aNode.Tag == s) return aNode;
			return null;
		}

		public TreeNode FindNode(ICustomPaint obj)
		{
			if(obj == null)
				return null;
			// An object is found only if its Section property points to a section that is in the
			// tree; otherwise the result is null.
			TreeNode sec = FindSectionNode(obj.Section);
			if(sec == null) return null;
			TreeNode theNode = null;
			foreach(TreeNode node in sec.Nodes)
				if(node.Tag == obj) 
				{
					theNode = node;
					break;
				}
			return theNode;
		}

		public void SetNodeText(TreeNode theNode)
		{
			if(theNode.Tag is Section)
			{
				Section s = theNode.Tag as Section;
				// A section named "Header" becomes "Section [Header]". An empty name gives
				// "Section " with a trailing space.
				theNode.Text = "Section " + (s.Name == String.Empty ? "" : "[" + s.Name + "]");
			}
			else
			{
				// The cast throws if Tag is neither a Section nor an ICustomPaint. A type matched
				// by none of the branches below keeps its old text and image.
				ICustomPaint cp = (ICustomPaint)theNode.Tag;
				if(cp is TextField)
				{
					TextField tf = (TextField)cp;
					theNode.Text = "Text field [" + tf.Text + "]";
					theNode.ImageIndex = theNode.SelectedImageIndex = 0;
				}
				else if(cp is Stampa.PictureBox)
				{
					Stampa.PictureBox pb = (Stampa.PictureBox)cp;
					// With Name "Logo" and ImageFile "a.png" the label is "Picture [Logo ::
					// a.png]". With an empty Name it is "Picture [a.png]", and with a null
					// ImageFile it is "Picture [Logo]".
					string ctrlName = pb.Name == String.Empty ? "" : pb.Name;
					ctrlName += pb.ImageFile == null ? "" : 
						ctrlName == String.Empty ? pb.ImageFile :
						" :: " + pb.ImageFile;
					theNode.Text = "Picture [" + ctrlName + "]";
					theNode.ImageIndex = theNode.SelectedImageIndex = 1;
				}
				else if(cp is ChartBox)
				{
					ChartBox cb = (ChartBox)cp;
					theNode.Text = "Chart [" + cb.Name + "]";
					theNode.ImageIndex = theNode.SelectedImageIndex = 5;
				}
				else if(cp is StyledTable)
				{
					StyledTable st = (StyledTable)cp;
					if(st.DataSource != null)
						theNode.Text = "Styled table [" + st.DataSource + "]";
					else
						theNode.Text = "Styled table";
					theNode.ImageIndex = theNode.SelectedImageIndex = 3;
				}
				else if(cp is Timeline)
				{
					Timeline tl = (Timeline)cp;
					theNode.Text = "Timeline [" + tl.Name + "]";
					theNode.ImageIndex = theNode.SelectedImageIndex = 8;
				}
				else if(cp is Line)
				{
					theNode.Text = "Line";
					theNode.ImageIndex = theNode.SelectedImageIndex = 9;
				}
				else if(cp is Elipse)
				{
					theNode.Text = "Elipse";
					theNode.ImageIndex = theNode.SelectedImageIndex = 10;
				}
				else if(cp is Box)
				{
					theNode.Text = "Box";
					theNode.ImageIndex = theNode.SelectedImageIndex = 11;
				}
				else if(cp is Barcode)
				{
					Barcode bc = (Barcode)cp;
					theNode.Text = "Barcode [" + bc.Name + "]";
					theNode.ImageIndex = theNode.SelectedImageIndex = 12;
				}
				else if(cp is Map)
				{
					Map mp = (Map)cp;
					theNode.Text = "Map [" + mp.Name + "]";
					theNode.ImageIndex = theNode.SelectedImageIndex = 13;
				}
			}
		}

        public ArrayList SelectedNodes
        {
            get { return mNodesCollection; }
        }

        /// <summary>
        /// A null or empty selection selects the root, which runs the normal AfterSelect path.
        /// Objects without a node are skipped. Only the last element becomes SelectedNode, and only
        /// if its node is found.
        /// </summary>
        public void MultipleSelect(ICustomPaint[] selection)
        {
            // Reset to standard.
            RefreshNodes(rootNode);

            mNodesCollection.Clear();		

            if(selection == null || selection.Length == 0)
            {
                this.SelectedNode = rootNode;
                return;
            }

            for(int i=0; i < selection.Length; i++)
            {
                TreeNode nd = this.FindNode(selection[i]);
                if(nd != null)
                {
                    mNodesCollection.Add(nd);
                    if(i == selection.Length - 1)
                    {
                        // Required to avoid events multicalls.
                        this.AfterSelect -= new TreeViewEventHandler(this.ObjectBrowser_AfterSelect);
                        this.SelectedNode = nd;
                        this.AfterSelect += new TreeViewEventHandler(this.ObjectBrowser_AfterSelect);
                    }
                }
            }

            // Put new color for multiple selection.
            PaintSelection();
        }		

	    /// <summary>
	    /// Repaints all the nodes in the treeview, setting them
	    /// to their standard back and fore color.
	    /// </summary>
	    /// <param name="node"></param>
	    protected void RefreshNodes(TreeNode node)
	    {
		    // If there is a node below this one,
		    // call this function recursively for each subnode.
		    if(node.Nodes.Count!=0)
		    {
                // Depth-first recursion, so calling it with rootNode resets every node in the
                // tree.
                foreach(TreeNode child in node.Nodes)
				    RefreshNodes(child);
		    }

		    // Set the node colors to default
		    node.BackColor = this.BackColor;
		    node.ForeColor = this.ForeColor;
	    }

        /// <summary>
        ///  Paints the multiple selected nodes with the selection colors.
        /// </summary>
        protected void PaintSelection()
        {
            foreach(TreeNode node in mNodesCollection)
            {
                // The other selected nodes use AppWorkspace, and SelectedNode keeps the native
                // highlight.
                node.BackColor = SystemColors.AppWorkspace;
                node.ForeColor = SystemColors.HighlightText;
            }
        }	

	    /// <summary>
	    /// Selects the node under the pointer on any button press, right-click included, so the
	    /// node is already selected before any context menu or drag code runs.
	    /// </summary>
	    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
	    {
		    base.OnMouseDown (e);

		    // Gets the node at the current mouse pointer location.
		    TreeNode myNode = this.GetNodeAt(e.X, e.Y);

		    if (myNode != null)
			    this.SelectedNode = myNode; 
	    }

		/// <summary>
		/// Runs on every selection that MultipleSelect does not suppress and clears the
		/// multi-select colors. Subscribers get the node and a fixed 0.
		/// </summary>
		private void ObjectBrowser_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			RefreshNodes(rootNode);
			if(afterCustomSelect != null)
				afterCustomSelect(e.Node, 0);
		}
	}
}
