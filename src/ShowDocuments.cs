/*
 * Shows the payment documents issued in a date range in a read-only grid, filters them by bank
 * account and document type, totals their amounts, prints the selected ones onto scanned bank
 * forms, exports the grid to Excel, and deletes selected rows. A constructor sets the date range,
 * loads the bank list and sets the fixed type filter; the Load handler then fetches the documents.
 * The combo handlers rebuild one shared row filter and call RecalcSum. Printing collects selected
 * view indexes into aIdx and prints one document per page, two copies each, through OnBeginPrint
 * and OnPrintPage. Deleting only marks rows until btnSave_Click sends the deletions to the
 * database.
 */
namespace BankDocFirm 
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Data;
	using System.Data.OleDb;
	using System.Reflection;

	public class ShowDocuments : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cbBank;
		private System.Windows.Forms.DataGrid dataGrid;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.ComboBox cbKindDoc;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.PrintDialog prnDlg;
		private System.Drawing.Printing.PrintDocument prnDoc;
		private System.Windows.Forms.PrintPreviewDialog prnview;
		/// <summary>
		/// Index into dv of the document being drawn on the current page, taken from aIdx.
		/// </summary>
		private int iCurrDoc = -1;
		/// <summary>
		/// Position within aIdx of the next document to print; OnBeginPrint resets it to 0 and each
		/// printed page advances it by one.
		/// </summary>
		private int iCurrIdx = -1;
		private System.ComponentModel.Container components;
		Bitmap img;
		DataSet ds, dsBank;
		DBService db;
		/// <summary>
		/// Type of the form image now loaded in img; 255 matches no type handled here, so the first
		/// printed page always loads an image. It keeps its value between print runs, so a run
		/// whose first document has the same type reuses the image.
		/// </summary>
		byte OldTypeDoc = 255;
		DataView dv;
		/// <summary>
		/// View indexes of the selected rows, in ascending order, built by menuItem1_Click or
		/// menuItem3_Click just before use.
		/// </summary>
		ArrayList aIdx = null;
		int iCountSelected = 0;
		DateTime bDate, eDate;
		bool bUseTypeFilter, bUseBankFilter;
		/// <summary>
		/// Fixed condition added to every row filter: the general constructors exclude TypeDoc 4
		/// and the three-argument constructor shows only TypeDoc 4.
		/// </summary>
		string strHardFilter = "TypeDoc <> 4";
		string strFilter ="";

		/// <summary>
		/// When true, ShowDocuments_Load calls the per-correspondent procedure with SID instead of
		/// the general one.
		/// </summary>
		bool bOnlyOne = false;
		int SID;
		Assembly thisExe;
		/// <summary>
		/// Resource stream behind img; it is held open while img is in use and closed only when
		/// another form image is loaded.
		/// </summary>
		Stream file;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblTotal;

		/// <summary>
		/// Lists all document types except TypeDoc 4 for the given dates.
		/// </summary>
		public ShowDocuments(DateTime bd, DateTime ed)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			bDate = bd;
			eDate = ed;
			this.Text = "Издадени документи от "+bd.Date.ToShortDateString()+" до "+ed.Date.ToShortDateString();
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			db = new DBService();
			// A fixed row with ID 0 is added to the bank list; BankChanged treats value 0 as no
			// bank filter.
			dsBank = db.ExecuteSPDataSet("ListBankChecks");
			dsBank.Tables[0].Rows.Add(new object[] { 0, " Всички банкови сметки"});
			dsBank.Tables[0].DefaultView.Sort = "CheckName ASC";
			cbBank.DataSource = dsBank.Tables[0].DefaultView;
			cbBank.DisplayMember = "CheckName";
			cbBank.ValueMember = "ID";

			// Removes the fifth kind entry, so the remaining indexes 0 to 3 cover all types plus
			// TypeDoc 1 to 3, matching the filter that excludes TypeDoc 4. The type filter uses
			// the selected index directly as the TypeDoc value.
			cbKindDoc.Items.RemoveAt(4);
			cbKindDoc.SelectedIndex = 0;
		}
 
		/// <summary>
		/// Lists only TypeDoc 4 documents; the bIn value is not read, only the overload choice
		/// matters. The kind combo and its label are hidden because strHardFilter already fixes the
		/// type.
		/// </summary>
		public ShowDocuments(DateTime bd, DateTime ed, bool bIn)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			bDate = bd;
			eDate = ed;
			this.Text = "Издадени документи от "+bd.Date.ToShortDateString()+" до "+ed.Date.ToShortDateString();
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			db = new DBService();
			dsBank = db.ExecuteSPDataSet("ListBankChecks");
			dsBank.Tables[0].Rows.Add(new object[] { 0, " Всички банкови сметки"});
			dsBank.Tables[0].DefaultView.Sort = "CheckName ASC";
			cbBank.DataSource = dsBank.Tables[0].DefaultView;
			cbBank.DisplayMember = "CheckName";
			cbBank.ValueMember = "ID";

			cbKindDoc.Enabled = false;
			cbKindDoc.Visible = false;
			label1.Enabled = false;
			label1.Visible = false;

			strHardFilter = "TypeDoc = 4";

		}
 
		/// <summary>
		/// Like the first constructor, but ShowDocuments_Load passes SID to a procedure that limits
		/// the list to one correspondent, whose name strSName is shown in the title.
		/// </summary>
		public ShowDocuments(DateTime bd, DateTime ed, int SID, string strSName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			bDate = bd;
			eDate = ed;
			this.Text = "Издадени документи от "+bd.Date.ToShortDateString()+" до "+ed.Date.ToShortDateString()+" за "+strSName;
			thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			db = new DBService();
			dsBank = db.ExecuteSPDataSet("ListBankChecks");
			dsBank.Tables[0].Rows.Add(new object[] { 0, " Всички банкови сметки"});
			dsBank.Tables[0].DefaultView.Sort = "CheckName ASC";
			cbBank.DataSource = dsBank.Tables[0].DefaultView;
			cbBank.DisplayMember = "CheckName";
			cbBank.ValueMember = "ID";
			cbKindDoc.Items.RemoveAt(4);
			cbKindDoc.SelectedIndex = 0;
			bOnlyOne = true;

			this.SID = SID;
		}
 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShowDocuments));
			this.cbBank = new System.Windows.Forms.ComboBox();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.cbKindDoc = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnExit = new System.Windows.Forms.Button();
			this.prnDlg = new System.Windows.Forms.PrintDialog();
			this.prnDoc = new System.Drawing.Printing.PrintDocument();
			this.prnview = new System.Windows.Forms.PrintPreviewDialog();
			this.btnSave = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.lblTotal = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// cbBank
			// 
			this.cbBank.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbBank.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbBank.Location = new System.Drawing.Point(104, 312);
			this.cbBank.Name = "cbBank";
			this.cbBank.Size = new System.Drawing.Size(384, 21);
			this.cbBank.TabIndex = 0;
			this.cbBank.SelectedIndexChanged += new System.EventHandler(this.BankChanged);
			// 
			// dataGrid
			// 
			this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dataGrid.CaptionVisible = false;
			this.dataGrid.ContextMenu = this.contextMenu1;
			this.dataGrid.DataMember = "";
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point(8, 8);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new System.Drawing.Size(744, 248);
			this.dataGrid.TabIndex = 1;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1,
																						 this.menuItem2,
																						 this.menuItem3});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Печат на избраните документите";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Експорт в MS Excel";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 2;
			this.menuItem3.Text = "Изтриване на избраните документи";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// cbKindDoc
			// 
			this.cbKindDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cbKindDoc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbKindDoc.Items.AddRange(new object[] {
														   "Всички Документи",
														   "Кредитен Превод",
														   "Бюджетен Превод",
														   "Нареждане Разписка",
														   "Вносна Бележка"});
			this.cbKindDoc.Location = new System.Drawing.Point(104, 272);
			this.cbKindDoc.Name = "cbKindDoc";
			this.cbKindDoc.Size = new System.Drawing.Size(384, 21);
			this.cbKindDoc.TabIndex = 2;
			this.cbKindDoc.SelectedIndexChanged += new System.EventHandler(this.ChangeTypeDoc);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label1.Location = new System.Drawing.Point(32, 266);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 32);
			this.label1.TabIndex = 3;
			this.label1.Text = "Вид документ";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label2.Location = new System.Drawing.Point(32, 306);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 32);
			this.label2.TabIndex = 4;
			this.label2.Text = "Банкова сметка";
			// 
			// btnExit
			// 
			this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnExit.Location = new System.Drawing.Point(664, 304);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(80, 30);
			this.btnExit.TabIndex = 5;
			this.btnExit.Text = "Изход";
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
			this.prnview.Location = new System.Drawing.Point(88, 120);
			this.prnview.MinimumSize = new System.Drawing.Size(375, 250);
			this.prnview.Name = "prnview";
			this.prnview.TransparencyKey = System.Drawing.Color.Empty;
			this.prnview.Visible = false;
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSave.Location = new System.Drawing.Point(552, 304);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(80, 30);
			this.btnSave.TabIndex = 6;
			this.btnSave.Text = "Запис";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.Location = new System.Drawing.Point(504, 264);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Обща сума";
			// 
			// lblTotal
			// 
			this.lblTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTotal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTotal.Location = new System.Drawing.Point(584, 264);
			this.lblTotal.Name = "lblTotal";
			this.lblTotal.Size = new System.Drawing.Size(128, 16);
			this.lblTotal.TabIndex = 8;
			// 
			// ShowDocuments
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnExit;
			this.ClientSize = new System.Drawing.Size(760, 349);
			this.Controls.Add(this.lblTotal);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cbKindDoc);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.cbBank);
			this.Name = "ShowDocuments";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ShowDocuments";
			this.Load += new System.EventHandler(this.ShowDocuments_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Returns the DataRow behind the grid's current position; the cast to DataRowView holds
		/// only while the grid is bound to a DataView.
		/// </summary>
		public static DataRow CurrentRow(DataGrid aGrid)
		{
			CurrencyManager cm = (CurrencyManager)aGrid.BindingContext[aGrid.DataSource, aGrid.DataMember];

			DataRowView drv = (DataRowView)cm.Current;
			return drv.Row;
		}

		/// <summary>
		/// Builds the column layout; the style takes effect only if the bound table is named Table,
		/// and columns of the row that are not listed here stay hidden.
		/// </summary>
		protected void FormatDataGrid()
		{
			DataGridTableStyle aGridTableStyle = new DataGridTableStyle();
			aGridTableStyle.MappingName = "Table";

			aGridTableStyle.AlternatingBackColor = Color.Aquamarine;

			DataGridColumnStyle OwnerName = new DataGridTextBoxColumn();
			OwnerName.MappingName = "CorrOwnerName";
			OwnerName.HeaderText = "Име на Кореспондент";
			OwnerName.Width = 220;
			aGridTableStyle.GridColumnStyles.Add(OwnerName);

			DataGridColumnStyle TextDoc = new DataGridTextBoxColumn();
			TextDoc.MappingName = "TextDoc";
			TextDoc.HeaderText = "Текст документа";
			TextDoc.Width = 160;
			TextDoc.NullText = "";
			aGridTableStyle.GridColumnStyles.Add(TextDoc);

			DataGridColumnStyle RemarkDoc = new DataGridTextBoxColumn();
			RemarkDoc.MappingName = "RemarkDoc";
			RemarkDoc.HeaderText = "Описание";
			RemarkDoc.Width = 160;
			RemarkDoc.NullText = "";
			aGridTableStyle.GridColumnStyles.Add(RemarkDoc);

			// The amount column uses a right-aligned column type and the #.00 format, so 1234.5
			// shows as 1234.50.
			DataGridColumnStyle SummaDoc = new DataGridRightTextBoxColumn();
			SummaDoc.MappingName = "SummaDoc";
			((DataGridRightTextBoxColumn)SummaDoc).Format = "#.00";
			SummaDoc.HeaderText = "Сума";
			SummaDoc.Width = 70;
			aGridTableStyle.GridColumnStyles.Add(SummaDoc);

			DataGridColumnStyle DateDoc = new DataGridTextBoxColumn();
			DateDoc.MappingName = "DateDoc";
			DateDoc.HeaderText = "от дата";
			DateDoc.Width = 65;
			aGridTableStyle.GridColumnStyles.Add(DateDoc);

			DataGridColumnStyle CorrBankName = new DataGridTextBoxColumn();
			CorrBankName.MappingName = "CorrBankName";
			CorrBankName.HeaderText = "Име на банка Кореспондент";
			CorrBankName.Width = 240;
			aGridTableStyle.GridColumnStyles.Add(CorrBankName);

			DataGridColumnStyle CorrIBAN = new DataGridTextBoxColumn();
			CorrIBAN.HeaderText = "IBAN Кореспондент";
			CorrIBAN.MappingName = "CorrIBAN";
			CorrIBAN.Width = 180;
			aGridTableStyle.GridColumnStyles.Add(CorrIBAN);

			DataGridColumnStyle CorrCheckName = new DataGridTextBoxColumn();
			CorrCheckName.MappingName = "CorrCheckName";
			CorrCheckName.HeaderText = "Име на сметка Кореспондент";
			CorrCheckName.Width = 240;
			aGridTableStyle.GridColumnStyles.Add(CorrCheckName);

			DataGridColumnStyle CorrBulstat = new DataGridTextBoxColumn();
			CorrBulstat.MappingName = "CorrBulstat";
			CorrBulstat.HeaderText = "БУЛСТАТ";
			CorrBulstat.Width = 100;
			aGridTableStyle.GridColumnStyles.Add(CorrBulstat);

			DataGridColumnStyle IBAN = new DataGridTextBoxColumn();
			IBAN.MappingName = "IBAN";
			IBAN.HeaderText = "IBAN";
			IBAN.Width = 180;
			aGridTableStyle.GridColumnStyles.Add(IBAN);

			DataGridColumnStyle CheckName = new DataGridTextBoxColumn();
			CheckName.MappingName = "CheckName";
			CheckName.HeaderText = "Име на сметка";
			CheckName.Width = 240;
			aGridTableStyle.GridColumnStyles.Add(CheckName);

			DataGridColumnStyle BankName = new DataGridTextBoxColumn();
			BankName.MappingName = "BankName";
			BankName.HeaderText = "Име на банка";
			BankName.Width = 240;
			aGridTableStyle.GridColumnStyles.Add(BankName);

			dataGrid.TableStyles.Add(aGridTableStyle);
			dataGrid.CaptionVisible = false;
		}

		//Code to print the documents
		//------------------------------

		private void OnBeginPrint(Object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Runs once before the first page, so each print run starts again at the first
			// selected document.
			iCurrIdx = 0;
		}

		/// <summary>
		/// Draws one character at a time at a fixed pitch so text lands in the separate boxes of
		/// the printed form; for example BGN at pitch 19.7 puts B at x, G at x+19.7 and N at
		/// x+39.4.
		/// </summary>
		private void DrawSpacedString(Graphics grfx,
              string str, Font fnt, Brush br,
              float x, float y, float dist)
		{
			for (int i = 0; i < str.Length; i++)
               grfx.DrawString(str.Substring(i, 1), fnt, br,
                     x + i * dist, y);
		}

		/// <summary>
		/// Prints one document per page: it picks the row from aIdx at iCurrIdx, loads the form
		/// image for its TypeDoc when that type changed, and draws the image and fields twice, the
		/// second copy starting 580 units below the top margin (578 for type 5). Each type has its
		/// own field positions and pitches that follow its form image.
		/// </summary>
		private void OnPrintPage(Object obj, System.Drawing.Printing.PrintPageEventArgs ppea)
		{

			// Get the Graphics object
			Graphics grfx = ppea.Graphics;
			Font fnt = new Font ("Times New Roman", 9, FontStyle.Bold);

			// Define borders
			float fTopMargin, fLeftMargin, fRightMargin, fBottomMargin;
			// A negative clip origin selects Bottom and Right as the far margins; otherwise Height
			// and Width of the margin rectangle are used.
			if (grfx.VisibleClipBounds.X < 0)
			{
				fTopMargin = ppea.MarginBounds.Top;
				fLeftMargin = ppea.MarginBounds.Left;
				fBottomMargin = ppea.MarginBounds.Bottom;
				fRightMargin = ppea.MarginBounds.Right;
			}
			else
			{
				fTopMargin = ppea.MarginBounds.Top;
				fLeftMargin = ppea.MarginBounds.Left;
				fBottomMargin = ppea.MarginBounds.Height;
				fRightMargin = ppea.MarginBounds.Width;
			}

			iCurrDoc = (int)aIdx[iCurrIdx];

			// Load the form image for the document type
			if (OldTypeDoc != (byte)dv[iCurrDoc]["TypeDoc"])
			{
				if (file != null)
					file.Close();
				// Types 2 to 5 each have a form image; any other type, including 1, uses the
				// default credit transfer form.
				switch ((byte)dv[iCurrDoc]["TypeDoc"])
				{
					case 5:
						file = thisExe.GetManifestResourceStream("BankDocFirm.sebra_budjetno.jpg");
						break;
					case 4:
						file = thisExe.GetManifestResourceStream("BankDocFirm.Vnosna belejka.jpg");
						break;
					case 3:
						file = thisExe.GetManifestResourceStream("BankDocFirm.Narejdane razpiska.jpg");
						break;
					case 2:
						file = thisExe.GetManifestResourceStream("BankDocFirm.Prevodno narejdane-BJ.jpg");
						break;
					default:
						file = thisExe.GetManifestResourceStream("BankDocFirm.Prevodno narejdane.jpg");
						break;
				}
				// The resource stream is left open because a Bitmap built from a stream needs that
				// stream for its whole lifetime; it is closed above when the next image replaces
				// this one.
				if (img != null)
					img.Dispose();
				img = new Bitmap(file);
				OldTypeDoc = (byte)dv[iCurrDoc]["TypeDoc"];
			}

			float y = fTopMargin;
			float x = fLeftMargin+50;
			StringFormat strFormatC = new StringFormat();
			strFormatC.LineAlignment = StringAlignment.Center;
			strFormatC.Alignment = StringAlignment.Center;
			StringFormat strFormatR = new StringFormat();
			strFormatR.LineAlignment = StringAlignment.Center;
			strFormatR.Alignment = StringAlignment.Far;
			StringFormat strFormatL = new StringFormat();
			strFormatL.LineAlignment = StringAlignment.Center;
			strFormatL.Alignment = StringAlignment.Near;
			// The payment system name defaults to the first value and switches to the second when
			// PaySystem is nonzero; if that column is missing or null the cast throws, and the
			// catch keeps the default.
			string sPaySystem = "БИСЕРА";
			try
			{
				if ((byte)dv[iCurrDoc]["PaySystem"]!=0)
				{
					sPaySystem = "РИНГС";
				}
			}
			catch
			{}
			// SummaDoc is a double; converting to decimal keeps the cents exact. For 12.34 the
			// words from SayNumber are followed by " и " and then (12.34 - 12) * 100 gives "34
			// ст"; when SayNumber returns an empty string only the cents part is printed.
			decimal dm = (decimal)(double)dv[iCurrDoc]["SummaDoc"];
			string stotal = NumberToWords.SayNumber(dm);
			if(stotal!="")
				stotal += " и ";
			stotal += ((dm-decimal.Truncate(dm))*100).ToString("00")+" ст";
			string sDocDate = "";
			
			switch ((byte)dv[iCurrDoc]["TypeDoc"])
			{
				case 4:
					// Type 4 form; each copy draws the image, then shifts x and y for the header
					// fields, and the amount is printed in cents padded with stars: 12.34 becomes
					// 1234 and then ********1234.
					for(int k = 0;k<2; k++)
					{
						grfx.DrawImage(img, x, y);
						x = fLeftMargin+105;
						y -= 5;
						DrawSpacedString(grfx, dv[iCurrDoc]["BankName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						if ((bool)dv[iCurrDoc]["PrintDateDoc"])
							DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["DateDoc"]).Date.ToShortDateString(), fnt, Brushes.Black, x+300, y, 14.9F);
						y += 25;
						DrawSpacedString(grfx, dv[iCurrDoc]["City"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						x = fLeftMargin+55;
						y += 72;

						DrawSpacedString(grfx, dv[iCurrDoc]["OwnerName"].ToString(), fnt, Brushes.Black, x, y, 19.7F);
						y += 35;
						DrawSpacedString(grfx, dv[iCurrDoc]["IBAN"].ToString(), fnt, Brushes.Black, x, y, 19.7F);
						y += 36;
						DrawSpacedString(grfx, dv[iCurrDoc]["BankName"].ToString(), fnt, Brushes.Black, x, y, 19.7F);

						y += 35;
						DrawSpacedString(grfx, "BGN", fnt, Brushes.Black, x+215, y, 19.7F);
						DrawSpacedString(grfx, ((double)dv[iCurrDoc]["SummaDoc"]*100).ToString("#00").PadLeft(12, '*'), fnt, Brushes.Black, x+277, y, 19.7F);
						
						y += 36;
						DrawSpacedString(grfx, stotal.Trim(), fnt, Brushes.Black, x, y, 7F);

						y += 35;
						DrawSpacedString(grfx, dv[iCurrDoc]["PersonName"].ToString(), fnt, Brushes.Black, x, y, 10F);

						y += 35;
						DrawSpacedString(grfx, dv[iCurrDoc]["TextDoc"].ToString(), fnt, Brushes.Black, x, y, 19.7F);

						y = fTopMargin+580;
						x = fLeftMargin+50;
					}
					break;
				// Type 3 form; same layout idea as type 4 with slightly different offsets, and it
				// prints EGN and LNN on the last line instead of TextDoc.
				case 3:
					for(int k = 0;k<2; k++)
					{
						grfx.DrawImage(img, x, y);
						x = fLeftMargin+105;
						y -= 5;
						DrawSpacedString(grfx, dv[iCurrDoc]["BankName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						if ((bool)dv[iCurrDoc]["PrintDateDoc"])
							DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["DateDoc"]).Date.ToShortDateString(), fnt, Brushes.Black, x+300, y, 14.9F);
						y += 27;
						DrawSpacedString(grfx, dv[iCurrDoc]["City"].ToString(), fnt, Brushes.Black, x, y, 14.9F);

						x = fLeftMargin+54;
						y += 69;

						DrawSpacedString(grfx, dv[iCurrDoc]["OwnerName"].ToString(), fnt, Brushes.Black, x, y, 19.7F);
						y += 31;
						DrawSpacedString(grfx, dv[iCurrDoc]["IBAN"].ToString(), fnt, Brushes.Black, x, y, 19.7F);
						y += 32;
						DrawSpacedString(grfx, dv[iCurrDoc]["BankName"].ToString(), fnt, Brushes.Black, x, y, 19.7F);

						y += 32;
						DrawSpacedString(grfx, "BGN", fnt, Brushes.Black, x+217, y, 19.7F);
						DrawSpacedString(grfx, ((double)dv[iCurrDoc]["SummaDoc"]*100).ToString("#00").PadLeft(12, '*'), fnt, Brushes.Black, x+278, y, 19.7F);
						
						y += 31;
						DrawSpacedString(grfx, stotal.Trim(), fnt, Brushes.Black, x, y, 7F);

						y += 31;
						DrawSpacedString(grfx, dv[iCurrDoc]["PersonName"].ToString(), fnt, Brushes.Black, x, y, 10F);
						y += 31;
						DrawSpacedString(grfx, dv[iCurrDoc]["EGN"].ToString(), fnt, Brushes.Black, x+180, y, 19.7F);
						DrawSpacedString(grfx, dv[iCurrDoc]["LNN"].ToString(), fnt, Brushes.Black, x, y, 19.7F);

						y = fTopMargin+580;
						x = fLeftMargin+50;
					}
					break;
				// Type 5 form; the period dates print as MMyy and DocDate has its dots removed and
				// is padded with zeros to six characters, so 1.2.3 becomes 000123.
				case 5:
					sDocDate = dv[iCurrDoc]["DocDate"].ToString();
					for(int k = 0;k<2; k++)
					{
						grfx.DrawImage(img, x, y);
						x = fLeftMargin+74;
						y -= 6;
						DrawSpacedString(grfx, dv[iCurrDoc]["BankName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						if ((bool)dv[iCurrDoc]["PrintDateDoc"])
							DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["DateDoc"]).Date.ToShortDateString(), fnt, Brushes.Black, x+300, y, 14.9F);
						y += 20;
						DrawSpacedString(grfx, dv[iCurrDoc]["City"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						x = fLeftMargin+56;
						y += 64;

						DrawSpacedString(grfx, dv[iCurrDoc]["CorrOwnerName"].ToString(), fnt, Brushes.Black, x, y, 18.7F);
						y += 32;
						x = fLeftMargin+130;
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrIBAN"].ToString(), fnt, Brushes.Black, x, y, 19F);
						
						y += 31;
						x = fLeftMargin+55;
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrBankName"].ToString(), fnt, Brushes.Black, x, y, 18.7F);
						DrawSpacedString(grfx, dv[iCurrDoc]["KindCustomerPay"].ToString(), fnt, Brushes.Black, x+380, y, 18.7F);
						
						y += 31;
						DrawSpacedString(grfx, "BGN", fnt, Brushes.Black, x+208, y, 18.7F);
						DrawSpacedString(grfx, ((double)dv[iCurrDoc]["SummaDoc"]*100).ToString("#00").PadLeft(12, '*'), fnt, Brushes.Black, x+267, y, 19F);
						
						x = fLeftMargin+55;
						y += 32;
						DrawSpacedString(grfx, dv[iCurrDoc]["TextDoc"].ToString(), fnt, Brushes.Black, x, y, 18.7F);
						DrawSpacedString(grfx, dv[iCurrDoc]["RemarkDoc"].ToString(), fnt, Brushes.Black, x+264, y, 18.7F);
						
						y += 32;
						DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["Period1"]).Date.ToString("MMyy"), fnt, Brushes.Black, x, y, 19F);
						DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["Period2"]).Date.ToString("MMyy"), fnt, Brushes.Black, x+97, y, 19F);
						DrawSpacedString(grfx, dv[iCurrDoc]["KindDoc"].ToString(), fnt, Brushes.Black, x+171, y, 19F);
						DrawSpacedString(grfx, dv[iCurrDoc]["DocNumber"].ToString().PadLeft(10), fnt, Brushes.Black, x+188, y, 19F);
						
						if (sDocDate!="")
							DrawSpacedString(grfx, sDocDate.Replace(".","").PadLeft(6,'0'), fnt, Brushes.Black, x+380, y, 18.7F);
						y += 31;
						DrawSpacedString(grfx, dv[iCurrDoc]["OwnerName"].ToString(), fnt, Brushes.Black, x, y, 18.7F);
						DrawSpacedString(grfx, dv[iCurrDoc]["Bulstat"].ToString(), fnt, Brushes.Black, x+418, y, 18.7F);
						
						y += 31;
						DrawSpacedString(grfx, dv[iCurrDoc]["EGN"].ToString(), fnt, Brushes.Black, x+190, y, 19F);
						DrawSpacedString(grfx, dv[iCurrDoc]["LNN"].ToString(), fnt, Brushes.Black, x+380, y, 19F);

						y = fTopMargin+578;
						x = fLeftMargin+50;
					}
					break;
				// Type 2 form; like the default form but also prints the amount in words, document
				// kind and number, the periods as ddMMyyyy, the customer identifiers and the bank
				// payment kind, with DocDate padded to eight characters.
				case 2:
					sDocDate = dv[iCurrDoc]["DocDate"].ToString();
					for(int k = 0;k<2; k++)
					{
						grfx.DrawImage(img, x, y);
						x = fLeftMargin+105;
						y -= 5;
						DrawSpacedString(grfx, dv[iCurrDoc]["BankName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 20;
						DrawSpacedString(grfx, dv[iCurrDoc]["City"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						if ((bool)dv[iCurrDoc]["PrintDateDoc"])
							DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["DateDoc"]).Date.ToShortDateString(), fnt, Brushes.Black, x+300, y, 14.9F);
						x = fLeftMargin+52;
						y += 60;

						DrawSpacedString(grfx, dv[iCurrDoc]["CorrOwnerName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrIBAN"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrBIC"].ToString(), fnt, Brushes.Black, x+400, y, 14.9F);
						
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrBankName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["KindCustomerPay"].ToString(), fnt, Brushes.Black, x+430, y, 14.9F);
						
						y += 27;
						DrawSpacedString(grfx, "BGN", fnt, Brushes.Black, x+298, y, 14.9F);

						DrawSpacedString(grfx, ((double)dv[iCurrDoc]["SummaDoc"]*100).ToString("#00").PadLeft(12, '*'), fnt, Brushes.Black, x+342, y, 14.9F);
						
						y += 27;
						DrawSpacedString(grfx, stotal.Trim(), fnt, Brushes.Black, x, y, 7F);
						
						
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["TextDoc"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 27;
						DrawSpacedString(grfx, dv[iCurrDoc]["RemarkDoc"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						
						y += 27;
						DrawSpacedString(grfx, dv[iCurrDoc]["KindDoc"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["DocNumber"].ToString(), fnt, Brushes.Black, x+32, y, 14.9F);
						
						if (sDocDate!="")
							DrawSpacedString(grfx, sDocDate.Replace(".","").PadLeft(8,'0'), fnt, Brushes.Black, x+400, y, 14.9F);
						y += 28;

						DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["Period1"]).Date.ToString("ddMMyyyy"), fnt, Brushes.Black, x+105, y, 14.9F);
						DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["Period2"]).Date.ToString("ddMMyyyy"), fnt, Brushes.Black, x+400, y, 14.9F);
						
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["PersonName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 27;
						DrawSpacedString(grfx, dv[iCurrDoc]["Bulstat"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["EGN"].ToString(), fnt, Brushes.Black, x+225, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["LNN"].ToString(), fnt, Brushes.Black, x+370, y, 14.9F);

						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["OwnerName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["IBAN"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["BIC"].ToString(), fnt, Brushes.Black, x+400, y, 14.9F);
						
						y += 28;
						DrawSpacedString(grfx, sPaySystem, fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["KindBankPay"].ToString(), fnt, Brushes.Black, x+430, y, 14.9F);
						
						y = fTopMargin+580;
						x = fLeftMargin+50;
					}
					break;
				// Default form for type 1 and any other value: payer, correspondent, amount, texts
				// and payment system, without the amount in words.
				default:
					for(int k = 0;k<2; k++)
					{
						grfx.DrawImage(img, x, y);
						x = fLeftMargin+105;
						y -= 5;
						DrawSpacedString(grfx, dv[iCurrDoc]["BankName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 20;
						DrawSpacedString(grfx, dv[iCurrDoc]["City"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						if ((bool)dv[iCurrDoc]["PrintDateDoc"])
							DrawSpacedString(grfx, ((DateTime)dv[iCurrDoc]["DateDoc"]).Date.ToShortDateString(), fnt, Brushes.Black, x+300, y, 14.9F);
						x = fLeftMargin+52;
						y += 60;

						DrawSpacedString(grfx, dv[iCurrDoc]["CorrOwnerName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrIBAN"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrBIC"].ToString(), fnt, Brushes.Black, x+357, y, 14.9F);
						
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["CorrBankName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						
						y += 29;
						DrawSpacedString(grfx, "BGN", fnt, Brushes.Black, x+298, y, 14.9F);
						DrawSpacedString(grfx, ((double)dv[iCurrDoc]["SummaDoc"]*100).ToString("#00").PadLeft(12, '*'), fnt, Brushes.Black, x+342, y, 14.9F);
						
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["TextDoc"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["RemarkDoc"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						
						y += 29;
						DrawSpacedString(grfx, dv[iCurrDoc]["OwnerName"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						y += 28;
						DrawSpacedString(grfx, dv[iCurrDoc]["IBAN"].ToString(), fnt, Brushes.Black, x, y, 14.9F);
						DrawSpacedString(grfx, dv[iCurrDoc]["BIC"].ToString(), fnt, Brushes.Black, x+400, y, 14.9F);
						
						y += 28;
						DrawSpacedString(grfx, sPaySystem, fnt, Brushes.Black, x, y, 14.9F);

						y = fTopMargin+580;
						x = fLeftMargin+50;
					}
					break;
			}
            // One document per page; more pages are requested until every index in aIdx has been
            // printed.
            iCurrIdx++;
			if ( iCurrIdx < aIdx.Count ) ppea.HasMorePages = true;
			else ppea.HasMorePages = false;
			fnt.Dispose();
			strFormatC.Dispose();
			strFormatR.Dispose();
			strFormatL.Dispose();
		}
		/// <summary>
		/// Also called from menuItem1_Click with null arguments once aIdx and dv are filled. The
		/// page handlers are attached for this run only and detached in the finally, also when
		/// Print throws, so repeated runs do not draw every page twice.
		/// </summary>
		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			// Margins are set in hundredths of an inch; the landscape setting read before printing
			// is written back after Print returns.
			try
			{
				if (prnDlg.ShowDialog()!=DialogResult.OK)
					return;
				prnDoc.PrinterSettings.PrinterName = prnDlg.PrinterSettings.PrinterName;
				// The printer chosen in the dialog is copied to prnDoc and checked before any
				// handlers are attached.
				if (!prnDoc.PrinterSettings.IsValid)
				{
					MessageBox.Show("Избраният Принтер Не е ВАЛИДЕН !", "Грешка !", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
				prnDoc.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
				prnDoc.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.OnBeginPrint);

				prnDoc.DocumentName = "Платежни Нареждания";
				bool bIsLandscape = prnDoc.DefaultPageSettings.Landscape;
				prnDoc.DefaultPageSettings.Margins.Top = 5;
				prnDoc.DefaultPageSettings.Margins.Right = 10; 
				prnDoc.DefaultPageSettings.Margins.Left = 10;
				prnDoc.DefaultPageSettings.Margins.Bottom = 5;
					
				prnDoc.Print();

				prnDoc.DefaultPageSettings.Landscape = bIsLandscape;
			}
			catch (Exception ee)
			{
				MessageBox.Show(ee.Message);
			}
			finally
			{
				// Disconnect the delegate
				prnDoc.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.OnPrintPage);
				prnDoc.BeginPrint -= new System.Drawing.Printing.PrintEventHandler(this.OnBeginPrint);
			}

		}

		//Initiate 
		private void ShowDocuments_Load(object sender, System.EventArgs e)
		{
			// Date limits are passed as short date strings; Reset clears the parameters so the
			// same DBService can run the next call.
			db = new DBService();
			db.AddParameter("@BeginDate",OleDbType.WChar, bDate.Date.ToShortDateString());
			db.AddParameter("@EndDate",OleDbType.WChar,eDate.Date.ToShortDateString());
			if(bOnlyOne)
			{
				db.AddParameter("@SID",OleDbType.BigInt,SID);
				ds = db.ExecuteSPDataSet("ListDocumentsFromToDateCorr");
			}
			else
				ds = db.ExecuteSPDataSet("ListDocumentsFromToDate");
			db.Reset();
			FormatDataGrid();
			// The view is read-only and starts with only the fixed type filter, so the total
			// matches the unfiltered list.
			ds.Tables[0].DefaultView.AllowEdit = false;
			ds.Tables[0].DefaultView.AllowNew = false;
			ds.Tables[0].DefaultView.RowFilter = strHardFilter;
            dataGrid.DataSource = ds.Tables[0].DefaultView;
			RecalcSum();
		}

		/// <summary>
		/// Sums SummaDoc over the rows the view shows now, so it follows the current filter and
		/// leaves out rows marked deleted; it is called after every filter change, load and save.
		/// </summary>
		private void RecalcSum()
		{
			DataView dView = ds.Tables[0].DefaultView;
			double s = 0;
			for (int k=0; k<dView.Count; k++)
			{
				s += (double)dView[k]["SummaDoc"];
			}
			lblTotal.Text = s.ToString("### ### ##0.00");
		}

		/// <summary>
		/// Collects the selected rows of the bound view and prints them; nothing happens when no
		/// row is selected.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			CurrencyManager cm = (CurrencyManager)this.BindingContext[dataGrid.DataSource, dataGrid.DataMember];
			dv = (DataView)cm.List;
			iCountSelected = 0;
			aIdx = new ArrayList();
			for(int i = 0; i < dv.Count; i++)
			{
	
				// IsSelected checks view positions, so aIdx holds indexes into dv in ascending
				// order, as OnPrintPage expects.
				if(dataGrid.IsSelected(i))
				{
					aIdx.Add(i);
					iCountSelected++;
				}
			}
			if(iCountSelected>0)
			{
				btnPrint_Click(null, null);
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			ExcelExport ex = new ExcelExport(dataGrid);
			ex.Export();
		}

		/// <summary>
		/// Rebuilds the row filter when the document kind changes. With bank 7 and kind 2 it
		/// becomes IDBank=7 AND TypeDoc=2 AND TypeDoc &lt;&gt; 4; with neither filter it is just
		/// strHardFilter.
		/// </summary>
		private void ChangeTypeDoc(object sender, System.EventArgs e)
		{
			ComboBox aCombo = (ComboBox)sender;
			// Created is false while the constructor binds the combos, before ds exists, so events
			// fired then are skipped.
			if(aCombo.Created)
			{
				if(aCombo.SelectedIndex==0)
				{
					bUseTypeFilter = false;
				}
				else
				{
					bUseTypeFilter = true;
				}
				if(bUseBankFilter)
					strFilter = "IDBank="+this.cbBank.SelectedValue;
				else
					strFilter = "";
				if(bUseBankFilter && bUseTypeFilter)
					strFilter += " AND ";
				if(bUseTypeFilter)
					strFilter += "TypeDoc="+this.cbKindDoc.SelectedIndex;
				else
					strFilter += "";
				if(!bUseBankFilter && !bUseTypeFilter)
					strFilter = strHardFilter;
				else
					strFilter += " AND "+strHardFilter;
				//Fil here the Datagrid 
				try
				{
					ds.Tables[0].DefaultView.RowFilter = strFilter;
				}
				catch{}
				RecalcSum();
			}
		}

		/// <summary>
		/// Same filter build as ChangeTypeDoc, triggered by the bank combo; value 0 is the
		/// all-accounts row added by the constructor.
		/// </summary>
		private void BankChanged(object sender, System.EventArgs e)
		{
			ComboBox aCombo = (ComboBox)sender;
			if(aCombo.Created)
			{
				if((int)aCombo.SelectedValue==0)
				{
					bUseBankFilter = false;
				}
				else
				{
					bUseBankFilter = true;
				}
				if(bUseBankFilter)
					strFilter = "IDBank="+this.cbBank.SelectedValue;
				else
					strFilter = "";
				if(bUseBankFilter && bUseTypeFilter)
					strFilter += " AND ";
				if(bUseTypeFilter)
					strFilter += "TypeDoc="+cbKindDoc.SelectedIndex;
				else
					strFilter += "";
				if(!bUseBankFilter && !bUseTypeFilter)
					strFilter = strHardFilter;
				else
					strFilter += " AND "+strHardFilter;
				//Fil here the Datagrid 
				try
				{
					ds.Tables[0].DefaultView.RowFilter = strFilter;
				}
				catch{}
				RecalcSum();
			}
		}

		/// <summary>
		/// Only marks the selected rows as deleted in the local table; btnSave_Click sends them to
		/// the database.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			CurrencyManager cm = (CurrencyManager)this.BindingContext[dataGrid.DataSource, dataGrid.DataMember];
			dv = (DataView)cm.List;
			aIdx = new ArrayList();
			for(int i = 0; i < dv.Count; i++)
			{
				if(dataGrid.IsSelected(i))
					aIdx.Add(i);
			}
			// Deleting from the highest index down keeps the lower indexes valid, because a
			// deleted row drops out of the view and shifts the rows after it.
			for(int i = aIdx.Count-1;i>=0;i--)
			{
				dv[(int)aIdx[i]].Delete();
			}
		}

		/// <summary>
		/// After confirmation, calls DeleteJournalDoc once per row marked deleted, over one
		/// connection kept open for the whole loop.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(ds.HasChanges(DataRowState.Deleted))
			{
				if(MessageBox.Show("Наистина ли желаете да изтриете документите?", "Моля, потвърдете!", MessageBoxButtons.YesNo, MessageBoxIcon.Question)==DialogResult.Yes)
				{
					db = new DBService();
					db.AutoCloseConnection = false;
					db.Connect();
					DataSet delDs = ds.GetChanges(DataRowState.Deleted);
					try
					{
						foreach(DataRow dr in delDs.Tables[0].Rows)
						{
							// A deleted row's current values cannot be read, so the ID comes from
							// the Original version.
							db.AddParameter("@V_ID",System.Data.OleDb.OleDbType.BigInt,dr["ID", DataRowVersion.Original]);
							db.ExecuteSP("DeleteJournalDoc");
							db.Reset();
						}
						// The deletions are written, so a later save does not send them again.
						ds.AcceptChanges();
					}
					finally
					{
						// Runs even when a delete throws; the connection is closed, the exception
						// propagates, and AcceptChanges is skipped, so the rows stay marked
						// deleted.
						db.AutoCloseConnection = true;
						db.Disconnect();
					}
					RecalcSum();
				}
			}
		}


	}
}
