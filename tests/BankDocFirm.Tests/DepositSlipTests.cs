/*
 * Drives the deposit-slip form through reflection on its private controls, against data that
 * Db.Reset lays anew at the start of each test. Save, print and amount validation are set off by
 * clicking buttons or calling the handler, and their effects are checked in DocumentsJournal and
 * in message boxes answered by Ui.MessageOf. The culture is switched only around one save and is
 * restored in a finally block, so later steps and tests keep the original one.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BankDocFirm.Tests
{
	public class DepositSlipTests
	{
		static string Text(Form form, string name)
		{
			return Ui.Field<TextBox>(form, name).Text;
		}

		/// <summary>
		/// Replaces any earlier text in the three fields a save or print needs, so a refused case
		/// can reuse the same open form.
		/// </summary>
		static void Fill(Form form, string amount, string reason, string depositor)
		{
			Ui.Field<TextBox>(form, "tbSumma").Text = amount;
			Ui.Field<TextBox>(form, "tbTxtDoc").Text = reason;
			Ui.Field<TextBox>(form, "tbPName").Text = depositor;
		}

		[Fact]
		public void SavesASlipForTheChosenAccount()
		{
			Db.Reset();
			using (var form = new VnosnaBelejka())
			{
				form.Show();
				// After Reset no CustomersChecks row carries the first account's IBAN, so a count
				// of one shows that opening the form adds such a row.
				Assert.Equal("BG80BNBG96611020345678", Text(form, "tbIBAN"));
				Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM CustomersChecks WHERE IBAN = 'BG80BNBG96611020345678'"));
				// Choosing account 2 refills the IBAN, BIC, bank and owner fields from its
				// BankChecks row.
				Ui.Field<ComboBox>(form, "cbBank").SelectedValue = 2;
				Assert.Equal("BG18RZBB91550123456789", Text(form, "tbIBAN"));
				Assert.Equal("RZBBBGSF", Text(form, "tbBIC"));
				Assert.Equal("Втора банка", Text(form, "tbBank"));
				Assert.Equal("Фирма ООД", Text(form, "tbOwner"));

				Fill(form, "25.50", "Вноска на каса", "Иван Иванов");
				Ui.Field<Button>(form, "btnSave").PerformClick();
				// The slip is stored as TypeDoc 4 with IDBank 2, while its IDCustomer points to
				// the CustomersChecks row that holds the first account's IBAN.
				Assert.Equal(1L, Db.Scalar(@"SELECT COUNT(*) FROM DocumentsJournal d JOIN CustomersChecks c ON c.ID = d.IDCustomer
					WHERE d.TypeDoc = 4 AND d.IDBank = 2 AND d.SummaDoc = 25.5 AND d.TextDoc = 'Вноска на каса'
					AND d.PersonName = 'Иван Иванов' AND c.IBAN = 'BG80BNBG96611020345678'"));
				// A successful save clears the reason field.
				Assert.Equal("", Text(form, "tbTxtDoc"));

				Fill(form, "10", "", "Иван Иванов");
				Assert.Equal("Невалидно основание!", Ui.MessageOf(() => Ui.Field<Button>(form, "btnSave").PerformClick()));
				// Two TypeDoc 4 rows are the seeded one and the slip just saved, so the refused
				// save added none.
				Assert.Equal(2L, Db.Scalar("SELECT COUNT(*) FROM DocumentsJournal WHERE TypeDoc = 4"));

				// The users' culture writes a decimal comma and dates as 14.12.2026 г.
				var culture = Thread.CurrentThread.CurrentCulture;
				// Under bg-BG the amount "12,50" must be read as 12.5 and the picked date must
				// reach DateDoc as 2026-12-03. A null message means the save showed no box.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("bg-BG");
				try
				{
					Ui.Field<DateTimePicker>(form, "dateDoc").Value = new DateTime(2026, 12, 3);
					Fill(form, "12,50", "Вноска в левове", "Иван Иванов");
					Assert.Null(Ui.MessageOf(() => Ui.Field<Button>(form, "btnSave").PerformClick()));
				}
				finally
				{
					Thread.CurrentThread.CurrentCulture = culture;
				}
				Assert.Equal(1L, Db.Scalar(@"SELECT COUNT(*) FROM DocumentsJournal
					WHERE TextDoc = 'Вноска в левове' AND SummaDoc = 12.5 AND DateDoc = '2026-12-03'"));
			}
		}

		[Fact]
		public void AmountFieldShowsTheAmountInWordsOrRefusesIt()
		{
			Db.Reset();
			using (var form = new VnosnaBelejka())
			{
				form.Show();
				Ui.Field<TextBox>(form, "tbSumma").Text = "1234.56";
				// The handler is invoked directly with a null sender and empty event args.
				Ui.Call(form, "OnvalidateSumma");
				Assert.Equal("хиляда двеста тридесет и четири лева и 56 ст", Text(form, "tbTextSumma"));
				Ui.Field<TextBox>(form, "tbSumma").Text = "0.45";
				Ui.Call(form, "OnvalidateSumma");
				// Below one lev only the stotinki part is written.
				Assert.Equal("45 ст", Text(form, "tbTextSumma"));
				Ui.Field<TextBox>(form, "tbSumma").Text = "abc";
				Assert.Equal("Невалидна сума", Ui.MessageOf(() => Ui.Call(form, "OnvalidateSumma")));
			}
		}

		[Fact]
		public void PrintsTwoCopiesOfASavedSlipAndNothingForARefusedOne()
		{
			Db.Reset();
			using (var form = new VnosnaBelejka())
			{
				form.Show();
				Fill(form, "1234.5", "Захранване", "Петър Петров");
				Ui.Call(form, "OnvalidateSumma");
				string[] pages = Ui.PrintedPages(() => Ui.Field<Button>(form, "btnPrint").PerformClick());
				Assert.Single(pages);
				// "******123450" is 1234.5 written in stotinki and padded with asterisks to twelve
				// characters. The words are run together because all white space is stripped from
				// the page text.
				foreach (string value in new[] { "Първабанка", "BG80BNBG96611020345678", "ФирмаООД", "******123450",
					"хилядадвестатридесетичетирилеваи50ст", "ПетърПетров", "Захранване" })
					Assert.Contains(value, pages[0]);
				// Three pieces after splitting on the IBAN mean it appears exactly twice on the
				// single page, once for each copy of the slip.
				Assert.Equal(3, pages[0].Split(new[] { "BG80BNBG96611020345678" }, StringSplitOptions.None).Length);

				Fill(form, "0", "Захранване", "Петър Петров");
				Assert.Equal("Сумата трябва да бъде > 0", Ui.MessageOf(() => Ui.Field<Button>(form, "btnPrint").PerformClick()));
				// One matching row means the first print saved the slip and the zero amount was
				// refused before any save.
				Assert.Equal(1L, Db.Scalar("SELECT COUNT(*) FROM DocumentsJournal WHERE TypeDoc = 4 AND TextDoc = 'Захранване'"));
			}
		}
	}
}
