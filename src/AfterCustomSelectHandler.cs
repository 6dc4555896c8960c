using System.Windows.Forms;

namespace StampaDesigner
{
	/// <summary>
	/// Raised by ObjectBrowser after a node is selected by the user.
	/// </summary>
	internal delegate void AfterCustomSelectHandler(TreeNode node, int flags);
}
