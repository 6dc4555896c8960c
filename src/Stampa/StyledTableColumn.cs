/*
 * One table column: its header label, width in page units and cell text alignment.
 */
using System;

namespace Stampa
{
	public class StyledTableColumn
	{
		public enum AlignmentType
		{
			Left,
			Center,
			Right
		}

		public string Label { get; set; } = String.Empty;

		public int Width { get; set; } = 100;

		public AlignmentType Alignment { get; set; }
	}
}
