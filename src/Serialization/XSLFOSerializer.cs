/*
 * Turns a ReportDocument into one XSL-FO text string. Serialize writes the root and a single page
 * master sized from paper type and orientation, then one or more page sequences per section,
 * sending each text field, picture and styled table to its Process method. Those methods all write
 * into the shared xtw writer, so they work only while Serialize has a flow element open. Whenever
 * a section's UpdateDynamicContent returns true, the current sequence is closed, a new one is
 * opened and the section's objects are written again. Positions and sizes are mostly written as
 * bare numbers with no unit.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using Stampa;

namespace StampaDesigner.Serialization
{
	#region XSLFOSerializer class
	///<summary>
	///<para>XSLFO Serializer class is a class that allows serializing of
	///ReportDocuments to XSLFO format. XSL FO is an XML conform language 
	///for describing the formatting of documents.</para>
	///<para>using (StreamWriter sw = new StreamWriter(reportFile))</para>
	///<para>{</para>
	///<para>   XSLFOSerializer s = new XSLFOSerializer();</para>
	///<para>   string CDATA = (string)s.Serialize(rdm.Document);</para>
	///<para>   // newStr contains XML formatted Stampa document</para>
	///<para>   string newStr = new XmlDocument().InnerXml = CDATA;</para>
	///<para>   sw.Write(newStr);</para>
	///<para>   sw.Flush()</para>
	///<para>}</para>
	///</summary>
	public class XSLFOSerializer : Serializer
	{
		/// <summary>
		/// Creates new serializer
		/// </summary>
		public XSLFOSerializer()
		{
		}

		/// <summary>
		/// Desirable style. The only possible value is Style.Text
		/// </summary>
		public override Style Style
		{
			get
			{
				// Matches Serialize, which returns a string rather than binary data.
				return Style.Text;
			}
		}

		/// <summary>
		/// Replaced by each Serialize call and used by every Process method, so one instance must
		/// not serialize two documents at the same time.
		/// </summary>
		XmlTextWriter xtw;
		/// <summary>
		/// Serializes Stampa document in XSLFO text format
		/// </summary>
		/// <param name="document">Stampa document</param>
		/// <returns>Returns a string</returns>
		public override object Serialize(ReportDocument document)
		{
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			// The declaration goes straight to the StringWriter because WriteStartDocument is
			// never called on the XmlTextWriter.
			sw.WriteLine(@"<?xml version=""1.0"" encoding=""utf-8""?>");
			xtw = new XmlTextWriter(sw);
			xtw.Formatting = Formatting.Indented;
			xtw.Indentation = 4;
			// Giving the prefix and namespace here declares the fo namespace on the root element.
			xtw.WriteStartElement("fo", "root", @"http://www.w3.org/1999/XSL/Format");
			xtw.WriteStartElement("fo:layout-master-set");
				xtw.WriteStartElement("fo:simple-page-master");
				xtw.WriteAttributeString("master-name", "LetterPage");
			// Landscape swaps the two sides: a custom 800 x 1100 page is written as 800px wide in
			// portrait and 1100px wide in landscape.
			if (document.Layout == ReportDocument.LayoutType.Portrait)
			{
				if (document.PaperType == Paper.Type.Custom)
				{
					xtw.WriteAttributeString("page-width", document.PixelSize.Width.ToString() + "px");
					xtw.WriteAttributeString("page-height", document.PixelSize.Height.ToString() + "px");
				}
				else
				{
					xtw.WriteAttributeString("page-width", Paper.GetPaperSize(document.PaperType).Width.ToString() + "px");
					xtw.WriteAttributeString("page-height", Paper.GetPaperSize(document.PaperType).Height.ToString() + "px");
				}
			}
			else
			{
				if (document.PaperType == Paper.Type.Custom)
				{
					xtw.WriteAttributeString("page-width", document.PixelSize.Height.ToString() + "px");
					xtw.WriteAttributeString("page-height", document.PixelSize.Width.ToString() + "px");
				}
				else
				{
					xtw.WriteAttributeString("page-width", Paper.GetPaperSize(document.PaperType).Height.ToString() + "px");
					xtw.WriteAttributeString("page-height", Paper.GetPaperSize(document.PaperType).Width.ToString() + "px");
				}
			}
				xtw.WriteStartElement("fo:region-body");
				// The name that every page sequence's flow names.
				xtw.WriteAttributeString("region-name", "PageBody");
				// These close region-body, simple-page-master and layout-master-set, in that
				// order, before any page sequence is written.
				xtw.WriteEndElement();
				xtw.WriteEndElement();
			xtw.WriteEndElement();

			// The document's printing state is started once, then moved on with NewPage for each
			// new sequence and NewSection after each section.
			document.StartPrinting();
			for (int k = 0; k < document.Sections.Count; k++)
			{
				Section section = (Section)document.Sections[k];
				document.NewPage();
				xtw.WriteStartElement("fo:page-sequence");
				xtw.WriteAttributeString("master-reference", "LetterPage");
				xtw.WriteStartElement("fo:flow");
				xtw.WriteAttributeString("flow-name", "PageBody");

				bool reprint = false;
				// Each pass writes every object of the section. While UpdateDynamicContent returns
				// true, the open flow and sequence are closed and fresh ones are opened for the
				// next pass. The last pass leaves its sequence open for the lines after the loop
				// to close.
				do
				{
					reprint = section.UpdateDynamicContent();
					// Objects of any other type write nothing.
					for (int j = 0; j < section.Objects.Length; j++)
					{
						if (section.Objects[j] is TextField)
						{
							ProcessTextField((TextField)section.Objects[j]);
						}
						else if (section.Objects[j] is PictureBox)
						{
							ProcessPicture((PictureBox)section.Objects[j]);
						}
						else if (section.Objects[j] is StyledTable)
						{
							ProcessStyledTable((StyledTable)section.Objects[j]);
						}
					}
					if (reprint)
					{
						xtw.WriteEndElement();
						xtw.WriteEndElement();
						xtw.WriteStartElement("fo:page-sequence");
						xtw.WriteAttributeString("master-reference", "LetterPage");
						xtw.WriteStartElement("fo:flow");
						xtw.WriteAttributeString("flow-name", "PageBody");
						document.NewPage();
					}
				}
				while (reprint);

				document.NewSection();
				xtw.WriteEndElement();
				xtw.WriteEndElement();
			}
			// Closes fo:root. The returned text holds the hand-written declaration followed by the
			// whole tree.
			xtw.WriteEndElement();

			return sb.ToString();
		}

		private void ProcessTextField(TextField textField)
		{
			// Writes one absolutely placed container with a single block inside it. Top, left,
			// width and height are the field's raw numbers with no unit.
			xtw.WriteStartElement("fo:block-container");
				xtw.WriteAttributeString("position", "absolute");
				xtw.WriteAttributeString("top", textField.Y.ToString());
				xtw.WriteAttributeString("left", textField.X.ToString());
				if (textField.TextOrientation == TextField.Orientation.Horizontal)
				{
					xtw.WriteAttributeString("width", textField.Width.ToString());
					xtw.WriteAttributeString("height", textField.Height.ToString());
				}
				else
				{
					// A -90 orientation turns the content, so the sides are swapped: a field 40
					// wide and 200 high becomes width 200, height 40.
					xtw.WriteAttributeString("reference-orientation", "-90");
					xtw.WriteAttributeString("width", textField.Height.ToString());
					xtw.WriteAttributeString("height", textField.Width.ToString());
				}
				xtw.WriteStartElement("fo:block");
				// An alignment outside these four writes no text-align attribute. Justified text
				// keeps its last line at the start edge.
				if (textField.TextAlignment == TextField.TextAlignmentType.Left)
				{
					xtw.WriteAttributeString("text-align", "start");
					xtw.WriteAttributeString("text-align-last", "start");
				}
				else if (textField.TextAlignment == TextField.TextAlignmentType.Center)
				{
					xtw.WriteAttributeString("text-align", "center");
					xtw.WriteAttributeString("text-align-last", "center");
				}
				else if (textField.TextAlignment == TextField.TextAlignmentType.Right)
				{
					xtw.WriteAttributeString("text-align", "end");
					xtw.WriteAttributeString("text-align-last", "end");
				}
				else if (textField.TextAlignment == TextField.TextAlignmentType.Justified)
				{
					xtw.WriteAttributeString("text-align", "justify");
					xtw.WriteAttributeString("text-align-last", "start");
				}
				xtw.WriteAttributeString("padding", textField.Padding.ToString() + "px");
				// Color.Name gives a known color's name, lowercased here (Red becomes red). For
				// other colors it gives the eight-digit ARGB hex with no leading #.
				xtw.WriteAttributeString("color", textField.ForegroundColor.Name.ToLower());
				xtw.WriteAttributeString("background", textField.BackgroundColor.Name.ToLower());
				xtw.WriteAttributeString("font-family", textField.Font.FontFamily.Name.ToLower());
				xtw.WriteAttributeString("font-size", textField.Font.SizeInPoints.ToString() + "pt");
				if (textField.Font.Italic) xtw.WriteAttributeString("font-style", "italic");
				if (textField.Font.Bold) xtw.WriteAttributeString("font-weight", "bold");

				// Written only for a positive width. A width of 2 in Black gives "2px solid
				// black".
				if (textField.BorderWidth > 0)
					xtw.WriteAttributeString("border", string.Format("{0}px solid {1}", 
						textField.BorderWidth, textField.BorderColor.Name.ToLower()));
				// CDATA keeps markup characters in the text from being read as XML.
				xtw.WriteCData(textField.CurrentText);

				xtw.WriteEndElement();
			xtw.WriteEndElement();
		}

		private void ProcessPicture(PictureBox picture)
		{
			// The container has the same absolute box as a text field. The border sits on the
			// inner block, and the graphic repeats the same coordinates.
			xtw.WriteStartElement("fo:block-container");
				xtw.WriteAttributeString("position", "absolute");
				xtw.WriteAttributeString("top", picture.Y.ToString());
				xtw.WriteAttributeString("left", picture.X.ToString());
				xtw.WriteAttributeString("width", picture.Width.ToString());
				xtw.WriteAttributeString("height", picture.Height.ToString());

				xtw.WriteStartElement("fo:block");
				if (picture.BorderWidth > 0)
					xtw.WriteAttributeString("border", 
						string.Format("{0}px solid {1}", picture.BorderWidth, picture.BorderColor.Name.ToLower()));
				xtw.WriteStartElement("fo:external-graphic");
					// The file URL joins the document's DocRoot, the platform's path separator and
					// the picture's ImageFile.
					xtw.WriteAttributeString("src", 
						"url('file://" + picture.Section.Document.DocRoot + Path.DirectorySeparatorChar + picture.ImageFile + "')");
					xtw.WriteAttributeString("top", picture.Y.ToString());
					xtw.WriteAttributeString("left", picture.X.ToString());
					xtw.WriteAttributeString("width", picture.Width.ToString());
					xtw.WriteAttributeString("height", picture.Height.ToString());
				// Without Stretch, no content size is set and the image keeps its own size.
				if (picture.Stretch)
				{
					xtw.WriteAttributeString("content-height", "scale-to-fit");
					xtw.WriteAttributeString("content-width", "scale-to-fit");
				}
				xtw.WriteEndElement();
				xtw.WriteEndElement();
			xtw.WriteEndElement();
		}
		/// <summary>
		/// Saves the image to filename as a JPEG at quality 100, then writes a container and
		/// graphic that point at that file, using the given rectangle for position and size. No
		/// border is written.
		/// </summary>
		private void ProcessImage(Image picture, Rectangle coordinates, string filename)
		{
			ImageCodecInfo myImageCodecInfo;
			System.Drawing.Imaging.Encoder myEncoder;
			EncoderParameter myEncoderParameter;
			EncoderParameters myEncoderParameters;

			// GetEncoderInfo returns null when no installed encoder has this MIME type.
			myImageCodecInfo = GetEncoderInfo("image/jpeg");
			myEncoder = System.Drawing.Imaging.Encoder.Quality;
			myEncoderParameters = new EncoderParameters(1);
			myEncoderParameter = new EncoderParameter(myEncoder, 100L);
			myEncoderParameters.Param[0] = myEncoderParameter;
			picture.Save(filename, myImageCodecInfo, myEncoderParameters);

			xtw.WriteStartElement("fo:block-container");
			xtw.WriteAttributeString("position", "absolute");
			xtw.WriteAttributeString("top", coordinates.Y.ToString());
			xtw.WriteAttributeString("left", coordinates.X.ToString());
			xtw.WriteAttributeString("width", coordinates.Width.ToString());
			xtw.WriteAttributeString("height", coordinates.Height.ToString());

			xtw.WriteStartElement("fo:block");
			xtw.WriteStartElement("fo:external-graphic");
			xtw.WriteAttributeString("src", "url('file://" + filename + "')");
			xtw.WriteAttributeString("top", coordinates.Y.ToString());
			xtw.WriteAttributeString("left", coordinates.X.ToString());
			xtw.WriteAttributeString("width", coordinates.Width.ToString());
			xtw.WriteAttributeString("height", coordinates.Height.ToString());
			xtw.WriteEndElement();
			xtw.WriteEndElement();
			xtw.WriteEndElement();
		}
		/// <summary>
		/// Searches the installed encoders in order and returns the first whose MimeType matches
		/// exactly, or null if none does.
		/// </summary>
		private ImageCodecInfo GetEncoderInfo(string mimeType)
		{
			int j;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for (j = 0; j < encoders.Length; ++j)
			{
				if (encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}

		private void ProcessStyledTable(StyledTable table)
		{
			// The table's box is placed like the other objects. The data font is set on fo:table,
			// and header cells take the header font from fo:table-header.
			xtw.WriteStartElement("fo:block-container");
				xtw.WriteAttributeString("position", "absolute");
				xtw.WriteAttributeString("top", table.Y.ToString());
				xtw.WriteAttributeString("left", table.X.ToString());
				xtw.WriteAttributeString("width", table.Width.ToString());
				xtw.WriteAttributeString("height", table.Height.ToString());

				xtw.WriteStartElement("fo:table");
				xtw.WriteAttributeString("font-family", table.DataFont.FontFamily.Name.ToLower());
				xtw.WriteAttributeString("font-size", table.DataFont.SizeInPoints.ToString() + "pt");
				if (table.DataFont.Italic) xtw.WriteAttributeString("font-style", "italic");
				if (table.DataFont.Bold) xtw.WriteAttributeString("font-weight", "bold");

				// Column widths come from the columns in order and are written as bare numbers.
				for (int j = 0; j < table.Columns.Length; j++)
				{
					xtw.WriteStartElement("fo:table-column");
					xtw.WriteAttributeString("column-width", table.Columns[j].Width.ToString());
					xtw.WriteEndElement();
				}

				if (table.DrawHeader)
				{
					xtw.WriteStartElement("fo:table-header");
					xtw.WriteAttributeString("font-family", table.HeaderFont.FontFamily.Name.ToLower());
					xtw.WriteAttributeString("font-size", table.HeaderFont.SizeInPoints.ToString() + "pt");
					if (table.HeaderFont.Italic) xtw.WriteAttributeString("font-style", "italic");
					if (table.HeaderFont.Bold) xtw.WriteAttributeString("font-weight", "bold");
					// Transparent means no background attribute is written.
					if (table.HeaderBackgroundColor != Color.Transparent)
						xtw.WriteAttributeString("background-color", table.HeaderBackgroundColor.Name.ToLower());
					xtw.WriteStartElement("fo:table-row");

					// Every cell gets a fixed pixel height, a 1px black border, 1px padding and
					// vertical centering. Alignment other than Center or Right falls back to
					// start.
					for (int j = 0; j < table.Columns.Length; j++)
					{
						xtw.WriteStartElement("fo:table-cell");
						xtw.WriteAttributeString("height", table.CellHeight.ToString() + "px");
						xtw.WriteAttributeString("border", "1px solid black");
						xtw.WriteAttributeString("padding", "1px");
						xtw.WriteAttributeString("display-align", "center");
						xtw.WriteStartElement("fo:block");
						if (table.Columns[j].Alignment == StyledTableColumn.AlignmentType.Center)
							xtw.WriteAttributeString("text-align", "center");
						else if (table.Columns[j].Alignment == StyledTableColumn.AlignmentType.Right)
							xtw.WriteAttributeString("text-align", "end");
						else
							xtw.WriteAttributeString("text-align", "start");
						xtw.WriteCData(table.Columns[j].Label);
						xtw.WriteEndElement();
						xtw.WriteEndElement();
					}
					xtw.WriteEndElement();
					xtw.WriteEndElement();
				}

				// A body is written only when DataSource is null. Otherwise the table has just its
				// columns and, if enabled, its header.
				if (table.DataSource == null)
				{
					DataTable dt = table.DisplayData;
					// With no display data, an empty table with one column per StyledTable column
					// stands in, so the body has no data rows.
					if (dt == null)
					{
						dt = new DataTable();
						for (int j = 0; j < table.Columns.Length; j++)
							dt.Columns.Add();
					}
					xtw.WriteStartElement("fo:table-body");
					for (int i = 0; i < dt.Rows.Count; i++)
					{
						xtw.WriteStartElement("fo:table-row");
						for (int j = 0; j < table.Columns.Length; j++)
						{
							xtw.WriteStartElement("fo:table-cell");
							xtw.WriteAttributeString("height", table.CellHeight.ToString() + "px");
							xtw.WriteAttributeString("border", "1px solid black");
							xtw.WriteAttributeString("padding", "1px");
							xtw.WriteAttributeString("display-align", "center");
							if (table.BackgroundColor != Color.Transparent)
								xtw.WriteAttributeString("background-color", table.BackgroundColor.Name.ToLower());
							xtw.WriteStartElement("fo:block");
							xtw.WriteAttributeString("color", table.DataFontColor.Name.ToLower());
							if (table.Columns[j].Alignment == StyledTableColumn.AlignmentType.Center)
								xtw.WriteAttributeString("text-align", "center");
							else if (table.Columns[j].Alignment == StyledTableColumn.AlignmentType.Right)
								xtw.WriteAttributeString("text-align", "end");
							else
								xtw.WriteAttributeString("text-align", "start");
							// Cells are read by position, so dt must have at least as many columns
							// as table.Columns.
							xtw.WriteCData(dt.Rows[i][j].ToString());
							xtw.WriteEndElement();
							xtw.WriteEndElement();
						}
						xtw.WriteEndElement();
					}
					if (table.DrawEmptyRows)
					{
						// Example: Height 200, CellHeight 20, a header and 3 data rows give 4
						// filled rows and 200 - 80 = 120 px left. 120 / 21 = 5, and the loop
						// writes 5 empty rows; with no space left it writes none.
						int notEmptyRows = table.DrawHeader ? dt.Rows.Count + 1 : dt.Rows.Count;
						// Integer division truncates. When the filled rows already exceed Height,
						// remainingSpace is negative, maxRows is zero or less and the loop is
						// skipped.
						int remainingSpace = table.Height - (notEmptyRows) * (table.CellHeight);
						int maxRows = remainingSpace / (table.CellHeight + 1);
						for (int i = 0; i < maxRows; i++)
						{
							xtw.WriteStartElement("fo:table-row");
							for (int j = 0; j < table.Columns.Length; j++)
							{
								xtw.WriteStartElement("fo:table-cell");
								xtw.WriteAttributeString("height", table.CellHeight.ToString() + "px");
								xtw.WriteAttributeString("border", "1px solid black");
								xtw.WriteAttributeString("padding", "1px");
								xtw.WriteAttributeString("display-align", "center");
								// Empty cells have no background color or text-align, unlike data
								// cells.
								xtw.WriteStartElement("fo:block");
								xtw.WriteAttributeString("color", table.DataFontColor.Name.ToLower());
								xtw.WriteCData("");
								xtw.WriteEndElement();
								xtw.WriteEndElement();
							}
							xtw.WriteEndElement();
						}
					}
					// Closes fo:table-body. It is opened and closed only inside the DataSource ==
					// null branch.
					xtw.WriteEndElement();
				}
			// These close fo:table and then the block-container.
			xtw.WriteEndElement();
			xtw.WriteEndElement();
		}

		private int Convert(int size)
		{
			// Multiplies by 0.72 and truncates toward zero, so 100 gives 72 and 7 gives 5 (from
			// 5.04).
			return (int)(size * 0.72);

		}
	}
	#endregion
}
