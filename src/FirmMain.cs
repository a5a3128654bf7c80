/*
 * Defines the stored numbers of the voucher kinds, and the main window that keeps the period, the
 * cash account and the correspondent, then opens each screen modally with them. The constructor
 * loads the accounts with the function ListCashChecks and the correspondents with plain SQL. Each
 * DBService here keeps AutoCloseConnection true, so every query opens and closes its own
 * connection. The menu handlers pass the current picker values and combo selections unchanged to
 * the screens they open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace BankDocFirm
{
	/// <summary>
	/// The kind of a cash voucher, as stored in CashJournal.TypeOperation.
	/// </summary>
	public enum TypeOperations : byte
	{
		/// <summary>
		/// The byte underlying type lets a Byte column value be cast straight to this enum. A
		/// stored value other than 1 or 2 casts to an unnamed value.
		/// </summary>
		CASHIN = 1,
		CASHOUT = 2
	}

	/// <summary>
	/// The main window: the period, the cash account and the correspondent that the screens open
	/// with, and the menu that opens them.
	/// </summary>
	public class FirmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuDocs;
		private System.Windows.Forms.MenuItem menuVnosna;
		private System.Windows.Forms.MenuItem menuShowDocs;
		private System.Windows.Forms.MenuItem menuShowVnosni;
		private System.Windows.Forms.MenuItem menuShowCorr;
		private System.Windows.Forms.MenuItem menuCash;
		private System.Windows.Forms.MenuItem menuCashDocs;
		private System.Windows.Forms.MenuItem menuCashBook;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.DateTimePicker dtBegin;
		private System.Windows.Forms.DateTimePicker dtEnd;
		private System.Windows.Forms.ComboBox cbCash;
		private System.Windows.Forms.ComboBox cbCorr;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FirmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The period starts on the 1st of the current month. dtEnd keeps the picker's default
			// of the current date and time, and its time of day is passed on unchanged.
			dtBegin.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			DBService db = new DBService();
			DataSet dsCash = db.ExecuteSPDataSet("ListCashChecks");
			cbCash.DataSource = dsCash.Tables[0].DefaultView;
			cbCash.DisplayMember = "CheckName";
			// SelectedValue is the row's boxed ID, so the (int) casts in the menu handlers work
			// only while that column reads as a 32-bit integer; a bigint would throw
			// InvalidCastException.
			cbCash.ValueMember = "ID";
			LoadCorrespondents();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuDocs = new System.Windows.Forms.MenuItem();
			this.menuVnosna = new System.Windows.Forms.MenuItem();
			this.menuShowDocs = new System.Windows.Forms.MenuItem();
			this.menuShowVnosni = new System.Windows.Forms.MenuItem();
			this.menuShowCorr = new System.Windows.Forms.MenuItem();
			this.menuCash = new System.Windows.Forms.MenuItem();
			this.menuCashDocs = new System.Windows.Forms.MenuItem();
			this.menuCashBook = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.dtBegin = new System.Windows.Forms.DateTimePicker();
			this.dtEnd = new System.Windows.Forms.DateTimePicker();
			this.cbCash = new System.Windows.Forms.ComboBox();
			this.cbCorr = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuDocs,
																					  this.menuCash});
			// 
			// menuDocs
			// 
			this.menuDocs.Index = 0;
			this.menuDocs.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuVnosna,
																					 this.menuShowDocs,
																					 this.menuShowVnosni,
																					 this.menuShowCorr});
			this.menuDocs.Text = "Банкови документи";
			// 
			// menuVnosna
			// 
			this.menuVnosna.Index = 0;
			this.menuVnosna.Text = "Вносна бележка";
			this.menuVnosna.Click += new System.EventHandler(this.menuVnosna_Click);
			// 
			// menuShowDocs
			// 
			this.menuShowDocs.Index = 1;
			this.menuShowDocs.Text = "Издадени документи";
			this.menuShowDocs.Click += new System.EventHandler(this.menuShowDocs_Click);
			// 
			// menuShowVnosni
			// 
			this.menuShowVnosni.Index = 2;
			this.menuShowVnosni.Text = "Вносни бележки";
			this.menuShowVnosni.Click += new System.EventHandler(this.menuShowVnosni_Click);
			// 
			// menuShowCorr
			// 
			this.menuShowCorr.Index = 3;
			this.menuShowCorr.Text = "Документи на кореспондент";
			this.menuShowCorr.Click += new System.EventHandler(this.menuShowCorr_Click);
			// 
			// menuCash
			// 
			this.menuCash.Index = 1;
			this.menuCash.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuCashDocs,
																					 this.menuCashBook});
			this.menuCash.Text = "Каса";
			// 
			// menuCashDocs
			// 
			this.menuCashDocs.Index = 0;
			this.menuCashDocs.Text = "Касови ордери";
			this.menuCashDocs.Click += new System.EventHandler(this.menuCashDocs_Click);
			// 
			// menuCashBook
			// 
			this.menuCashBook.Index = 1;
			this.menuCashBook.Text = "Касова книга";
			this.menuCashBook.Click += new System.EventHandler(this.menuCashBook_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Период от";
			// 
			// dtBegin
			// 
			this.dtBegin.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtBegin.Location = new System.Drawing.Point(120, 16);
			this.dtBegin.Name = "dtBegin";
			this.dtBegin.Size = new System.Drawing.Size(104, 20);
			this.dtBegin.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(240, 20);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(24, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "до";
			// 
			// dtEnd
			// 
			this.dtEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtEnd.Location = new System.Drawing.Point(272, 16);
			this.dtEnd.Name = "dtEnd";
			this.dtEnd.Size = new System.Drawing.Size(104, 20);
			this.dtEnd.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 52);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Каса";
			// 
			// cbCash
			// 
			this.cbCash.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCash.Location = new System.Drawing.Point(120, 48);
			this.cbCash.Name = "cbCash";
			this.cbCash.Size = new System.Drawing.Size(320, 21);
			this.cbCash.TabIndex = 5;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(16, 84);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "Кореспондент";
			// 
			// cbCorr
			// 
			this.cbCorr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCorr.Location = new System.Drawing.Point(120, 80);
			this.cbCorr.Name = "cbCorr";
			this.cbCorr.Size = new System.Drawing.Size(320, 21);
			this.cbCorr.TabIndex = 7;
			// 
			// FirmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(464, 121);
			this.Controls.Add(this.cbCorr);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cbCash);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.dtEnd);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dtBegin);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "FirmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Банкови и касови документи";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new FirmMain());
		}

		/// <summary>
		/// Fills the correspondents again, since Вносна бележка may add one.
		/// </summary>
		private void LoadCorrespondents()
		{
			DBService db = new DBService();
			// PostgreSQL folds unquoted names to lower case, so the quoted aliases keep the
			// mixed-case column names that DisplayMember and ValueMember look up.
			DataSet dsCorr = db.ExecuteSqlDataSet("SELECT ID AS \"ID\", CheckName AS \"CheckName\" FROM CustomersChecks ORDER BY CheckName");
			cbCorr.DataSource = dsCorr.Tables[0].DefaultView;
			cbCorr.DisplayMember = "CheckName";
			cbCorr.ValueMember = "ID";
		}

		private void menuVnosna_Click(object sender, System.EventArgs e)
		{
			new VnosnaBelejka().ShowDialog();
			LoadCorrespondents();
		}

		private void menuShowDocs_Click(object sender, System.EventArgs e)
		{
			new ShowDocuments(dtBegin.Value, dtEnd.Value).ShowDialog();
		}

		private void menuShowVnosni_Click(object sender, System.EventArgs e)
		{
			new ShowDocuments(dtBegin.Value, dtEnd.Value, true).ShowDialog();
		}

		private void menuShowCorr_Click(object sender, System.EventArgs e)
		{
			// SelectedValue is null when the list has no rows, and then the menu item does
			// nothing.
			if (cbCorr.SelectedValue == null) return;
			new ShowDocuments(dtBegin.Value, dtEnd.Value, (int)cbCorr.SelectedValue, cbCorr.Text).ShowDialog();
		}

		private void menuCashDocs_Click(object sender, System.EventArgs e)
		{
			new ShowCashDocs(dtBegin.Value, dtEnd.Value).ShowDialog();
		}

		private void menuCashBook_Click(object sender, System.EventArgs e)
		{
			if (cbCash.SelectedValue == null) return;
			new ShowCashBook(dtBegin.Value, dtEnd.Value, (int)cbCash.SelectedValue).ShowDialog();
		}
	}
}
