/*
 * Checks the document list over November and December 2026 on the data from Db.Reset, where six
 * journal rows exist and one falls in 2027. Rows are read back from the DataView bound to the
 * grid, and the total label is compared after each filter change. Context menu items are reached
 * by index: 0 prints, 1 exports and 2 removes the selected rows from the view. btnSave then
 * deletes those rows from the database once its message box is answered Yes.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BankDocFirm.Tests
{
	public class DocumentsTests
	{
		/// <summary>
		/// The grid's source is cast to DataView, so the shown rows and their order are read from
		/// that view rather than from the grid.
		/// </summary>
		static DataView Shown(Form form)
		{
			return (DataView)Ui.Field<DataGrid>(form, "dataGrid").DataSource;
		}

		static string[] Texts(Form form)
		{
			return Shown(form).Cast<DataRowView>().Select(r => r["TextDoc"].ToString()).ToArray();
		}

		[Fact]
		public void ListsThePeriodsDocumentsByModeAndFiltersByAccountAndType()
		{
			Db.Reset();
			using (var form = new ShowDocuments(Db.Nov1, Db.Dec31))
			{
				form.Show();
				// Without the flag, every type except 4 dated in the period is listed: 100 + 200 +
				// 30 + 20 = 350. The 2027 row is outside the range.
				Assert.Equal(new[] { "Фактура 17", "ДДС", "Нареждане", "СЕБРА" }, Texts(form));
				Assert.Equal("350.00", Ui.Field<Label>(form, "lblTotal").Text.Trim());
				// Account 1 leaves Фактура 17 and ДДС. Its TypeDoc 4 row stays hidden.
				Ui.Field<ComboBox>(form, "cbBank").SelectedValue = 1;
				Assert.Equal(new[] { "Фактура 17", "ДДС" }, Texts(form));
				Ui.Field<ComboBox>(form, "cbKindDoc").SelectedIndex = 2;
				Assert.Equal(new[] { "ДДС" }, Texts(form));
				Assert.Equal("200.00", Ui.Field<Label>(form, "lblTotal").Text.Trim());
				// Value 0 lifts the account filter while the kind filter stays, so ДДС alone
				// remains.
				Ui.Field<ComboBox>(form, "cbBank").SelectedValue = 0;
				Assert.Equal(new[] { "ДДС" }, Texts(form));
			}
			// With true, only the TypeDoc 4 row is listed.
			using (var form = new ShowDocuments(Db.Nov1, Db.Dec31, true))
			{
				form.Show();
				Assert.Equal(new[] { "Вноска" }, Texts(form));
			}
			// The arguments 1 and "Алфа" narrow the list to that correspondent's non-deposit rows
			// on both accounts: 100 + 30 = 130.
			using (var form = new ShowDocuments(Db.Nov1, Db.Dec31, 1, "Алфа"))
			{
				form.Show();
				Assert.Equal(new[] { "Фактура 17", "Нареждане" }, Texts(form));
				Assert.Equal("130.00", Ui.Field<Label>(form, "lblTotal").Text.Trim());
			}
		}

		[Fact]
		public void ExportWritesTheFilteredRowsAsShown()
		{
			Db.Reset();
			using (var form = new ShowDocuments(Db.Nov1, Db.Dec31))
			{
				form.Show();
				Ui.Field<ComboBox>(form, "cbBank").SelectedValue = 1;
				Ui.Field<ContextMenu>(form, "contextMenu1").MenuItems[1].PerformClick();
				// The file holds a header line plus one line per shown row, so the account filter
				// gives three lines.
				string[] lines = File.ReadAllLines(Path.Combine(Path.GetTempPath(), "ShowDocuments.csv"));
				Assert.Equal(3, lines.Length);
				Assert.StartsWith("Име на Кореспондент,Текст документа,Описание,Сума,от дата,", lines[0]);
				// Amounts are written with two decimals and dates as year-month-day.
				Assert.StartsWith("Алфа ЕООД,Фактура 17,Доставка,100.00,2026-11-10,Трета банка,", lines[1]);
				Assert.StartsWith("НАП София,ДДС,Октомври,200.00,2026-11-20,", lines[2]);
			}
		}

		[Fact]
		public void SelectedDocumentsAreDeletedOnSave()
		{
			Db.Reset();
			using (var form = new ShowDocuments(Db.Nov1, Db.Dec31))
			{
				form.Show();
				var grid = Ui.Field<DataGrid>(form, "dataGrid");
				grid.Select(0);
				grid.Select(2);
				// Removing only drops the selected rows from the view. The database keeps all six
				// rows until the save is confirmed.
				Ui.Field<ContextMenu>(form, "contextMenu1").MenuItems[2].PerformClick();
				Assert.Equal(new[] { "ДДС", "СЕБРА" }, Texts(form));
				Assert.Equal(6L, Db.Scalar("SELECT COUNT(*) FROM DocumentsJournal"));
				Assert.Equal("Наистина ли желаете да изтриете документите?",
					Ui.MessageOf(() => Ui.Field<Button>(form, "btnSave").PerformClick(), "Yes"));
				// After the removal the total is 200 + 20 = 220.
				Assert.Equal("220.00", Ui.Field<Label>(form, "lblTotal").Text.Trim());
				Assert.Equal(0L, Db.Scalar("SELECT COUNT(*) FROM DocumentsJournal WHERE TextDoc IN ('Фактура 17', 'Нареждане')"));
				Assert.Equal(4L, Db.Scalar("SELECT COUNT(*) FROM DocumentsJournal"));
			}
		}

		[Fact]
		public void PrintsOnePagePerSelectedDocumentOnItsTypesForm()
		{
			Db.Reset();
			using (var form = new ShowDocuments(Db.Nov1, Db.Dec31))
			{
				form.Show();
				var grid = Ui.Field<DataGrid>(form, "dataGrid");
				// Selecting all four rows expects one page per document, each laid out for its own
				// TypeDoc.
				for (int i = 0; i < 4; i++)
					grid.Select(i);
				string[] pages = Ui.PrintedPages(() => Ui.Field<ContextMenu>(form, "contextMenu1").MenuItems[0].PerformClick());
				Assert.Equal(4, pages.Length);
				// TypeDoc 1: correspondent, own account and the amount in stotinki.
				Assert.Contains("АлфаЕООД", pages[0]);
				Assert.Contains("BG27UBBS80021087654321", pages[0]);
				Assert.Contains("BG80BNBG96611020345678", pages[0]);
				// 100 is written in stotinki and padded with asterisks to twelve characters.
				Assert.Contains("*******10000", pages[0]);
				// TypeDoc 2: budget transfer with the amount in words, periods and the pay system.
				Assert.Contains("двесталеваи00ст", pages[1]);
				// Period1 and Period2 appear as day, month and year digits, run together once
				// white space is stripped.
				Assert.Contains("0110202631102026", pages[1]);
				Assert.Contains("РИНГС", pages[1]);
				// TypeDoc 3 and 5.
				Assert.Contains("7501011234", pages[2]);
				Assert.Contains("000105", pages[3]);
			}
			using (var form = new ShowDocuments(Db.Nov1, Db.Dec31, true))
			{
				form.Show();
				Ui.Field<DataGrid>(form, "dataGrid").Select(0);
				string[] pages = Ui.PrintedPages(() => Ui.Field<ContextMenu>(form, "contextMenu1").MenuItems[0].PerformClick());
				Assert.Single(pages);
				Assert.Contains("петдесетлеваи00ст", pages[0]);
				Assert.Contains("Иванов", pages[0]);
				Assert.Contains("Вноска", pages[0]);
			}
		}
	}
}
