/*
 * Opens each main-menu screen in turn from FirmMain and checks its type and that it shows data.
 * Each screen is modal, so Ui.WithDialog inspects it from a timer while the menu click is still
 * running.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace BankDocFirm.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void EachMenuItemOpensItsScreenWithData()
		{
			Db.Reset();
			using (var main = new FirmMain())
			{
				main.Show();
				var items = new (string, Type, string)[] {
					("menuVnosna", typeof(VnosnaBelejka), "tbIBAN"),
					("menuShowDocs", typeof(ShowDocuments), "dataGrid"),
					("menuShowVnosni", typeof(ShowDocuments), "dataGrid"),
					("menuShowCorr", typeof(ShowDocuments), "dataGrid"),
					("menuCashDocs", typeof(ShowCashDocs), "dataGrid"),
					("menuCashBook", typeof(ShowCashBook), "dataGrid"),
				};
				foreach (var (item, screen, control) in items)
				{
					Ui.WithDialog(() => Ui.Field<MenuItem>(main, item).PerformClick(), form =>
					{
						Assert.IsType(screen, form);
						if (control == "tbIBAN")
							Assert.Equal("BG80BNBG96611020345678", Ui.Field<TextBox>(form, control).Text);
						else
							Assert.NotNull(Ui.Field<DataGrid>(form, control).DataSource);
						// Clicking btnExit closes the modal screen, so the menu click returns and
						// the next item can be tried.
						Ui.Field<Button>(form, "btnExit").PerformClick();
					});
				}
			}
		}
	}
}
