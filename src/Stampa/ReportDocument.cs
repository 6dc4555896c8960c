using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Xml;

namespace Stampa
{
	/// <summary>
	/// A report: parameters and sections of printable objects, on pages of one paper type,
	/// layout and margins. Printing it prints every section from its first page.
	/// </summary>
	public class ReportDocument : PrintDocument
	{
		public enum LayoutType
		{
			Portrait,
			Landscape
		}

		private Paper.Type paperType;
		private Size pixelSize;
		private LayoutType layout;
		private Margins margins = new Margins();
		private int printSection;

		public event MarginsChangedHandler OnMarginsChanged;
		public event PageSizeChangedHandler OnPageSizeChanged;
		public event PageLayoutChangedHandler OnPageLayoutChanged;

		/// <summary>
		/// A new report has one empty section on Letter paper, portrait.
		/// </summary>
		public ReportDocument()
		{
			this.Sections.Add(new Section(this));
			this.PaperType = Paper.Type.Letter;
			this.Layout = LayoutType.Portrait;
			this.Margins = this.margins;
		}

		/// <summary>
		/// The names of the template's parameters.
		/// </summary>
		[Browsable(false)]
		public string[] Parameters { get; set; } = new string[0];

		[Browsable(false)]
		public ArrayList Sections { get; } = new ArrayList();

		/// <summary>
		/// The folder that picture file names are relative to.
		/// </summary>
		public string DocRoot { get; set; } = String.Empty;

		public Paper.Type PaperType
		{
			get { return this.paperType; }
			set
			{
				this.paperType = value;
				this.PixelSize = value == Paper.Type.Custom ? this.pixelSize : Paper.GetPaperSize(value);
			}
		}

		/// <summary>
		/// The portrait page size in 1/100 inch; a size that isn't the paper type's makes it Custom.
		/// </summary>
		public Size PixelSize
		{
			get { return this.pixelSize; }
			set
			{
				if(this.paperType != Paper.Type.Custom && value != Paper.GetPaperSize(this.paperType))
					this.paperType = Paper.Type.Custom;
				bool changed = value != this.pixelSize;
				this.pixelSize = value;
				this.DefaultPageSettings.PaperSize = new PaperSize(this.paperType.ToString(), value.Width, value.Height);
				if(changed && this.OnPageSizeChanged != null)
					this.OnPageSizeChanged(this);
			}
		}

		public LayoutType Layout
		{
			get { return this.layout; }
			set
			{
				bool changed = value != this.layout;
				this.layout = value;
				this.DefaultPageSettings.Landscape = value == LayoutType.Landscape;
				if(changed && this.OnPageLayoutChanged != null)
					this.OnPageLayoutChanged(this);
			}
		}

		public Margins Margins
		{
			get { return this.margins; }
			set
			{
				bool changed = !value.Equals(this.margins);
				this.margins = value;
				this.DefaultPageSettings.Margins = value;
				if(changed && this.OnMarginsChanged != null)
					this.OnMarginsChanged(this);
			}
		}

		/// <summary>
		/// The pages started since StartPrinting.
		/// </summary>
		[Browsable(false)]
		public int PageNumber { get; private set; }

		/// <summary>
		/// Starts the paging state at the first page of the first section, every table at its
		/// first rows.
		/// </summary>
		public void StartPrinting()
		{
			this.printSection = 0;
			this.PageNumber = 0;
			foreach(Section section in this.Sections)
				foreach(ICustomPaint paint in section.Objects)
					if(paint is StyledTable)
						((StyledTable)paint).Rewind();
		}

		public void NewPage()
		{
			this.PageNumber++;
		}

		public void NewSection()
		{
			this.printSection++;
		}

		protected override void OnBeginPrint(PrintEventArgs e)
		{
			base.OnBeginPrint(e);
			this.StartPrinting();
		}

		protected override void OnPrintPage(PrintPageEventArgs e)
		{
			base.OnPrintPage(e);
			Section section = (Section)this.Sections[this.printSection];
			this.NewPage();
			bool more = section.UpdateDynamicContent();
			foreach(ICustomPaint paint in section.Objects)
				paint.Paint(e.Graphics);
			if(!more)
				this.NewSection();
			e.HasMorePages = this.printSection < this.Sections.Count;
		}

		/// <summary>
		/// Loads a template: each element names a class of this namespace and each attribute a
		/// property; a relative path is taken from the startup folder. A file that can't be read
		/// throws and leaves the report as it was.
		/// </summary>
		public void setXML(string file)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
			XmlDocument xml = new XmlDocument();
			xml.Load(path);
			XmlElement root = xml.DocumentElement;
			if(root.Name != "ReportDocument")
				throw new FormatException(file + " is not a report template.");

			ReportDocument read = new ReportDocument();
			read.DocRoot = Path.GetDirectoryName(Path.GetFullPath(path));
			read.Sections.Clear();
			SetProperties(read, root);
			ArrayList parameters = new ArrayList();
			foreach(XmlElement element in root.SelectNodes("*"))
			{
				if(element.Name == "Parameter")
				{
					parameters.Add(element.GetAttribute("Name"));
					continue;
				}
				if(element.Name != "Section")
					throw new FormatException("A report holds no " + element.Name + ".");
				Section section = new Section(read);
				SetProperties(section, element);
				ArrayList objects = new ArrayList();
				foreach(XmlElement child in element.SelectNodes("*"))
					objects.Add((ICustomPaint)ReadObject(child));
				section.Objects = (ICustomPaint[])objects.ToArray(typeof(ICustomPaint));
				read.Sections.Add(section);
			}

			this.DocRoot = read.DocRoot;
			this.Parameters = (string[])parameters.ToArray(typeof(string));
			this.Sections.Clear();
			foreach(Section section in read.Sections)
			{
				section.Document = this;
				this.Sections.Add(section);
			}
			this.PaperType = read.PaperType;
			this.PixelSize = read.PixelSize;
			this.Layout = read.Layout;
			this.Margins = read.Margins;
		}

		private static object ReadObject(XmlElement element)
		{
			object read = Activator.CreateInstance(typeof(ReportDocument).Assembly.GetType("Stampa." + element.Name, true));
			SetProperties(read, element);
			StyledTable table = read as StyledTable;
			if(table != null)
			{
				ArrayList columns = new ArrayList();
				foreach(XmlElement column in element.SelectNodes("StyledTableColumn"))
					columns.Add(ReadObject(column));
				table.Columns = (StyledTableColumn[])columns.ToArray(typeof(StyledTableColumn));
				foreach(XmlElement row in element.SelectNodes("Row"))
				{
					XmlNodeList cells = row.SelectNodes("Cell");
					string[] texts = new string[cells.Count];
					for(int i = 0; i < texts.Length; i++)
						texts[i] = cells[i].InnerText;
					table.Rows.Add(texts);
				}
			}
			return read;
		}

		private static void SetProperties(object target, XmlElement element)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(target);
			foreach(XmlAttribute attribute in element.Attributes)
			{
				PropertyDescriptor property = properties[attribute.Name];
				if(property == null || property.IsReadOnly)
					throw new FormatException(element.Name + " has no property " + attribute.Name + ".");
				property.SetValue(target, property.Converter.ConvertFromInvariantString(attribute.Value));
			}
		}
	}
}
