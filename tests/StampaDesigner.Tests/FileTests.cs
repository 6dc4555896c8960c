/*
 * Checks the designer's save and open commands, the XSL-FO export, printing and print preview, the
 * code wizard and the preferences dialog. Results are compared against the shared test template or
 * against small templates written to temporary files. Dialogs are driven through
 * Helpers.WhileShown, which gets the dialog's type name, what to do with the dialog and the
 * command that opens it.
 */
using System.Collections;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Stampa;
using StampaDesigner.Serialization;
using Xunit;

namespace StampaDesigner.Tests
{
	public class FileTests
	{
		private static DesignContainer ContainerOf(MainFrame frame)
		{
			return Helpers.Field<DesignContainer>(frame, "designContainer");
		}

		[Fact]
		public void ASavedReportOpensAgainAsItWasSaved()
		{
			MainFrame frame = Helpers.NewFrame(Helpers.Template);
			DesignContainer container = ContainerOf(frame);
			// Any change that can be read back will do, and setting Modified lets the test see the
			// save clear it.
			container.Sections[1].Objects[0].X = 77;
			container.Modified = true;
			string file = Path.GetTempFileName();

			frame.SaveFile(file);
			Assert.False(container.Modified);
			Assert.Contains(file, frame.Text);

			DesignContainer reopened = ContainerOf(Helpers.NewFrame(file));
			Assert.Equal(77, reopened.Sections[1].Objects[0].X);
			// Serializing the reopened document must reproduce the saved text exactly, so nothing
			// is lost or reordered between save and open.
			Assert.Equal(File.ReadAllText(file), new TemplateSerializer().Serialize(reopened.Document));
			Assert.Equal(file, reopened.Filename);
		}

		[Fact]
		public void AFileThatCantBeOpenedGivesAMessageAndKeepsTheReport()
		{
			MainFrame frame = Helpers.NewFrame(Helpers.Template);
			ReportDocument report = ContainerOf(frame).Document;
			string file = Path.GetTempFileName();
			// The unclosed elements make xml.Load in setXML throw before the report is touched, so
			// the frame keeps its document and its file name.
			File.WriteAllText(file, "<ReportDocument><Section>");

			string message = Helpers.MessageOf(() => frame.OpenFile(file));

			Assert.Contains("can't be opened", message);
			Assert.Same(report, ContainerOf(frame).Document);
			Assert.Equal(Helpers.Template, ContainerOf(frame).Filename);
		}

		[Fact]
		public void TheXslFoExportWritesEachPageAsAPageSequence()
		{
			ReportDocument report = new ReportDocument();
			report.setXML(Helpers.Template);
			// Landscape swaps the Letter page's 850 by 1100, so page-width becomes 1100px and
			// page-height 850px.
			report.Layout = ReportDocument.LayoutType.Landscape;

			XmlDocument fo = new XmlDocument();
			fo.LoadXml((string)new XSLFOSerializer().Serialize(report));
			XmlNamespaceManager ns = new XmlNamespaceManager(fo.NameTable);
			ns.AddNamespace("fo", "http://www.w3.org/1999/XSL/Format");

			XmlElement master = (XmlElement)fo.SelectSingleNode("//fo:simple-page-master", ns);
			Assert.Equal("1100px", master.GetAttribute("page-width"));
			Assert.Equal("850px", master.GetAttribute("page-height"));

			XmlNodeList sequences = fo.SelectNodes("/fo:root/fo:page-sequence", ns);
			// There is one sequence per printed page: the first section, two pages of table rows,
			// and the last section.
			Assert.Equal(4, sequences.Count);
			Assert.Equal("center", ((XmlElement)sequences[0].SelectSingleNode(".//fo:block[.='Monthly report']", ns)).GetAttribute("text-align"));
			XmlElement note = (XmlElement)sequences[0].SelectSingleNode(".//fo:block[.='Sales by region']/..", ns);
			Assert.Equal("-90", note.GetAttribute("reference-orientation"));
			Assert.Equal("200", note.GetAttribute("width"));
			Assert.EndsWith("logo.png')", ((XmlElement)sequences[0].SelectSingleNode(".//fo:external-graphic", ns)).GetAttribute("src"));

			// This reads the first cell of each body row on a page. The table's rows run North to
			// West on the first page, then Centre followed by empty rows.
			string[] FirstCells(XmlNode sequence) => sequence.SelectNodes(".//fo:table-body/fo:table-row/fo:table-cell[1]", ns).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
			Assert.Equal(new[] { "North", "South", "East", "West" }, FirstCells(sequences[1]));
			Assert.Equal(new[] { "Centre", "", "" }, FirstCells(sequences[2]));
			Assert.Equal(((XmlElement)master.SelectSingleNode("fo:region-body", ns)).GetAttribute("region-name"), ((XmlElement)sequences[3].SelectSingleNode("fo:flow", ns)).GetAttribute("flow-name"));
		}

