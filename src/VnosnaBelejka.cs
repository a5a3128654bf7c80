/*
 * Records a deposit slip in a form and can print it. On load, the account list comes from the
 * ListBankChecks procedure into dsBanks and is bound to cbBank. The first account's
 * CustomersChecks row is loaded into dsCust; if it is missing, it is first created with
 * placeholder details. Choosing an account copies its IBAN, BIC, bank and owner into read-only
 * boxes. Leaving the amount box rewrites the amount to two decimals and fills in the amount in
 * words. Saving checks the input and inserts a DocumentsJournal row; printing saves first without
 * clearing, then draws the slip image and the field text twice on one page.
 */
namespace BankDocFirm
{
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Reflection;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data.SqlClient;
	using System.Data.OleDb;
	using System.Data;
	using System.IO;
	using System.Resources;
	using System.Globalization;

	public class VnosnaBelejka : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.TextBox tbPName;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox tbTextSumma;
		private System.Windows.Forms.Button btnPrint;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.CheckBox chbNoPrintDate;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.DateTimePicker dateDoc;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox tbSumma;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox tbTxtDoc;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox tbOwner;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tbBank;
		private System.Windows.Forms.TextBox tbIBAN;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbBIC;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label2;
		private DataGridComboBox	cbBank;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set by btnSave_Click only after the INSERT runs without an exception; btnPrint_Click
		/// reads it to decide whether to print.
		/// </summary>
		private bool bSaveOK = false;
		/// <summary>
		/// Result of ListBankChecks; table 0 is the combo's data source, and BankChanged checks its
		/// row count.
		/// </summary>
		private DataSet dsBanks = null;
        private PrintDialog prnDlg;
        private PrintDocument prnDoc;
        private PrintPreviewDialog prnview;
		/// <summary>
		/// CustomersChecks rows for the first account's IBAN; btnSave_Click takes IDCustomer from
		/// row 0. It stays null when there are no accounts.
		/// </summary>
		private DataSet		dsCust = null;
		/// <summary>
		/// When true, a save clears the purpose and the amount afterwards; btnPrint_Click sets it
		/// false around its own save so the printed slip still shows those values.
		/// </summary>
		bool		bClearAfter = true;
		/// <summary>
		/// Slip background, loaded by btnPrint_Click for each print and drawn by OnPrintPage.
		/// </summary>
		private	Bitmap img;

