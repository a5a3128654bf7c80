/*
 * Shows a cash book for one account record over a date range, with an opening balance, debit and
 * credit turnovers and a closing balance, in a read-only grid. On Load, ShowCashBook_Load looks up
 * the record chosen by CheckID, fetches its journal rows and turnover sums through stored
 * procedures, and works out the balances. The edit and delete handlers change a document and then
 * call Load again to rebuild the grid and totals. The printing code reads the same fields that
 * Load fills (row, dv and the four balance values), so Load must have run before a print starts.
 * OnBeginPrint resets the page counters at the start of each print job.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Data;
using System.Configuration;
using System.Runtime.InteropServices;

namespace BankDocFirm
{
	public class ShowCashBook : System.Windows.Forms.Form
	{
        private System.Drawing.Printing.PrintDocument prnDoc;

        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.PrintPreviewDialog prnview;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.DataGrid dataGrid;
        private System.Windows.Forms.PrintDialog prnDlg;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button btnPrint;

        // Required designer variable.
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The date range chosen by the caller; it bounds every query and appears in the form
        /// caption and the printed heading.
        /// </summary>
        private System.DateTime bDate, eDate;
        private System.Data.DataSet ds, dsTurn, dsTurnPeriod, dsCheck;

        private DBService db;
        private System.Data.DataView dv;

        private System.Windows.Forms.Label lblBSaldo;
        private System.Windows.Forms.Label lblTurnDT;
        private System.Windows.Forms.Label lblTurnKT;
        private System.Windows.Forms.Label lblSaldo;
        /// <summary>
        /// The account record from ListCashCheck; Load sets it, and the title and print code read
        /// CheckName and KeyName from it.
        /// </summary>
        private System.Data.DataRow row;
        /// <summary>
        /// Balances computed by Load; OnPrintPage prints them on the last page, so they must not
        /// change while a print job is running.
        /// </summary>
        private double dBSaldo, dSaldo, dTurnDT, dTurnKT;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnEdit;
        private int CheckID;
        /// <summary>
        /// The print position carried between PrintPage calls: the next dv row to draw and the last
        /// page number printed.
        /// </summary>
        private int iCurrentRow, iCurrentPage;
        private System.Windows.Forms.Label lblC1;
        private System.Windows.Forms.Label lblC2;
        private System.Windows.Forms.Label lblC3;
        private System.Windows.Forms.Label lblC4;
        private string Title;
        /// <summary>
        /// The font family used for every printed Font.
        /// </summary>
        private string PrintFont;


		/// <summary>
		/// If reading the setting throws, the font falls back to Times New Roman.
		/// </summary>
		public ShowCashBook(System.DateTime bd, System.DateTime ed, int ID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.bDate = bd;
            this.eDate = ed;
            this.CheckID = ID;
            try
            {
                    PrintFont = ConfigurationSettings.AppSettings["PrintFont"];
            }
            catch
            {
                    PrintFont = "Times New Roman";
            }
		}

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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShowCashBook));
			this.prnDoc = new System.Drawing.Printing.PrintDocument();
			this.btnExit = new System.Windows.Forms.Button();
			this.prnview = new System.Windows.Forms.PrintPreviewDialog();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.prnDlg = new System.Windows.Forms.PrintDialog();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.btnPrint = new System.Windows.Forms.Button();
			this.lblBSaldo = new System.Windows.Forms.Label();
			this.lblTurnDT = new System.Windows.Forms.Label();
			this.lblTurnKT = new System.Windows.Forms.Label();
			this.lblSaldo = new System.Windows.Forms.Label();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.lblC1 = new System.Windows.Forms.Label();
			this.lblC2 = new System.Windows.Forms.Label();
			this.lblC3 = new System.Windows.Forms.Label();
			this.lblC4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// prnDoc
			// 
			this.prnDoc.DocumentName = "GS Client Specification";
			// 
			// btnExit
			// 
			this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnExit.Location = new System.Drawing.Point(672, 304);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(80, 30);
			this.btnExit.TabIndex = 10;
			this.btnExit.Text = "Изход";
			// 
			// prnview
			// 
			this.prnview.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.prnview.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.prnview.ClientSize = new System.Drawing.Size(400, 300);
			this.prnview.Enabled = true;
			this.prnview.Icon = ((System.Drawing.Icon)(resources.GetObject("prnview.Icon")));
			this.prnview.Location = new System.Drawing.Point(42, 24);
			this.prnview.MinimumSize = new System.Drawing.Size(375, 250);
			this.prnview.Name = "prnview";
			this.prnview.TransparencyKey = System.Drawing.Color.Empty;
			this.prnview.Visible = false;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem2});
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "Експорт в MS Excel";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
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
			this.dataGrid.Location = new System.Drawing.Point(8, 11);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.ReadOnly = true;
			this.dataGrid.Size = new System.Drawing.Size(752, 221);
			this.dataGrid.TabIndex = 0;
			// 
			// prnDlg
			// 
			this.prnDlg.Document = this.prnDoc;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.Location = new System.Drawing.Point(24, 248);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Начално салдо";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.Location = new System.Drawing.Point(24, 272);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Оботот Дт";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.Location = new System.Drawing.Point(24, 296);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Оботот Кт";
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label4.Location = new System.Drawing.Point(24, 320);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Крайно салдо";
			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnPrint.Location = new System.Drawing.Point(568, 304);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(80, 30);
			this.btnPrint.TabIndex = 9;
			this.btnPrint.Text = "Печат";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// lblBSaldo
			// 
			this.lblBSaldo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblBSaldo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblBSaldo.Location = new System.Drawing.Point(120, 248);
			this.lblBSaldo.Name = "lblBSaldo";
			this.lblBSaldo.Size = new System.Drawing.Size(136, 16);
			this.lblBSaldo.TabIndex = 2;
			this.lblBSaldo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTurnDT
			// 
			this.lblTurnDT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblTurnDT.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTurnDT.Location = new System.Drawing.Point(120, 272);
			this.lblTurnDT.Name = "lblTurnDT";
			this.lblTurnDT.Size = new System.Drawing.Size(136, 16);
			this.lblTurnDT.TabIndex = 4;
			this.lblTurnDT.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblTurnKT
			// 
			this.lblTurnKT.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblTurnKT.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTurnKT.Location = new System.Drawing.Point(120, 296);
			this.lblTurnKT.Name = "lblTurnKT";
			this.lblTurnKT.Size = new System.Drawing.Size(136, 16);
			this.lblTurnKT.TabIndex = 6;
			this.lblTurnKT.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblSaldo
			// 
			this.lblSaldo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblSaldo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblSaldo.Location = new System.Drawing.Point(120, 320);
			this.lblSaldo.Name = "lblSaldo";
			this.lblSaldo.Size = new System.Drawing.Size(136, 16);
			this.lblSaldo.TabIndex = 8;
			this.lblSaldo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnDel
			// 
			this.btnDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDel.Location = new System.Drawing.Point(472, 304);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(80, 30);
			this.btnDel.TabIndex = 12;
			this.btnDel.Text = "Изтрий";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnEdit.Location = new System.Drawing.Point(376, 304);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(80, 30);
			this.btnEdit.TabIndex = 11;
			this.btnEdit.Text = "Редактирай";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// lblC1
			// 
			this.lblC1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblC1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblC1.Location = new System.Drawing.Point(272, 248);
			this.lblC1.Name = "lblC1";
			this.lblC1.Size = new System.Drawing.Size(56, 16);
			this.lblC1.TabIndex = 13;
			this.lblC1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblC2
			// 
			this.lblC2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblC2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblC2.Location = new System.Drawing.Point(272, 272);
			this.lblC2.Name = "lblC2";
			this.lblC2.Size = new System.Drawing.Size(56, 16);
			this.lblC2.TabIndex = 14;
			this.lblC2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblC3
			// 
			this.lblC3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblC3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblC3.Location = new System.Drawing.Point(272, 296);
			this.lblC3.Name = "lblC3";
			this.lblC3.Size = new System.Drawing.Size(56, 16);
			this.lblC3.TabIndex = 15;
			this.lblC3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblC4
			// 
			this.lblC4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblC4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblC4.Location = new System.Drawing.Point(272, 320);
			this.lblC4.Name = "lblC4";
			this.lblC4.Size = new System.Drawing.Size(56, 16);
			this.lblC4.TabIndex = 16;
			this.lblC4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// ShowCashBook
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(768, 349);
			this.Controls.Add(this.lblC4);
			this.Controls.Add(this.lblC3);
			this.Controls.Add(this.lblC2);
			this.Controls.Add(this.lblC1);
			this.Controls.Add(this.btnDel);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.lblSaldo);
			this.Controls.Add(this.lblTurnKT);
			this.Controls.Add(this.lblTurnDT);
			this.Controls.Add(this.lblBSaldo);
			this.Controls.Add(this.btnPrint);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.dataGrid);
			this.Name = "ShowCashBook";
			this.Text = "ShowCashBook";
			this.Load += new System.EventHandler(this.ShowCashBook_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void ShowCashBook_Load(object sender, System.EventArgs e)
		{
			// Each stored procedure call is followed by Reset before the parameters for the next
			// call are added.
			this.db=new DBService();
			this.db.AddParameter("@vID",System.Data.OleDb.OleDbType.BigInt,CheckID);
			this.dsCheck=this.db.ExecuteSPDataSet("ListCashCheck");
			this.db.Reset();

			// Only the first returned row is used, and its ID, not CheckID, keys the three later
			// queries; an empty result makes Rows[0] throw out of Load.
			row=this.dsCheck.Tables[0].Rows[0];
			this.db.AddParameter("@vID",System.Data.OleDb.OleDbType.BigInt,row["ID"]);
			// The dates are passed as strings in the current culture's short date format.
			this.db.AddParameter("@BeginDate",System.Data.OleDb.OleDbType.WChar,bDate.ToShortDateString());
			this.db.AddParameter("@EndDate",System.Data.OleDb.OleDbType.WChar,eDate.ToShortDateString());
			this.ds=this.db.ExecuteSPDataSet("ListCashJournalFromToDate");
			this.db.Reset();
			
			this.db.AddParameter("@vID",System.Data.OleDb.OleDbType.BigInt,row["ID"]);
			this.db.AddParameter("@BeginDate",System.Data.OleDb.OleDbType.WChar,bDate.ToShortDateString());
			this.dsTurn=this.db.ExecuteSPDataSet("ListSumCashJournalFromDate");
			this.db.Reset();

			this.db.AddParameter("@vID",System.Data.OleDb.OleDbType.BigInt,row["ID"]);
			this.db.AddParameter("@BeginDate",System.Data.OleDb.OleDbType.WChar,bDate.ToShortDateString());
			this.db.AddParameter("@EndDate",System.Data.OleDb.OleDbType.WChar,eDate.ToShortDateString());
			this.dsTurnPeriod=this.db.ExecuteSPDataSet("ListSumCashJournalFromToDate");
			this.db.Reset();

			this.Text="Касова книга за "+row["CheckName"].ToString()+" за периода от "+bDate.ToShortDateString()+" до "+eDate.ToShortDateString();
			this.Title=this.Text;
			// The opening balance starts as the record's total debit minus total credit, then
			// removes everything from BeginDate onward. Example: 1000 − 400 = 600; with 200 debit
			// and 50 credit since BeginDate, 600 − 200 + 50 = 450.
			this.dBSaldo=(double)row["TurnDT"]-(double)row["TurnKT"];

			this.dTurnDT=0;
			this.dTurnKT=0;
			if(this.dsTurn.Tables[0].Rows.Count>0)
			{
				// A cell that cannot be cast to double, such as DBNull, throws and is skipped, so
				// that sum stays 0.
				try
				{
					this.dTurnDT=(double)this.dsTurn.Tables[0].Rows[0]["SummaDt"];
				}
				catch
				{}
				try
				{
					this.dTurnKT=(double)this.dsTurn.Tables[0].Rows[0]["SummaKt"];
				}
				catch
				{}		
				this.dBSaldo=this.dBSaldo-this.dTurnDT+this.dTurnKT;
			}

			// The turnovers are reset so that the labels and the printout show only the in-period
			// sums. Continuing the example, 150 debit and 30 credit in the period give a closing
			// balance of 450 + 150 − 30 = 570.
			this.dTurnDT=0;
			this.dTurnKT=0;
			this.dSaldo=this.dBSaldo;
			if(this.dsTurn.Tables[0].Rows.Count>0)
			{
				try
				{
					this.dTurnDT=(double)this.dsTurnPeriod.Tables[0].Rows[0]["SummaDt"];
				}
				catch
				{}
				try
				{
					this.dTurnKT=(double)this.dsTurnPeriod.Tables[0].Rows[0]["SummaKt"];
				}
				catch
				{}		
				this.dSaldo=this.dSaldo+this.dTurnDT-this.dTurnKT;
			}
			// The format always keeps at least one integer digit and two decimals; the spaces in
			// the pattern separate digit groups.
			this.lblBSaldo.Text=this.dBSaldo.ToString("### ### ### ##0.00");
			this.lblSaldo.Text=this.dSaldo.ToString("### ### ### ##0.00");
			this.lblTurnDT.Text=this.dTurnDT.ToString("### ### ### ##0.00");
			this.lblTurnKT.Text=this.dTurnKT.ToString("### ### ### ##0.00");
			// The account's KeyName appears beside each of the four amounts.
			this.lblC1.Text=row["KeyName"].ToString();
			this.lblC2.Text=row["KeyName"].ToString();
			this.lblC3.Text=row["KeyName"].ToString();
			this.lblC4.Text=row["KeyName"].ToString();

			this.FormatDataGrid();
			// The view is sorted by date, then by document ID. The printout walks this same view,
			// so printed rows follow the grid's order.
			this.dv=this.ds.Tables[0].DefaultView;
			this.dv.Sort="DocumentDate,DocumentID ASC";
			this.dataGrid.DataSource=this.dv;
		}
		/// <summary>
		/// Builds the column layout for the grid. Calling it a second time would add a second style
		/// with the same mapping name, which the DataGrid style collection rejects, so callers that
		/// reload clear TableStyles first.
		/// </summary>
		protected void  FormatDataGrid()
		{
			DataGridTableStyle ts = new DataGridTableStyle();
			// DataGrid applies a table style only when MappingName equals the bound table's name.
			ts.MappingName = "Table";
			ts.AlternatingBackColor = Color.Aquamarine;
			// Define each DataGridTextBoxColumn for table styles.
			DataGridTextBoxColumn cs = new DataGridRightTextBoxColumn();
			cs.MappingName = "DocumentID";
			cs.HeaderText = "Реф.";
			cs.Width = 50;
			ts.GridColumnStyles.Add(cs);
			cs = new DataGridTextBoxColumn();
			cs.MappingName = "KindOper";
			cs.HeaderText = "Вид";
			cs.Width = 40;
			ts.GridColumnStyles.Add(cs);
			cs = new DataGridRightTextBoxColumn();
			cs.MappingName = "DocInOutNum";
			cs.HeaderText = "Док.№";
			cs.Width = 50;
			ts.GridColumnStyles.Add(cs);
			cs = new DataGridTextBoxColumn();
			cs.MappingName = "DocumentDate";
			cs.HeaderText = "от дата";
			cs.Width = 65;
			ts.GridColumnStyles.Add(cs);
			cs = new DataGridRightTextBoxColumn();
			cs.MappingName = "SummaDt";
			cs.Format="0.00";
			cs.HeaderText = "Оборот Дт";
			cs.Width = 70;
			ts.GridColumnStyles.Add(cs); 
			cs = new DataGridRightTextBoxColumn();
			cs.MappingName = "SummaKt";
			cs.Format="0.00";
			cs.HeaderText = "Оборот Кт";
			cs.Width = 70;
			ts.GridColumnStyles.Add(cs);
			cs = new DataGridRightTextBoxColumn();
			cs.MappingName = "RateValue";
			// Shows at least two and at most eight decimals, so a rate of 1.95583 displays as
			// 1.95583.
			cs.Format="0.00######";
			cs.HeaderText = "Курс";
			cs.Width = 65;
			ts.GridColumnStyles.Add(cs);
			cs = new DataGridTextBoxColumn();
			cs.MappingName = "PayerName";
			cs.HeaderText = "Име на Клиент";
			cs.Width = 200;
			ts.GridColumnStyles.Add(cs);
			cs = new DataGridTextBoxColumn();
			cs.MappingName = "Reason";
			cs.HeaderText = "Основание";
			cs.Width = 200;
			// Null reasons show as blank cells instead of the grid's default null text.
			cs.NullText="";
			ts.GridColumnStyles.Add(cs);
			dataGrid.TableStyles.Add(ts);
			dataGrid.CaptionVisible = false;
		}
		/// <summary>
		/// Returns the DataRow under the grid's current position, found through its
		/// CurrencyManager. Because the source is the sorted view, this is the sorted row the user
		/// sees. With no current item, the cast or Row access throws.
		/// </summary>
		public static DataRow CurrentRow(DataGrid aGrid)
		{
			CurrencyManager bmb =(CurrencyManager) aGrid.BindingContext[aGrid.DataSource, aGrid.DataMember];
			DataRowView drv = (DataRowView)bmb.Current;
			return drv.Row;
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// Hands the grid to ExcelExport, which performs the export.
			ExcelExport ee = new ExcelExport(this.dataGrid);
			ee.Export();
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			// Any failure, including having no current row, is swallowed and leaves the form
			// unchanged.
			try
			{
				DataRow r=BankDocFirm.ShowCashBook.CurrentRow(this.dataGrid);
				// The TypeOperation byte selects the dialog: CASHIN opens CashInDoc, and every
				// other value opens CashOutDoc.
				if((byte)r["TypeOperation"]==(byte)TypeOperations.CASHIN)
				{
					CashInDoc cid =new CashInDoc(r);
					cid.ShowDialog();
				}
				else
				{
					CashOutDoc cod =new CashOutDoc(r);
					cod.ShowDialog();
				}
				// The styles are cleared because Load adds the table style again.
				this.dataGrid.TableStyles.Clear();
				this.ShowCashBook_Load(null,null);
				// Resetting DialogResult keeps this form open when it is shown modally.
				this.DialogResult=DialogResult.None;

			}
			catch
			{}
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			try
			{
				DataRow r=BankDocFirm.ShowCashBook.CurrentRow(this.dataGrid);

				// AutoCloseConnection is turned off so that both procedures run on one open
				// connection inside one transaction.
				this.db=new DBService();
				this.db.Connect();
				this.db.AutoCloseConnection=false;
				this.db.BeginTransaction();
				try
				{
					// The unboxing cast to int requires the DocumentID column to hold Int32
					// values.
					this.db.AddParameter("@V_ID",System.Data.OleDb.OleDbType.BigInt,(int)r["DocumentID"]);
					// CalcDownCheck runs before DeleteCashDoc for the same document. If either
					// throws, both are rolled back.
					this.ds=this.db.ExecuteSPDataSet("CalcDownCheck");
					this.db.Reset();

					this.db.AddParameter("@V_ID",System.Data.OleDb.OleDbType.BigInt,(int)r["DocumentID"]);
					this.ds=this.db.ExecuteSPDataSet("DeleteCashDoc");
					this.db.Reset();
					this.db.CommitTransaction();
				}
				catch(Exception ex)
				{
					this.db.RollbackTransaction();
					MessageBox.Show(ex.Message);
				}
				finally
				{
					// The connection is restored and closed whether the transaction committed or
					// rolled back.
					this.db.AutoCloseConnection=true;
					this.db.Disconnect();
				}

			
	
				// The data is reloaded even after a rollback, so the grid always matches the
				// database.
				this.dataGrid.TableStyles.Clear();
				this.ShowCashBook_Load(null,null);
				this.DialogResult=DialogResult.None;
				
			}
			catch
			{}		
		}

		private void OnBeginPrint(object sender, PrintEventArgs e)
		{
			// Without this reset, a second print job would start past the last row and print only
			// the summary.
			this.iCurrentRow =0;
			this.iCurrentPage=0;
		}//end OnBeginPrint

		/// <summary>
		/// Draws one page: a centred heading, a page number, a table of dv rows starting at
		/// iCurrentRow, and on the last page the balance summary. Positions are in the Graphics
		/// units, measured from the margin bounds.
		/// </summary>
		private void OnPrintPage(object obj, PrintPageEventArgs ppea)
		{
			Graphics g = ppea.Graphics;
			Font    aFont = new Font(this.PrintFont, 12);
			SizeF measure;
			string title;

			float left, top, bottom, right, height;
			int sp=40;
			DataView
				pData=this.dv;
            // Both branches produce the same margin rectangle, since Bottom equals Top plus Height
            // and Right equals Left plus Width.
            if (g.VisibleClipBounds.X < 0)
            {
                top = ppea.MarginBounds.Top;   //Y
                left = ppea.MarginBounds.Left; //X
                bottom = ppea.MarginBounds.Bottom;  //Height
                right = ppea.MarginBounds.Right;   //Width

            }
            else
            {
                left = ppea.MarginBounds.Left; //X
                top = ppea.MarginBounds.Top;   //Y
                bottom = top + ppea.MarginBounds.Height;  //Height
                right = left + ppea.MarginBounds.Width;   //Width

            }

            title = "Касова книга";
			aFont.Dispose();
			aFont =  new Font(this.PrintFont, 18,FontStyle.Bold | FontStyle.Underline);
			measure = g.MeasureString(title, aFont);
			// A heading line is centred by offsetting it by half the leftover width. With a
			// 700-unit width and a 200-unit title, it starts 250 units in from left.
			g.DrawString(title, aFont, Brushes.Black,left+(right-left-measure.Width)/2,top-measure.Height/2);

			title="за "+this.row["CheckName"].ToString()+" сметка";
			aFont.Dispose();
			aFont = new Font(this.PrintFont, 14,FontStyle.Bold );
			measure = g.MeasureString(title, aFont);
			g.DrawString(title, aFont, Brushes.Black, left+(right-left-measure.Width)/2, top +20);

			title="за периода от "+this.bDate.ToShortDateString()+" до "+this.eDate.ToShortDateString();
			aFont.Dispose();
			aFont = new Font(this.PrintFont, 12,FontStyle.Bold );
			measure = g.MeasureString(title, aFont);
			g.DrawString(title, aFont, Brushes.Black, left+(right-left-measure.Width)/2, top+45);

			aFont.Dispose();
			aFont=new Font(this.PrintFont, 10);
			this.iCurrentPage++;
			g.DrawString(("стр. "+this.iCurrentPage.ToString()), aFont, Brushes.Black, new PointF(left + 620,top+65));
			aFont.Dispose();
			aFont =new Font(this.PrintFont, 14, FontStyle.Bold);
			// Skips the 90-unit heading band before the table starts.
			top+=90;
			aFont.Dispose();
			aFont=new Font(this.PrintFont, 10);
			StringFormat
				formatRight = new StringFormat(),
				format = new StringFormat(),
				formatMiddle = new StringFormat(); 
			formatRight.LineAlignment = StringAlignment.Center;
			formatRight.Alignment =StringAlignment.Far;
			format.LineAlignment = StringAlignment.Center;
			format.Alignment =StringAlignment.Near;
			formatMiddle.LineAlignment = StringAlignment.Center;
			formatMiddle.Alignment =StringAlignment.Center;
			float y=top;
			// Eight column edges bound seven columns, and column i spans Cells[i] to Cells[i+1],
			// so the table is 710 units wide. Headers must stay one entry shorter than Cells.
			float[] Cells ={0,60,130,210,290,350,550,710};
			string[] Headers={"Док. №","От Дата","Оборот Дт","Оборот Кт","Курс","Име на клиент","Основание"};
			for(int i=0;i<Headers.Length;i++)
			{
				g.DrawString(Headers[i], aFont, Brushes.Black, new RectangleF(left + Cells[i], top, Cells[i+1] - Cells[i]+1, sp),formatMiddle);
			}
			// Skips the header band, which is sp units tall.
			top=top+sp;
			g.DrawLine(Pens.Black, left+Cells[0], y, left+Cells[7], y); //горна хоризонтална
			// The loop continues from the row where the previous page stopped.
			for(int i=this.iCurrentRow; i<pData.Count; i++)
			{

				// The row height is the taller of the wrapped PayerName and Reason texts, each
				// measured at its own column width.
				SizeF stringSize = g.MeasureString(pData[i]["PayerName"].ToString(), aFont, (int)(Cells[6]-Cells[5]+1),format);
				height = Math.Max(stringSize.Height, g.MeasureString(pData[i]["Reason"].ToString(), aFont, (int)(Cells[7]-Cells[6]+1),format).Height);
				// These casts require non-null int, DateTime and double values; a DBNull throws
				// out of the print.
				g.DrawString(((int)pData[i]["DocInOutNum"]).ToString(), aFont, Brushes.Black, new RectangleF(left + Cells[0], top, Cells[1] - Cells[0]-1, height),formatRight);
				g.DrawString(((DateTime)pData[i]["DocumentDate"]).ToShortDateString(), aFont, Brushes.Black, new RectangleF(left + Cells[1], top, Cells[2] - Cells[1]-1, height),format);
				g.DrawString(((double)pData[i]["SummaDt"]).ToString("### ### ##0.00"), aFont, Brushes.Black, new RectangleF(left + Cells[2], top, Cells[3] - Cells[2]-1, height),formatRight);
				g.DrawString(((double)pData[i]["SummaKt"]).ToString("### ### ##0.00"), aFont, Brushes.Black, new RectangleF(left + Cells[3], top, Cells[4] - Cells[3]-1, height),formatRight);
				g.DrawString(((double)pData[i]["RateValue"]).ToString("0.00#####"), aFont, Brushes.Black, new RectangleF(left + Cells[4], top, Cells[5] - Cells[4]-1, height),formatRight);
				g.DrawString(pData[i]["PayerName"].ToString(), aFont, Brushes.Black, new RectangleF(left + Cells[5], top, Cells[6] - Cells[5]-1, height),format);
				g.DrawString(pData[i]["Reason"].ToString(), aFont, Brushes.Black, new RectangleF(left + Cells[6], top, Cells[7] - Cells[6]-1, height),format);
				g.DrawLine(Pens.Black, left + Cells[0], top, left + Cells[7], top); //хоризонтални линии таблица
				top+=height;

				this.iCurrentRow++;
				// The current row's height serves as the estimate for the next row. The page stops
				// once another row that tall would pass 20 units above the bottom margin.
				if(top + height > bottom-20)
				{
					// A new page is needed if rows remain or if fewer than 90 units are left for
					// the summary. Example: with bottom 1000, the last row ending at top 970 gives
					// 970 > 910, so the summary moves to the next page, where the loop draws no
					// rows.
					ppea.HasMorePages =( i< pData.Count-1) || top>bottom-90;	
					break;
				}
			}
			g.DrawLine(Pens.Black, left+Cells[0], top, left+Cells[7], top); //долна хоризонтална
			// The vertical column lines run from the header's top edge down to the bottom of the
			// last row drawn on this page.
			for(int i=0;i<Cells.Length;i++)
			{
				g.DrawLine(Pens.Black, left+Cells[i], y, left+Cells[i], top-0); //вертикални линии таблица
			}
			top+=35;
			// The summary prints only on the page that sets no further pages.
			if(!ppea.HasMorePages)
			{
				g.DrawString("Начално салдо : ", aFont, Brushes.Black, left + 20, top);
				g.DrawString("Оборот Дебит : ", aFont, Brushes.Black, left + 20, top+20);
				g.DrawString("Оборот Кредит : ", aFont, Brushes.Black, left + 20, top+40);
				g.DrawString("Крайно салдо : ", aFont, Brushes.Black, left + 20, top+60);

				Font newFont = new Font(this.PrintFont, 11,  FontStyle.Bold);

				g.DrawString(this.dBSaldo.ToString("### ### ##0.00")+" "+this.row["KeyName"].ToString(), newFont, Brushes.Black, new RectangleF(left + 120,top,150,15),formatRight);
				g.DrawString(this.dTurnDT.ToString("### ### ##0.00")+" "+this.row["KeyName"].ToString(), newFont, Brushes.Black, new RectangleF(left + 120,top+20,150,15),formatRight);
				g.DrawString(this.dTurnKT.ToString("### ### ##0.00")+" "+this.row["KeyName"].ToString(), newFont, Brushes.Black, new RectangleF(left + 120,top+40,150,15),formatRight);
				g.DrawString(this.dSaldo.ToString("### ### ##0.00")+" "+this.row["KeyName"].ToString(), newFont, Brushes.Black, new RectangleF(left + 120,top+60,150,15),formatRight);

				g.DrawString(("Дата : "+System.DateTime.Now.ToShortDateString()+"                                                              Изготвил : "), aFont, Brushes.Black, left + 65, top+85);
				newFont.Dispose();
			}
			aFont.Dispose();
			formatRight.Dispose();
			format.Dispose();
			formatMiddle.Dispose();
		}//end OnPrintPage


		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			// Printing goes ahead only if the user confirms the print dialog.
			if(this.prnDlg.ShowDialog()!=DialogResult.OK) return;
            try
            {
                this.prnDoc.PrinterSettings.PrinterName = this.prnDlg.PrinterSettings.PrinterName;
                if (this.prnDoc.PrinterSettings.IsValid == false)
                {
                    MessageBox.Show("Избраният Принтер Не е ВАЛИДЕН !", "Грешка !", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Handlers are attached only for this job and detached in the finally, also when
                // Print throws, so repeated clicks do not draw each page twice.
                this.prnDoc.PrintPage += new PrintPageEventHandler(this.OnPrintPage);
                // PrintDocument margins are in hundredths of an inch.
                this.prnDoc.DefaultPageSettings.Margins.Top = 25;
                this.prnDoc.DefaultPageSettings.Margins.Right = 10;
                this.prnDoc.DefaultPageSettings.Margins.Left = 55;
                this.prnDoc.DefaultPageSettings.Margins.Bottom = 15;
                this.prnDoc.BeginPrint += new PrintEventHandler(this.OnBeginPrint);
                // The job is named after the form caption built in Load.
                this.prnDoc.DocumentName = this.Title;
                this.prnDoc.Print();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                this.prnDoc.PrintPage -= new PrintPageEventHandler(this.OnPrintPage);
                this.prnDoc.BeginPrint -= new PrintEventHandler(this.OnBeginPrint);
            }

		}//end btnPrint_Click
	}
}
