using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BankDocFirm
{
	/// <summary>
	/// Exports what a DataGrid shows to a CSV file and opens it in MS Excel.
	/// </summary>
	public class ExcelExport
	{
		private DataGrid grid;

		public ExcelExport(DataGrid grid)
		{
			this.grid = grid;
		}

		/// <summary>
		/// Writes the grid's current view (filtered and sorted as on screen) with the columns of
		/// its table style to "temp folder/form name.csv": the header texts first, then the values
		/// as the grid shows them. Then starts the program "excel" with the file.
		/// </summary>
		public void Export()
		{
			CurrencyManager cm = (CurrencyManager)grid.BindingContext[grid.DataSource, grid.DataMember];
			DataView view = (DataView)cm.List;
			GridColumnStylesCollection columns = grid.TableStyles[view.Table.TableName].GridColumnStyles;
			string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;
			StringBuilder csv = new StringBuilder();

			for (int c = 0; c < columns.Count; c++)
				csv.Append((c > 0 ? separator : "") + Quote(columns[c].HeaderText, separator));
			csv.Append("\r\n");
			for (int r = 0; r < view.Count; r++)
			{
				for (int c = 0; c < columns.Count; c++)
					csv.Append((c > 0 ? separator : "") + Quote(CellText(columns[c], view[r][columns[c].MappingName]), separator));
				csv.Append("\r\n");
			}

			string file = Path.Combine(Path.GetTempPath(), grid.FindForm().Name + ".csv");
			File.WriteAllText(file, csv.ToString(), new UTF8Encoding(true));
			Process.Start("excel", "\"" + file + "\"");
		}

		/// <summary>
		/// The text the grid shows for a value: NullText for a null, the column's Format where it
		/// has one, else the text of the value's type converter (a date as 2026-12-14).
		/// </summary>
		private static string CellText(DataGridColumnStyle column, object value)
		{
			if (value == DBNull.Value)
				return column.NullText;
			DataGridTextBoxColumn textColumn = column as DataGridTextBoxColumn;
			if (textColumn != null && textColumn.Format != null && textColumn.Format != "" && value is IFormattable)
				return ((IFormattable)value).ToString(textColumn.Format, textColumn.FormatInfo);
			return TypeDescriptor.GetConverter(value).ConvertToString(value);
		}

		private static string Quote(string text, string separator)
		{
			if (text.IndexOf(separator) >= 0 || text.IndexOf('"') >= 0 || text.IndexOf('\n') >= 0 || text.IndexOf('\r') >= 0)
				return "\"" + text.Replace("\"", "\"\"") + "\"";
			return text;
		}
	}
}