		public VnosnaBelejka()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            ResourceManager resources = new System.Resources.ResourceManager(typeof(VnosnaBelejka));
            this.label17 = new System.Windows.Forms.Label();
            this.tbPName = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tbTextSumma = new System.Windows.Forms.TextBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.chbNoPrintDate = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.dateDoc = new System.Windows.Forms.DateTimePicker();
            this.label14 = new System.Windows.Forms.Label();
            this.tbSumma = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.tbTxtDoc = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbOwner = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbBank = new System.Windows.Forms.TextBox();
            this.tbIBAN = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbBIC = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbBank = new BankDocFirm.DataGridComboBox();
            this.prnDlg = new System.Windows.Forms.PrintDialog();
            this.prnDoc = new System.Drawing.Printing.PrintDocument();
            this.prnview = new System.Windows.Forms.PrintPreviewDialog();
            this.SuspendLayout();
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(8, 176);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(56, 16);
            this.label17.TabIndex = 14;
            this.label17.Text = "Вносител";
            // 
            // tbPName
            // 
            this.tbPName.Location = new System.Drawing.Point(72, 176);
            this.tbPName.MaxLength = 50;
            this.tbPName.Name = "tbPName";
            this.tbPName.Size = new System.Drawing.Size(600, 20);
            this.tbPName.TabIndex = 15;
            this.tbPName.Text = "";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(16, 136);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(48, 32);
            this.label16.TabIndex = 12;
            this.label16.Text = "Сума с думи";
            // 
            // tbTextSumma
            // 
            this.tbTextSumma.Location = new System.Drawing.Point(72, 144);
            this.tbTextSumma.MaxLength = 50;
            this.tbTextSumma.Name = "tbTextSumma";
            this.tbTextSumma.Size = new System.Drawing.Size(600, 20);
            this.tbTextSumma.TabIndex = 13;
            this.tbTextSumma.Text = "";
            // 
            // btnPrint
            // 
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnPrint.Location = new System.Drawing.Point(272, 280);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(128, 30);
            this.btnPrint.TabIndex = 22;
            this.btnPrint.Text = "Запис и  Печат";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnExit
            // 
            this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnExit.Location = new System.Drawing.Point(488, 280);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(80, 30);
            this.btnExit.TabIndex = 23;
            this.btnExit.Text = "Изход";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSave
            // 
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSave.Location = new System.Drawing.Point(56, 280);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 30);
            this.btnSave.TabIndex = 21;
            this.btnSave.Text = "Запис";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chbNoPrintDate
            // 
            this.chbNoPrintDate.Location = new System.Drawing.Point(192, 232);
            this.chbNoPrintDate.Name = "chbNoPrintDate";
            this.chbNoPrintDate.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.chbNoPrintDate.Size = new System.Drawing.Size(72, 32);
            this.chbNoPrintDate.TabIndex = 20;
            this.chbNoPrintDate.Text = "Печат без дата";
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(8, 232);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(64, 32);
            this.label15.TabIndex = 18;
            this.label15.Text = "Дата на документа";
            // 
            // dateDoc
            // 
            this.dateDoc.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateDoc.Location = new System.Drawing.Point(72, 240);
            this.dateDoc.Name = "dateDoc";
            this.dateDoc.Size = new System.Drawing.Size(96, 20);
            this.dateDoc.TabIndex = 19;
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(352, 112);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(48, 16);
            this.label14.TabIndex = 10;
            this.label14.Text = "Сума";
            // 
            // tbSumma
            // 
            this.tbSumma.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.tbSumma.Location = new System.Drawing.Point(408, 112);
            this.tbSumma.MaxLength = 15;
            this.tbSumma.Name = "tbSumma";
            this.tbSumma.Size = new System.Drawing.Size(88, 20);
            this.tbSumma.TabIndex = 11;
            this.tbSumma.Text = "0.00";
            this.tbSumma.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbSumma.Validated += new System.EventHandler(this.OnvalidateSumma);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(0, 208);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(64, 16);
            this.label13.TabIndex = 16;
            this.label13.Text = "Основание";
            // 
            // tbTxtDoc
            // 
            this.tbTxtDoc.Location = new System.Drawing.Point(72, 208);
            this.tbTxtDoc.MaxLength = 50;
            this.tbTxtDoc.Name = "tbTxtDoc";
            this.tbTxtDoc.Size = new System.Drawing.Size(344, 20);
            this.tbTxtDoc.TabIndex = 17;
            this.tbTxtDoc.Text = "";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(376, 80);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(40, 16);
            this.label7.TabIndex = 8;
            this.label7.Text = "Име";
            // 
            // tbOwner
            // 
            this.tbOwner.Location = new System.Drawing.Point(424, 80);
            this.tbOwner.MaxLength = 50;
            this.tbOwner.Name = "tbOwner";
            this.tbOwner.ReadOnly = true;
            this.tbOwner.Size = new System.Drawing.Size(248, 20);
            this.tbOwner.TabIndex = 9;
            this.tbOwner.Text = "";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(376, 48);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(40, 16);
            this.label6.TabIndex = 6;
            this.label6.Text = "Банка";
            // 
            // tbBank
            // 
            this.tbBank.Location = new System.Drawing.Point(424, 48);
            this.tbBank.MaxLength = 50;
            this.tbBank.Name = "tbBank";
            this.tbBank.ReadOnly = true;
            this.tbBank.Size = new System.Drawing.Size(248, 20);
            this.tbBank.TabIndex = 7;
            this.tbBank.Text = "";
            // 
            // tbIBAN
            // 
            this.tbIBAN.Location = new System.Drawing.Point(72, 48);
            this.tbIBAN.MaxLength = 22;
            this.tbIBAN.Name = "tbIBAN";
            this.tbIBAN.ReadOnly = true;
            this.tbIBAN.Size = new System.Drawing.Size(248, 20);
            this.tbIBAN.TabIndex = 3;
            this.tbIBAN.Text = "";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(24, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(40, 16);
            this.label4.TabIndex = 2;
            this.label4.Text = "IBAN";
            // 
            // tbBIC
            // 
            this.tbBIC.Location = new System.Drawing.Point(72, 80);
            this.tbBIC.MaxLength = 8;
            this.tbBIC.Name = "tbBIC";
            this.tbBIC.ReadOnly = true;
            this.tbBIC.Size = new System.Drawing.Size(120, 20);
            this.tbBIC.TabIndex = 5;
            this.tbBIC.Text = "";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(32, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 16);
            this.label5.TabIndex = 4;
            this.label5.Text = "BIC";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "Получател";
            // 
            // cbBank
            // 
            this.cbBank.Location = new System.Drawing.Point(72, 16);
            this.cbBank.Name = "cbBank";
            this.cbBank.Size = new System.Drawing.Size(248, 21);
            this.cbBank.TabIndex = 1;
            this.cbBank.SelectedValueChanged += new System.EventHandler(this.BankChanged);
            // 
            // prnDlg
            // 
            this.prnDlg.Document = this.prnDoc;
            // 
            // prnDoc
            // 
            this.prnDoc.DocumentName = "GS Client Specification";
            // 
            // prnview
            // 
            this.prnview.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.prnview.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.prnview.ClientSize = new System.Drawing.Size(400, 300);
            this.prnview.Enabled = true;
            this.prnview.Icon = ((System.Drawing.Icon)(resources.GetObject("prnview.Icon")));
            this.prnview.Location = new System.Drawing.Point(15, 19);
            this.prnview.MinimumSize = new System.Drawing.Size(375, 250);
            this.prnview.Name = "prnview";
            this.prnview.TransparencyKey = System.Drawing.Color.Empty;
            this.prnview.Visible = false;
            // 
            // VnosnaBelejka
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(688, 325);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.tbPName);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.tbTextSumma);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.chbNoPrintDate);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.dateDoc);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.tbSumma);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.tbTxtDoc);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.tbOwner);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.tbBank);
            this.Controls.Add(this.tbIBAN);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.tbBIC);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbBank);
            this.Name = "VnosnaBelejka";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Вносна Бележка";
            this.Load += new System.EventHandler(this.VnosnaBelejka_Load);
            this.ResumeLayout(false);

        }
		#endregion


		private void VnosnaBelejka_Load(object sender, System.EventArgs e)
		{
			DBService		db = new DBService();

			// One connection stays open across the procedure call, the lookup, a possible insert
			// and the second lookup; the finally block restores auto-close and disconnects even if
			// one of them throws.
			db.AutoCloseConnection = false;
			db.Connect();

			try
			{
				dsBanks			= db.ExecuteSPDataSet("ListBankChecks");
				cbBank.DataSource= dsBanks.Tables[0].DefaultView;
				cbBank.DisplayMember="CheckName";
				cbBank.ValueMember = "ID";
				// With no accounts the customer lookup is skipped and dsCust stays null.
				if ( dsBanks.Tables[0].Rows.Count > 0 )
				{
					DataRow		curr = dsBanks.Tables[0].Rows[0];
				
					// Single quotes in the IBAN are doubled so the value can sit inside the quoted
					// SQL literal.
					dsCust		= db.ExecuteSqlDataSet("Select * FROM CustomersChecks WHERE IBAN='" + dsBanks.Tables[0].Rows[0]["IBAN"].ToString().Replace("'", "''") + "'");
					// No customer row exists for this IBAN yet, so one is appended from the
					// account row with fixed placeholder ID, VAT, manager and address values, then
					// read back.
					if ( dsCust.Tables[0].Rows.Count == 0 )
					{
					
						db.AddParameter("@V_Check",		OleDbType.WChar,curr["CheckName"]);
						db.AddParameter("@V_Owner",		OleDbType.WChar,curr["OwnerName"]);
						db.AddParameter("@V_Bank",		OleDbType.WChar,curr["BankName"]);
						db.AddParameter("@V_IBAN",		OleDbType.WChar,curr["IBAN"]);			
						db.AddParameter("@V_BIC",		OleDbType.WChar,curr["BIC"]);
						db.AddParameter("@V_City",		OleDbType.WChar,curr["City"]);
						db.AddParameter("@V_Bul",		OleDbType.WChar,"111111111");
						db.AddParameter("@V_ZDDS",		OleDbType.WChar,111111111);
						db.AddParameter("@V_MOL",		OleDbType.WChar,"Unknown");
						db.AddParameter("@V_Addr",		OleDbType.WChar,"Unknown");

						db.ExecuteSP("AppendCustomerCheck");
						db.Reset();

						dsCust		= db.ExecuteSqlDataSet("Select * FROM CustomersChecks WHERE IBAN='" + dsBanks.Tables[0].Rows[0]["IBAN"].ToString().Replace("'", "''") + "'");
					}
				}
			}
			finally
			{
				db.AutoCloseConnection = true;
				db.Disconnect();
			}

			// Formats the designer's initial 0.00 and fills the amount in words before the user
			// edits anything.
			this.OnvalidateSumma(null,null);
		}

		private void BankChanged(object sender, System.EventArgs e)
		{
			ComboBox		cb = (ComboBox) sender;
			DataRow			curr;

			// Created is false while the data source is being bound during Load, so the read-only
			// boxes are filled only once the combo exists.
			if ( cb.Created && dsBanks.Tables[0].Rows.Count > 0 )
			{
				curr = VnosnaBelejka.CurrentRow(cb);
				tbIBAN.Text= curr["IBAN"].ToString();
				tbBIC.Text = curr["BIC"].ToString();
				tbBank.Text= curr["BankName"].ToString();
				tbOwner.Text  = curr["OwnerName"].ToString();
			}
		}

		private void OnvalidateSumma(object sender, System.EventArgs e)
		{
			decimal		sum;
			string		textsum;

			try
			{
				// Parsing uses the current culture; on failure the message is shown and both boxes
				// keep their text.
				sum = decimal.Parse(tbSumma.Text);
			}
			catch
			{
				MessageBox.Show("Невалидна сума","Грешка!");
				return ;			
			}
 
			sum = decimal.Round(sum,2);
			// The format "#.00" drops a zero integer part: 0 becomes ".00" and 12.5 becomes
			// "12.50".
			tbSumma.Text = sum.ToString("#.00");

			textsum = NumberToWords.SayNumber(sum);
			if ( textsum != "" ) textsum +=" и ";

			// Cents come from the fractional part: 12.34 gives (12.34 - 12) * 100 = 34, so the
			// text ends in "и 34 ст" after the words from SayNumber. An empty result from
			// SayNumber leaves only the cents.
			this.tbTextSumma.Text = textsum + ((sum - decimal.Truncate(sum))*100).ToString("00") + " ст";
		}

		public static DataRow CurrentRow(ComboBox cb)
		{
			// Setting the manager's position to the selected index moves the shared binding
			// position, so the returned row is the one shown in the combo; BankChanged and
			// OnPrintPage both rely on this.
			CurrencyManager		cmBankAcount= (CurrencyManager)cb.BindingContext[cb.DataSource];
			
			cmBankAcount.Position = cb.SelectedIndex;
			DataRowView		cr = (DataRowView)cmBankAcount.Current;
			return cr.Row;
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			// Stops btnSave_Click from clearing the amount and the purpose before they are
			// printed; the finally block sets it back.
			bClearAfter = false;
			btnSave_Click(null,null);
			try
			{
				if ( bSaveOK )
				{
					if (prnDlg.ShowDialog() != DialogResult.OK) return;

					// Only the printer name is copied from the dialog to the document's settings.
					prnDoc.PrinterSettings.PrinterName = prnDlg.PrinterSettings.PrinterName;
					if(!prnDoc.PrinterSettings.IsValid)
					{
						MessageBox.Show("Избраният Принтер Не е ВАЛИДЕН !","Грешка !",
							MessageBoxButtons.OK,MessageBoxIcon.Stop);
						return;
					}

					/* -- bitmap load */
					Assembly		asm = System.Reflection.Assembly.GetExecutingAssembly();		// Executing Assembly
					Stream			sm = asm.GetManifestResourceStream("BankDocFirm.Vnosna belejka.jpg");
					img = new Bitmap(sm);
					// DrawImage at a point sizes the image as its pixel count divided by this 300
					// dpi, not by the file's own resolution.
					img.SetResolution(300,300);

					/* ------  Printing ---------- */
					prnDoc.PrintPage		+= new PrintPageEventHandler(this.OnPrintPage);
					prnDoc.BeginPrint		+= new PrintEventHandler(this.OnBeginPrint);
					prnDoc.DocumentName="Вносна Бележка";

					bool	orientLand = prnDoc.DefaultPageSettings.Landscape;

					// Margins are in hundredths of an inch; OnPrintPage places everything from
					// MarginBounds, so changing them shifts the whole slip.
					prnDoc.DefaultPageSettings.Margins.Top = 5;
					prnDoc.DefaultPageSettings.Margins.Right = 10;
					prnDoc.DefaultPageSettings.Margins.Left = 10;
					prnDoc.DefaultPageSettings.Margins.Bottom = 5;

					prnDoc.Print();
					// Print() returns only after all pages are rendered, so the image and its
					// stream are no longer needed.
					img.Dispose();
					sm.Close();

					prnDoc.DefaultPageSettings.Landscape = orientLand;
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				// Also runs after the early returns and when Print() throws. The handlers are
				// removed, otherwise each click would add another copy and every page would be
				// drawn several times.
				prnDoc.PrintPage	-= new PrintPageEventHandler(this.OnPrintPage);
				prnDoc.BeginPrint	-= new PrintEventHandler(this.OnBeginPrint);
				bClearAfter = true;
				tbTxtDoc.Text ="";
				tbSumma.Text ="0.00";
			}
		}


		private void OnBeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
		}

		/// <summary>
		/// Draws one character at a time at a fixed pitch, independent of the font's proportional
		/// widths: with dist 19.7, the tenth character starts at x + 9 * 19.7 = x + 177.3, in the
		/// page units of grfx.
		/// </summary>
		private void DrawSpacedString(Graphics grfx, string str, System.Drawing.Font fnt, System.Drawing.Brush br, float x, float y, float dist)
		{
			int		i;

			for( i=0 ; i < str.Length ; i++ )
				grfx.DrawString(str.Substring(i,1),fnt,br,x+(i*dist),y);
		}

		private void OnPrintPage(Object obj, PrintPageEventArgs ppea)
		{
// Получаване на графичен контекст
			Graphics		grfx = ppea.Graphics;

			float	yTop, xLeft;
			// City is read from the account row because no text box holds it.
			DataRow		curr = VnosnaBelejka.CurrentRow(this.cbBank);
			float	x, y;

			System.Drawing.Font	fnt = new System.Drawing.Font(   "Times New Roman",9,FontStyle.Bold);
			StringFormat		strFormatC = new StringFormat();
			StringFormat		strFormatR = new StringFormat();
			StringFormat		strFormatL = new StringFormat();
			int			j;

			if ( grfx.VisibleClipBounds.X < 0 )
			{
				yTop = ppea.MarginBounds.Top+0 ;
				xLeft= ppea.MarginBounds.Left ;
			}
			else
			{
				yTop = ppea.MarginBounds.Top ;
				xLeft= ppea.MarginBounds.Left ;
			}

			y=yTop + 0;
			x=xLeft + 50;
			strFormatC.LineAlignment = StringAlignment.Center;
			strFormatC.Alignment = StringAlignment.Center;
			strFormatR.LineAlignment = StringAlignment.Center;
			strFormatR.Alignment = StringAlignment.Far;
			strFormatL.LineAlignment = StringAlignment.Center;
			strFormatL.Alignment = StringAlignment.Near;
			// Two copies go on one page: the first starts at the top margin, the second at yTop +
			// 580 after the reset at the end of the body. HasMorePages is never set, so one page
			// is printed.
			for ( j=0 ; j < 2 ; j++)
			{
				grfx.DrawImage(img,new PointF(x,y));
				x=xLeft + 105;
				// Each y step below is relative to the line before it, so moving one line also
				// moves every line under it.
				y= y - 5;
				DrawSpacedString(grfx,this.tbBank.Text,			fnt,Brushes.Black,x,y,14.9F);
				if ( !this.chbNoPrintDate.Checked )
					DrawSpacedString(grfx,this.dateDoc.Value.Date.ToShortDateString(),			fnt,Brushes.Black,x+300,y,14.9F);
				y = y + 25;
				DrawSpacedString(grfx,curr["City"].ToString(),			fnt,Brushes.Black,x,y,14.9F);

				x = xLeft + 55;
				y = y + 72;
				DrawSpacedString(grfx,this.tbOwner.Text,			fnt,Brushes.Black,x,y,19.7f);
				y = y + 35;
				DrawSpacedString(grfx,this.tbIBAN.Text,			fnt,Brushes.Black,x,y,19.7f);
				y = y + 36;
				DrawSpacedString(grfx,this.tbBank.Text,			fnt,Brushes.Black,x,y,19.7f);

				y = y + 35;
				DrawSpacedString(grfx,"BGN",			fnt,Brushes.Black,x+215,y,19.7f);
				// The decimal point is removed and the digits are padded on the left with
				// asterisks to 12 characters: "12.50" becomes "********1250".
				DrawSpacedString(grfx,this.tbSumma.Text.Replace(".","").PadLeft(12,'*'),			fnt,Brushes.Black,x+277,y,19.7f);
				y = y + 36;
				// A tighter pitch of 7 is used for the longer amount in words.
				DrawSpacedString(grfx,this.tbTextSumma.Text.Trim(),			fnt,Brushes.Black,x,y,7f);
				y = y + 35;
				DrawSpacedString(grfx,this.tbPName.Text,			fnt,Brushes.Black,x,y,19.7f);
				y = y + 35;
				DrawSpacedString(grfx,this.tbTxtDoc.Text,			fnt,Brushes.Black,x,y,19.7f);

				y = yTop + 580;
				x = xLeft + 50;
			}
			fnt.Dispose();
			strFormatC.Dispose();
			strFormatR.Dispose();
			strFormatL.Dispose();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			double		sum;
			int			checkID = -1;
			bSaveOK = false;

			try
			{
				// Parsed as a double in the current culture; the check further down rejects zero
				// and negative amounts.
				sum = double.Parse(tbSumma.Text);
			}
			catch
			{
				MessageBox.Show("Невалидна сума","Грешка!");
				return ;			
			}

			try
			{
				// SelectedValue is the ID column; the cast throws when nothing is selected or the
				// value is not a boxed int, which leads to the account error.
				checkID = (int)cbBank.SelectedValue;
			}
			catch
			{
				MessageBox.Show("Невалиден номер на Банкова сметка!","Грешка!");
				return ;			
			}
			
			if ( sum <= 0)
			{
				MessageBox.Show("Сумата трябва да бъде > 0","Грешка!");
				return ;
			}

			if ( tbTxtDoc.Text == "" )
			{
				MessageBox.Show("Невалидно основание!","Грешка!");
				return ;
			}
			if ( tbPName.Text == "" )
			{
				MessageBox.Show("Невалидно име на вносител!","Грешка!");
				return ;
			}

			// *** SAVING ****
			DBService		db = new DBService();

			// TypeDoc is fixed at 4 for this form. Placeholder {3} is formatted from a bool, so it
			// becomes the bare word True or False in the statement.
			string		sqlStr = @"INSERT INTO DocumentsJournal
( TypeDoc, IDBank, TextDoc, SummaDoc, PrintDateDoc, DateDoc, DateInput, PersonName, IDCustomer )
VALUES
(4, {0}, '{1}', {2}, {3}, '{4}', '{5}', '{6}', {7} )";
			// IDCustomer always comes from dsCust. Load fills dsCust only when at least one
			// account exists, and only for the first account, not the selected one.
			// The amount and the dates are written in the invariant culture (decimal point,
			// MM/dd/yyyy), which the database reads whatever the user's culture is.
			string		sql = string.Format(CultureInfo.InvariantCulture,sqlStr,checkID,tbTxtDoc.Text.Replace("'", "''"),sum,!chbNoPrintDate.Checked,dateDoc.Value.Date.ToString("d",CultureInfo.InvariantCulture),DateTime.Now,tbPName.Text.Replace("'", "''"),dsCust.Tables[0].Rows[0]["ID"]);
			// A failed INSERT shows its message and leaves bSaveOK false, so btnPrint_Click prints
			// nothing.
			try
			{
				db.ExecuteSql(sql);

				bSaveOK = true;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// Reached whether or not the INSERT succeeded; the validation returns above leave the
			// fields as the user typed them.
			if ( bClearAfter)
			{
				tbTxtDoc.Text ="";
				tbSumma.Text ="0.00";
			}
		}
	}
}
