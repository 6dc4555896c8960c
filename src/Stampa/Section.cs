using System;
using System.ComponentModel;

namespace Stampa
{
	/// <summary>
	/// One part of a report: its printable objects, printed from a new page.
	/// </summary>
	public class Section
	{
		private ICustomPaint[] objects = new ICustomPaint[0];

		public Section(ReportDocument document)
		{
			this.Document = document;
		}

		[Browsable(false)]
		public ReportDocument Document { get; internal set; }

		public string Name { get; set; } = String.Empty;

		[Browsable(false)]
		public ICustomPaint[] Objects
		{
			get { return this.objects; }
			set
			{
				this.objects = value;
				foreach(ICustomPaint paint in value)
					paint.Section = this;
			}
		}

		/// <summary>
		/// Moves every table of the section to its next page of static rows; true while any table
		/// still has rows left for another page.
		/// </summary>
		public bool UpdateDynamicContent()
		{
			bool more = false;
			foreach(ICustomPaint paint in this.objects)
				if(paint is StyledTable && ((StyledTable)paint).NextPage())
					more = true;
			return more;
		}
	}
}
