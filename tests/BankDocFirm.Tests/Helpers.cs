using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace BankDocFirm.Tests
{
	/// <summary>
	/// The test database (bankdocfirm_test, made by db/setup.sh) laid anew with two bank accounts,
	/// two correspondents, documents and vouchers over two months.
	/// </summary>
	static class Db
	{
		public static readonly DateTime Nov1 = new DateTime(2026, 11, 1), Dec1 = new DateTime(2026, 12, 1), Dec31 = new DateTime(2026, 12, 31);

		public static void Reset()
		{
			new DBService().ExecuteSql(@"
TRUNCATE DocumentsJournal, CustomersChecks, BankChecks, CashJournal, CashChecks RESTART IDENTITY CASCADE;
INSERT INTO BankChecks (CheckName, OwnerName, BankName, IBAN, BIC, City) VALUES
 ('Основна сметка', 'Фирма ООД', 'Първа банка', 'BG80BNBG96611020345678', 'BNBGBGSF', 'София'),
 ('Втора сметка', 'Фирма ООД', 'Втора банка', 'BG18RZBB91550123456789', 'RZBBBGSF', 'Пловдив');
INSERT INTO CustomersChecks (CheckName, OwnerName, BankName, IBAN, BIC, City, Bulstat) VALUES
 ('Алфа', 'Алфа ЕООД', 'Трета банка', 'BG27UBBS80021087654321', 'UBBSBGSF', 'Варна', '123456789'),
 ('НАП', 'НАП София', 'БНБ', 'BG88BNBG96618000195001', 'BNBGBGSD', 'София', '131063188');
INSERT INTO DocumentsJournal (TypeDoc, IDBank, IDCustomer, TextDoc, RemarkDoc, SummaDoc, PrintDateDoc, DateDoc, PersonName, EGN, PaySystem, KindDoc, DocNumber, DocDate, Period1, Period2) VALUES
 (1, 1, 1, 'Фактура 17', 'Доставка', 100, true, '11/10/2026', 'Петров', '', 0, '', '', '', NULL, NULL),
 (2, 1, 2, 'ДДС', 'Октомври', 200, true, '11/20/2026', 'Петров', '', 1, '9', '12', '11.2026', '10/01/2026', '10/31/2026'),
 (4, 1, 1, 'Вноска', '', 50, true, '12/01/2026', 'Иванов', '', 0, '', '', '', NULL, NULL),
 (3, 2, 1, 'Нареждане', '', 30, false, '12/05/2026', 'Георгиев', '7501011234', 0, '', '', '', NULL, NULL),
 (5, 2, 2, 'СЕБРА', 'Бюджет', 20, true, '12/06/2026', '', '', 0, '1', '3', '1.05', '12/01/2026', '12/31/2026'),
 (1, 2, 1, 'Извън периода', '', 10, true, '01/05/2027', '', '', 0, '', '', '', NULL, NULL);
INSERT INTO CashChecks (CheckName, KeyName) VALUES ('Каса в лева', 'BGN'), ('Каса в евро', 'EUR');
INSERT INTO CashJournal (CheckID, TypeOperation, DocInOutNum, DocumentDate, SummaTurn, RateValue, PayerName, FirmName, Reason) VALUES
 (1, 1, 1, '10/05/2026', 800, 1, 'Клиент', 'Фирма ООД', 'Продажба'),
 (1, 2, 2, '11/10/2026', 350, 1, 'Доставчик', 'Фирма ООД', 'Покупка'),
 (1, 1, 3, '12/02/2026', 100, 1, 'Иван', 'Фирма ООД', 'Продажба'),
 (1, 1, 4, '12/10/2026', 50, 1, 'Мария', 'Фирма ООД', 'Продажба'),
 (1, 2, 5, '12/15/2026', 30, 1, 'Куриер', 'Фирма ООД', 'Куриер'),
 (1, 1, 6, '01/10/2027', 50, 1, 'Клиент', 'Фирма ООД', 'Продажба'),
 (1, 2, 7, '01/12/2027', 20, 1, 'Куриер', 'Фирма ООД', 'Куриер'),
 (2, 1, 1, '12/03/2026', 500, 1.95583, 'Клиент', 'Фирма ООД', 'Валута'),
 (2, 2, 2, '12/04/2026', 120, 1.95583, 'Доставчик', 'Фирма ООД', 'Валута');
UPDATE CashChecks c SET
 TurnDT = (SELECT COALESCE(SUM(SummaTurn), 0) FROM CashJournal WHERE CheckID = c.ID AND TypeOperation = 1),
 TurnKT = (SELECT COALESCE(SUM(SummaTurn), 0) FROM CashJournal WHERE CheckID = c.ID AND TypeOperation = 2);");
		}

		public static object Scalar(string sql)
		{
			return new DBService().ExecuteSqlDataSet(sql).Tables[0].Rows[0][0];
		}
	}

	static class Ui
	{
		public static T Field<T>(object form, string name)
		{
			var type = form.GetType();
			while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
				type = type.BaseType;
			return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		public static void Call(object form, string name)
		{
			form.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
		}

		/// <summary>
		/// Runs open, which shows a modal dialog, and hands the dialog to handle once it is shown.
		/// A failure inside handle closes the dialog and is thrown when open returns. Unless required
		/// is false, open must show a dialog.
		/// </summary>
		public static void WithDialog(Action open, Action<Form> handle, bool required = true)
		{
			var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			Form shown = null;
			Exception error = null;
			var timer = new System.Windows.Forms.Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !before.Contains(f) && f.Visible);
				if (shown == null) return;
				timer.Stop();
				try { handle(shown); }
				catch (Exception ex) { error = ex; shown.Close(); }
			};
			timer.Start();
			open();
			timer.Stop();
			Assert.True(shown != null || !required, "no dialog was shown");
			if (shown == null) return;
			// A dialog left to the finalizer fails in Mono when the test domain unloads.
			shown.Dispose();
			if (error != null) throw new Exception("in the dialog: " + error.Message, error);
		}

		/// <summary>
		/// Runs open and answers the message box it shows with the button named answer; returns the
		/// message, or null when open shows none.
		/// </summary>
		public static string MessageOf(Action open, string answer = "OK")
		{
			string text = null;
			WithDialog(open, box =>
			{
				text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				var buttons = (Button[])box.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
				buttons.First(b => b != null && b.Text.Replace("&", "") == answer).PerformClick();
			}, false);
			return text;
		}

		/// <summary>
		/// Runs print, answering OK in the print dialog, and returns the text of each page of the PDF
		/// that the printer stand-in (stubs/printer.sh) writes, with all white space taken out.
		/// </summary>
		public static string[] PrintedPages(Action print)
		{
			const string folder = "/var/spool/cups-pdf/out";
			var old = new HashSet<string>(Directory.GetFiles(folder));
			WithDialog(print, dialog => dialog.AcceptButton.PerformClick());
			for (int i = 0; i < 120; i++)
			{
				string pdf = Directory.GetFiles(folder, "*.pdf").FirstOrDefault(f => !old.Contains(f));
				if (pdf != null && Run("lpstat", "-o").Trim() == "")
				{
					Thread.Sleep(500);
					int pages = int.Parse(Run("pdfinfo", pdf).Split('\n').First(l => l.StartsWith("Pages:")).Substring(6).Trim());
					return Enumerable.Range(1, pages).Select(p =>
						new string(Run("pdftotext", $"-raw -f {p} -l {p} \"{pdf}\" -").Where(c => !char.IsWhiteSpace(c)).ToArray())).ToArray();
				}
				Thread.Sleep(250);
			}
			throw new Exception("the printer stand-in wrote no PDF");
		}

		static string Run(string program, string args)
		{
			var p = Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true });
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