		[Fact]
		public void ThePrintPreviewPrintsAPageForEachPageOfRowsAndThePaneShowsTheFirstRowsAgain()
		{
			MainFrame frame = Helpers.NewFrame(Helpers.Template);
			ReportDocument report = ContainerOf(frame).Document;
			StyledTable table = (StyledTable)((Section)report.Sections[1]).Objects[0];
			PreviewPrintController controller = new PreviewPrintController();
			report.PrintController = controller;

			// StartPrinting rewinds the table. Each page of the table's section then calls
			// NextPage until no rows are left, so the table ends on its last page of rows, whose
			// first row is Centre.
			report.Print();
			Assert.Equal(4, controller.GetPreviewPageInfo().Length);
			Assert.Equal("Centre", table.DisplayData.Rows[0][0]);

			Helpers.WhileShown("PrintPreviewDialog", form => form.Close(),
				() => Helpers.Call(frame, "printPreviewItem_Click", null, System.EventArgs.Empty));
			// After the preview closes, the table shows North, its first row, again.
			Assert.Equal("North", table.DisplayData.Rows[0][0]);
		}

		[Fact]
		public void TheCodeWizardWritesTheCallsForTheParametersAndEachKindOfObject()
		{
			string file = Path.GetTempFileName();
			// The template holds a parameter and one object of each kind the wizard writes a call
			// for, plus a StyledTable without a DataSource and a TextField.
			File.WriteAllText(file, "<ReportDocument><Parameter Name=\"customer\" /><Section>"
				+ "<PictureBox Name=\"logo\" /><Barcode Name=\"code\" /><Map Name=\"map\" /><ChartBox Name=\"chart\" />"
				+ "<Timeline Name=\"time\" /><StyledTable DataSource=\"orders\" /><StyledTable /><TextField /></Section></ReportDocument>");
			ReportDocument report = new ReportDocument();
			report.setXML(file);

			CodeGeneratorFrame wizard = new CodeGeneratorFrame(report, @"C:\reports\my.xml");
			string cs = Helpers.Field<RichTextBox>(wizard, "csharpBox").Text;
			string vb = Helpers.Field<RichTextBox>(wizard, "vbBox").Text;

			// The C# code escapes the path's backslashes and ends its statements with semicolons.
			foreach(string call in new[] { @"report.setXML(""C:\\reports\\my.xml"");", "parameters[\"customer\"] = ", "AddPicture(\"logo\"", "AddBarcode(\"code\"",
				"AddMapData(\"map\"", "SetChartCategories(\"chart\"", "AddTimelineData(\"time\"", "AddData(\"orders\", dataTable);" })
				Assert.Contains(call, cs);
			// Only the table with a DataSource gets an AddData call.
			Assert.Single(cs.Split('\n'), l => l.Contains("AddData("));
			// The Visual Basic code keeps the backslashes as they are, ends its lines with a
			// carriage return instead of a semicolon, and writes the Boolean as False.
			foreach(string call in new[] { @"report.setXML(""C:\reports\my.xml"")" + "\r", "parameters.Add(\"customer\", ", "AddPicture(\"logo\", myBitmap, False)",
				"AddData(\"orders\", dataTable)\r" })
				Assert.Contains(call, vb);
		}

		[Fact]
		public void AppliedPreferencesReachThePaneAndAreReadAtTheNextStart()
		{
			// A settings file of its own keeps this test from reading or changing any other
			// preferences.
			string settings = Path.GetTempFileName() + ".settings";
			MainFrame frame = Helpers.NewFrame(null, settings);

			Helpers.WhileShown("PreferencesFrame", delegate(Form preferences)
			{
				Helpers.Field<NumericUpDown>(preferences, "gridSizeField").Value = 16;
				Helpers.Field<CheckBox>(preferences, "showGridBox").Checked = true;
				Helpers.Field<TextBox>(preferences, "defaultDocumentRootField").Text = "/tmp";
				Helpers.Call(preferences, "okButton_Click", null, System.EventArgs.Empty);
			}, () => Helpers.Call(frame, "preferencesItem_Click", null, System.EventArgs.Empty));

			Assert.Equal(16, ContainerOf(frame).DesignPane.GridSize);
			Assert.True(ContainerOf(frame).DesignPane.ShowGrid);
			// A new frame on the same settings file reads the applied values back. The document
			// root reaches the new document's DocRoot, and snapToGrid, never checked, stays false.
			MainFrame restarted = Helpers.NewFrame(null, settings);
			Assert.Equal(16, ContainerOf(restarted).DesignPane.GridSize);
			Assert.True(ContainerOf(restarted).DesignPane.ShowGrid);
			Assert.Equal("/tmp", ContainerOf(restarted).Document.DocRoot);
			Assert.False((bool)Helpers.Field<Hashtable>(restarted, "settings")["snapToGrid"]);
		}
	}
}
