/*
 * xUnit tests that open the cash screens and reach their controls by field name, such as
 * "dataGrid", "btnEdit" and "lblSaldo". They check the listed voucher numbers, the totals, the
 * account turnovers in CashChecks, editing through the voucher dialog, the refused amounts and the
 * printed pages. Each test starts with Db.Reset, and the expected numbers depend on the same
 * starting data.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BankDocFirm.Tests
{
	public class CashTests
	{
		static string Label(Form form, string name)
		{
			return Ui.Field<Label>(form, name).Text.Trim();
		}

		/// <summary>
		/// Reads DocInOutNum in the grid's view order, so the asserts check both the filter and the
		/// sort.
		/// </summary>
		static int[] Numbers(Form form)
		{
			var view = (DataView)Ui.Field<DataGrid>(form, "dataGrid").DataSource;
			return view.Cast<DataRowView>().Select(r => (int)r["DocInOutNum"]).ToArray();
		}

		[Fact]
		public void CashDocsListThePeriodFilterByAccountAndDeleteWithTheTurnover()
		{
			Db.Reset();
			using (var form = new ShowCashDocs(Db.Dec1, Db.Dec31))
			{
				form.Show();
				Assert.Equal(new[] { 3, 1, 2, 4, 5 }, Numbers(form));
				Assert.False(Ui.Field<Label>(form, "lblCurrency").Visible);
				Ui.Field<ComboBox>(form, "cbCheck").SelectedValue = 2;
				// Account 2 holds only vouchers 1 and 2.
				Assert.Equal(new[] { 1, 2 }, Numbers(form));
				Assert.Equal("EUR", Label(form, "lblCurrency"));
				Assert.Equal("500.00", Label(form, "lblTotalDT"));
				Assert.Equal("120.00", Label(form, "lblTotalKT"));

				Ui.Field<ComboBox>(form, "cbCheck").SelectedValue = 1;
				// Account 1 lists 3, 4, 5, so row 1 is voucher 4, a cash-in of 50. Deleting it
				// drops the debit total from 150 to 100 and TurnDT from 1000 to 950, and leaves
				// TurnKT at 400.
				Ui.Field<DataGrid>(form, "dataGrid").CurrentRowIndex = 1;
				Ui.Field<Button>(form, "btnDel").PerformClick();
				Assert.Equal(new[] { 3, 5 }, Numbers(form));
				Assert.Equal("100.00", Label(form, "lblTotalDT"));
				Assert.Equal(950.0, Db.Scalar("SELECT TurnDT FROM CashChecks WHERE ID = 1"));
				Assert.Equal(400.0, Db.Scalar("SELECT TurnKT FROM CashChecks WHERE ID = 1"));
			}
		}

		[Fact]
		public void CashBookShowsOpeningTurnoverAndClosingBalance()
		{
			Db.Reset();
			using (var form = new ShowCashBook(Db.Dec1, Db.Dec31, 1))
			{
				form.Show();
				Assert.Equal(new[] { 3, 4, 5 }, Numbers(form));
				Assert.Equal("450.00", Label(form, "lblBSaldo"));
				Assert.Equal("150.00", Label(form, "lblTurnDT"));
				Assert.Equal("30.00", Label(form, "lblTurnKT"));
				// The closing balance is the opening plus debit minus credit: 450 + 150 − 30 =
				// 570.
				Assert.Equal("570.00", Label(form, "lblSaldo"));
				Assert.Equal("BGN", Label(form, "lblC4"));
			}
		}

		[Fact]
		public void EditingAVoucherRewritesItAndItsAccountsTurnover()
		{
			Db.Reset();
			using (var form = new ShowCashBook(Db.Dec1, Db.Dec31, 1))
			{
				form.Show();
				// The first row of account 1's book is voucher 3, a cash-in of 100.
				Ui.WithDialog(() => Ui.Field<Button>(form, "btnEdit").PerformClick(), dialog =>
				{
					Assert.Equal("Приходен касов ордер", dialog.Text);
					Assert.Equal("100.00", Ui.Field<TextBox>(dialog, "tbSumma").Text);
					Ui.Field<TextBox>(dialog, "tbSumma").Text = "150";
					Ui.Field<TextBox>(dialog, "tbReason").Text = "Нова продажба";
					Ui.Field<Button>(dialog, "btnSave").PerformClick();
				});
				// Raising voucher 3 from 100 to 150 gives debit 200, balance 450 + 200 − 30 = 620,
				// and TurnDT 1000 + 50 = 1050.
				Assert.Equal("200.00", Label(form, "lblTurnDT"));
				Assert.Equal("620.00", Label(form, "lblSaldo"));
				Assert.Equal("Нова продажба", Db.Scalar("SELECT Reason FROM CashJournal WHERE DocumentID = 3"));
				Assert.Equal(1050.0, Db.Scalar("SELECT TurnDT FROM CashChecks WHERE ID = 1"));
			}
		}

		[Fact]
		public void EditRefusesAnAmountThatIsNotPositiveAndChangesNothing()
		{
			Db.Reset();
			using (var form = new ShowCashDocs(Db.Dec1, Db.Dec31))
			{
				form.Show();
				// In the unfiltered order 3, 1, 2, 4, 5, row 4 is voucher 5, a cash-out, so the
				// dialog takes SummaKt and the cash-out title.
				Ui.Field<DataGrid>(form, "dataGrid").CurrentRowIndex = 4;
				Ui.WithDialog(() => Ui.Field<Button>(form, "btnEdit").PerformClick(), dialog =>
				{
					Assert.Equal("Разходен касов ордер", dialog.Text);
					Assert.Equal("30.00", Ui.Field<TextBox>(dialog, "tbSumma").Text);
					Ui.Field<TextBox>(dialog, "tbSumma").Text = "0";
					// "0" parses but fails the > 0 check, and "abc" fails the parse. Both stop
					// before the database is touched, as the unchanged amounts show.
					Assert.Equal("Сумата трябва да бъде > 0", Ui.MessageOf(() => Ui.Field<Button>(dialog, "btnSave").PerformClick()));
					Ui.Field<TextBox>(dialog, "tbSumma").Text = "abc";
					Assert.Equal("Невалидна сума", Ui.MessageOf(() => Ui.Field<Button>(dialog, "btnSave").PerformClick()));
					Ui.Field<Button>(dialog, "btnExit").PerformClick();
				});
				Assert.Equal(30.0, Db.Scalar("SELECT SummaTurn FROM CashJournal WHERE DocumentID = 5"));
				Assert.Equal(400.0, Db.Scalar("SELECT TurnKT FROM CashChecks WHERE ID = 1"));
			}
		}

		[Fact]
		public void CashBookPrintsOverTwoPagesWithTheBalancesOnTheLast()
		{
			Db.Reset();
			// Adds 70 cash-in vouchers of 1 each, numbered 101 to 170, to account 1, which the
			// test expects to fill exactly two printed pages.
			new DBService().ExecuteSql(@"INSERT INTO CashJournal (CheckID, TypeOperation, DocInOutNum, DocumentDate, SummaTurn, RateValue, PayerName, Reason)
				SELECT 1, 1, 100 + n, '12/20/2026', 1, 1, 'Клиент', 'Продажба' FROM generate_series(1, 70) n");
			using (var form = new ShowCashBook(Db.Dec1, Db.Dec31, 1))
			{
				form.Show();
				string[] pages = Ui.PrintedPages(() => Ui.Field<Button>(form, "btnPrint").PerformClick());
				Assert.Equal(2, pages.Length);
				Assert.Equal("КасовакнигазаКасавлевасметказапериодаот12/01/2026до12/31/2026", pages[0]);
				// The balance captions are checked on the second page only.
				Assert.Contains("Началносалдо:ОборотДебит:ОборотКредит:Крайносалдо:", pages[1]);
			}
		}
	}
}
