using System;
using System.Windows.Forms;

namespace BankDocFirm
{
	/// <summary>
	/// A grid text column whose cells are right-aligned, for amounts and numbers.
	/// </summary>
	public class DataGridRightTextBoxColumn : DataGridTextBoxColumn
	{
		public DataGridRightTextBoxColumn()
		{
			this.Alignment = HorizontalAlignment.Right;
		}
	}
}
