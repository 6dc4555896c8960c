/*
 * Tests report templates and page settings, both on a bare ReportDocument and through a main
 * window that opens the example template. Private parts of the window are read by reflection
 * through Helpers. The tests check what the design pane and object browser show after loading,
 * that a failed load leaves the report as it was, that page setters keep size, paper type, layout
 * and margins in step and raise events only on a change, and that aligned objects move with the
 * page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Stampa;
using Xunit;

namespace StampaDesigner.Tests
{
	public class ReportTests
	{
		[Fact]
		public void OpeningATemplateShowsItsFirstSectionOnThePaneAndAllOfItInTheBrowser()
		{
			MainFrame frame = Helpers.NewFrame(Helpers.Template);
			DesignContainer container = Helpers.Field<DesignContainer>(frame, "designContainer");
			ObjectBrowser browser = Helpers.Field<ObjectBrowser>(frame, "objectBrowser");

			// The example holds three sections, the first is current, and the pane takes the page
			// size in pixels.
			Assert.Equal(3, container.Sections.Length);
			Assert.Same(container.Sections[0], container.CurrentSection);
			Assert.Equal(new Size(850, 1100), container.DesignPane.Size);

			// Under the root, the first node lists the parameters and the second the sections,
			// each with its objects.
			TreeNode root = browser.Nodes[0];
			Assert.Equal(new[] { "customer", "month" }, root.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			Assert.Equal(new[] { "Section [Cover]", "Section [Figures]", "Section [Notes]" }, root.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
			TreeNode cover = root.Nodes[1].Nodes[0];
			Assert.Equal(6, cover.Nodes.Count);
			Assert.Equal("Text field [Monthly report]", cover.Nodes[5].Text);
			Assert.Equal("Picture [logo :: logo.png]", cover.Nodes[4].Text);
			Assert.Equal(new[] { "Chart [salesChart]", "Styled table" }, root.Nodes[1].Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
		}

		[Fact]
		public void ATemplateThatCantBeReadThrowsAndLeavesTheReportAsItWas()
		{
			ReportDocument report = new ReportDocument();
			report.setXML(Helpers.Template);
			string file = Path.GetTempFileName();
			// Unclosed XML, a text field attribute the reader refuses, an unknown element and a
			// wrong root must each throw, and each time the sections, paper type and parameters
			// loaded before must stay.
			foreach(string content in new[] {
				"<ReportDocument><Section>",
				"<ReportDocument PaperType=\"A4\"><Section><TextField Colour=\"Red\" /></Section></ReportDocument>",
				"<ReportDocument PaperType=\"A4\"><Section><Nothing /></Section></ReportDocument>",
				"<Report />" })
			{
				File.WriteAllText(file, content);
				Assert.ThrowsAny<Exception>(() => report.setXML(file));
				Assert.Equal(3, report.Sections.Count);
				Assert.Equal(Paper.Type.Letter, report.PaperType);
				Assert.Equal(new[] { "customer", "month" }, report.Parameters);
			}
			Assert.ThrowsAny<Exception>(() => report.setXML(file + ".missing"));
		}

		[Fact]
		public void PageSettersKeepThePageSettingsInStepAndRaiseTheirEventsOnAChange()
		{
			ReportDocument report = new ReportDocument();
			List<string> raised = new List<string>();
			report.OnPageSizeChanged += delegate { raised.Add("size"); };
			report.OnPageLayoutChanged += delegate { raised.Add("layout"); };
			report.OnMarginsChanged += delegate { raised.Add("margins"); };

			report.PaperType = Paper.Type.A4;
			// The printer page settings follow the same pixel figures.
			Assert.Equal(new Size(827, 1169), report.PixelSize);
			Assert.Equal(1169, report.DefaultPageSettings.PaperSize.Height);
			report.PixelSize = new Size(500, 700);
			// A size set directly turns the paper type to Custom.
			Assert.Equal(Paper.Type.Custom, report.PaperType);
			report.Layout = ReportDocument.LayoutType.Landscape;
			// A repeated layout or margins value raises nothing, so each adds one event to the
			// list.
			report.Layout = ReportDocument.LayoutType.Landscape;
			Assert.True(report.DefaultPageSettings.Landscape);
			report.Margins = new Margins(10, 20, 30, 40);
			report.Margins = new Margins(10, 20, 30, 40);
			Assert.Equal(20, report.DefaultPageSettings.Margins.Right);

			Assert.Equal(new[] { "size", "size", "layout", "margins" }, raised);
		}

		[Fact]
		public void APageChangeTurnsThePaneAndPlacesAlignedObjectsAgainstTheNewMargins()
		{
			MainFrame frame = Helpers.NewFrame(Helpers.Template);
			DesignContainer container = Helpers.Field<DesignContainer>(frame, "designContainer");
			TextField title = (TextField)container.Sections[0].Objects[0];
			// Centred on the portrait page with 50-pixel margins, the 400-wide title sits at 50 +
			// (750 - 400) / 2 = 225.
			Assert.Equal(225, title.X);

			container.Document.Layout = ReportDocument.LayoutType.Landscape;
			Assert.Equal(new Size(1100, 850), container.DesignPane.Size);
			// Landscape widens the usable width to 1000, so the title moves to 50 + 300 = 350.
			Assert.Equal(50 + (1000 - 400) / 2, title.X);

			container.Document.Margins = new Margins(150, 50, 50, 50);
			// A left margin of 150 leaves 900 pixels, so X becomes 150 + 250 = 400.
			Assert.Equal(150 + (900 - 400) / 2, title.X);

			title.HorizontalAlignment = HorizontalAlignmentType.Right;
			title.VerticalAlignment = VerticalAlignmentType.Bottom;
			container.Document.PaperType = Paper.Type.Legal;
			Assert.Equal(new Size(1400, 850), container.DesignPane.Size);
			// Legal stays landscape; right and bottom alignment put the 400 by 50 title at 1400 -
			// 50 - 400 = 950 and 850 - 50 - 50 = 750.
			Assert.Equal(new Point(1400 - 50 - 400, 850 - 50 - 50), new Point(title.X, title.Y));
		}
	}
}
