using System.ComponentModel;
using System.IO;
using System.Xml;
using Stampa;

namespace StampaDesigner.Serialization
{
	/// <summary>
	/// Writes a report as the template that ReportDocument.setXML reads: an element for each
	/// object named by its class, an attribute for each of its settings.
	/// </summary>
	public class TemplateSerializer : Serializer
	{
		public override Style Style
		{
			get { return Style.Text; }
		}

		public override object Serialize(ReportDocument document)
		{
			StringWriter sw = new StringWriter();
			XmlTextWriter xtw = new XmlTextWriter(sw);
			xtw.Formatting = Formatting.Indented;
			xtw.IndentChar = '\t';
			xtw.Indentation = 1;
			xtw.WriteStartElement("ReportDocument");
			WriteProperties(xtw, document);
			foreach(string parameter in document.Parameters)
			{
				xtw.WriteStartElement("Parameter");
				xtw.WriteAttributeString("Name", parameter);
				xtw.WriteEndElement();
			}
			foreach(Section section in document.Sections)
			{
				xtw.WriteStartElement("Section");
				WriteProperties(xtw, section);
				foreach(ICustomPaint paint in section.Objects)
				{
					xtw.WriteStartElement(paint.GetType().Name);
					WriteProperties(xtw, paint);
					StyledTable table = paint as StyledTable;
					if(table != null)
					{
						foreach(StyledTableColumn column in table.Columns)
						{
							xtw.WriteStartElement("StyledTableColumn");
							WriteProperties(xtw, column);
							xtw.WriteEndElement();
						}
						foreach(string[] row in table.Rows)
						{
							xtw.WriteStartElement("Row");
							foreach(string cell in row)
								xtw.WriteElementString("Cell", cell);
							xtw.WriteEndElement();
						}
					}
					xtw.WriteEndElement();
				}
				xtw.WriteEndElement();
			}
			xtw.WriteEndElement();
			return sw.ToString();
		}

		/// <summary>
		/// Writes the settings of the report model that a type converter turns into text and back.
		/// </summary>
		private static void WriteProperties(XmlWriter writer, object target)
		{
			foreach(PropertyDescriptor property in TypeDescriptor.GetProperties(target))
			{
				object value = property.GetValue(target);
				if(property.ComponentType.Namespace == "Stampa" && property.IsBrowsable && !property.IsReadOnly && value != null
					&& property.Converter.CanConvertFrom(typeof(string)) && property.Converter.CanConvertTo(typeof(string)))
					writer.WriteAttributeString(property.Name, property.Converter.ConvertToInvariantString(value));
			}
		}
	}
}
