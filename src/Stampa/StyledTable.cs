using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;

namespace Stampa
{
	/// <summary>
	/// A table of columns with a header and static rows, printed a page of rows at a time. A table
	/// with a DataSource gets its rows at run time and paints its frame and name.
	/// </summary>
	public class StyledTable : CustomPaint
	{
		// -1 after StartPrinting; UpdateDynamicContent moves it to the first page.
		private int page = -1;

		public StyledTable()
		{
			this.Height = 200;
		}

		public string DataSource { get; set; }

		[Browsable(false)]
		public StyledTableColumn[] Columns { get; set; } = new StyledTableColumn[0];

		/// <summary>
		/// The static rows, each a string[] of cell texts.
		/// </summary>
		[Browsable(false)]
		public ArrayList Rows { get; } = new ArrayList();

		public bool DrawHeader { get; set; } = true;

		public bool DrawEmptyRows { get; set; }

		public int CellHeight { get; set; } = 20;

		public Font HeaderFont { get; set; } = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold);

		public Color HeaderBackgroundColor { get; set; } = Color.LightGray;

		public Font DataFont { get; set; } = new Font(FontFamily.GenericSansSerif, 9f);

		public Color DataFontColor { get; set; } = Color.Black;

		private int RowsPerPage
		{
			get { return Math.Max(1, this.Height / this.CellHeight - (this.DrawHeader ? 1 : 0)); }
		}

		/// <summary>
		/// The static rows of the current page, one column for each of Columns.
		/// </summary>
		[Browsable(false)]
		public DataTable DisplayData
		{
			get
			{
				DataTable table = new DataTable();
				for(int j = 0; j < this.Columns.Length; j++)
					table.Columns.Add();
				int first = Math.Max(this.page, 0) * this.RowsPerPage;
				for(int i = first; i < this.Rows.Count && i < first + this.RowsPerPage; i++)
				{
					DataRow row = table.NewRow();
					string[] cells = (string[])this.Rows[i];
					for(int j = 0; j < this.Columns.Length && j < cells.Length; j++)
						row[j] = cells[j];
					table.Rows.Add(row);
				}
				return table;
			}
		}

		internal void Rewind()
		{
			this.page = -1;
		}

		/// <summary>
		/// Moves to the next page of rows; true while rows are left for another page.
		/// </summary>
		internal bool NextPage()
		{
			this.page++;
			return this.DataSource == null && (this.page + 1) * this.RowsPerPage < this.Rows.Count;
		}

		public override void Paint(Graphics g)
		{
			if(this.DataSource != null)
			{
				base.Paint(g);
				return;
			}
			int y = this.Y;
			if(this.DrawHeader)
			{
				string[] labels = new string[this.Columns.Length];
				for(int j = 0; j < labels.Length; j++)
					labels[j] = this.Columns[j].Label;
				this.PaintRow(g, y, labels, this.HeaderFont, this.HeaderBackgroundColor);
				y += this.CellHeight;
			}
			foreach(DataRow row in this.DisplayData.Rows)
			{
				this.PaintRow(g, y, Array.ConvertAll(row.ItemArray, Convert.ToString), this.DataFont, this.BackgroundColor);
				y += this.CellHeight;
			}
			for(; this.DrawEmptyRows && y + this.CellHeight <= this.Y + this.Height; y += this.CellHeight)
				this.PaintRow(g, y, new string[this.Columns.Length], this.DataFont, this.BackgroundColor);
		}

		private void PaintRow(Graphics g, int y, string[] cells, Font font, Color background)
		{
			int x = this.X;
			using(Brush textBrush = new SolidBrush(this.DataFontColor))
			using(Brush backBrush = new SolidBrush(background))
				for(int j = 0; j < this.Columns.Length; j++)
				{
					StyledTableColumn column = this.Columns[j];
					Rectangle cell = new Rectangle(x, y, column.Width, this.CellHeight);
					g.FillRectangle(backBrush, cell);
					g.DrawRectangle(Pens.Black, cell);
					StringFormat format = new StringFormat();
					format.LineAlignment = StringAlignment.Center;
					format.Alignment = column.Alignment == StyledTableColumn.AlignmentType.Center ? StringAlignment.Center
						: column.Alignment == StyledTableColumn.AlignmentType.Right ? StringAlignment.Far : StringAlignment.Near;
					g.DrawString(cells[j], font, textBrush, cell, format);
					x += column.Width;
				}
		}
	}
}
