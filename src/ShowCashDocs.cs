/*
 * Lists the cash orders for a date range in a read-only grid, lets the user narrow them to one
 * account with a combo box, and shows that account's debit and credit turnover. The constructor
 * loads the account list. Load fetches the journal for the period, styles the grid and binds it to
 * the table's DefaultView. CheckChanged sets a RowFilter on that same view, and RecalcSum then
 * sums only the rows it leaves visible. The edit and delete handlers work on the current grid row,
 * then reload everything and restore the account selection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;


namespace BankDocFirm {
	public class ShowCashDocs : System.Windows.Forms.Form {

		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DataGrid dataGrid;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private DateTime bDate, eDate;
		private DBService db;
		private System.Data.DataSet ds;
		private System.Data.DataSet dsChecks;
		private System.Windows.Forms.Label lblTotalDT;
		/// <summary>
		/// Debit and credit turnover over the rows currently visible in the filtered view;
		/// RecalcSum resets and rebuilds them on each call.
		/// </summary>
		private double dSummaDt, dSummaKt;
		private System.Windows.Forms.Label lblDT;
		private System.Windows.Forms.Label lblKT;
		private System.Windows.Forms.Label lblCurrency;
		private System.Windows.Forms.ComboBox cbCheck;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Label lblTotalKT;
		/// <summary>
		/// RowFilter expression for the journal view; an empty string shows every row.
		/// </summary>
		private string strFilter="";

		public ShowCashDocs(DateTime bd, DateTime ed) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			bDate = bd; eDate = ed;
			this.Text = "Издадени Касови Ордери за периода от "+
				bd.Date.ToShortDateString()+" до "+
				ed.Date.ToShortDateString();
			db = new DBService();
			dsChecks = db.ExecuteSPDataSet("ListCashChecks");
			// Adds a row with ID 0 that CheckChanged treats as "no account filter", so the combo
			// offers an unfiltered choice next to the real accounts.
			DataRow R = dsChecks.Tables[0].NewRow();
			R["ID"]=0;
			R["CheckName"]=" Всички сметки";
			dsChecks.Tables[0].Rows.Add(R);
			dsChecks.Tables[0].DefaultView.Sort="CheckName ASC";
			// The combo is bound to the sorted DefaultView, so SelectedIndex counts positions in
			// sorted order; CurrentRow(ComboBox) relies on that.
			cbCheck.DataSource=dsChecks.Tables[0].DefaultView;
			cbCheck.DisplayMember="CheckName";
			cbCheck.ValueMember="ID";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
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
		private void InitializeComponent() {
			this.lblTotalDT = new System.Windows.Forms.Label();
			this.lblDT = new System.Windows.Forms.Label();
			this.btnExit = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.cbCheck = new System.Windows.Forms.ComboBox();
			this.lblCurrency = new System.Windows.Forms.Label();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.lblTotalKT = new System.Windows.Forms.Label();
			this.lblKT = new System.Windows.Forms.Label();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTotalDT
			// 
			this.lblTotalDT.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.lblTotalDT.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTotalDT.Location = new System.Drawing.Point(560, 264);
			this.lblTotalDT.Name = "lblTotalDT";
			this.lblTotalDT.Size = new System.Drawing.Size(108, 16);
			this.lblTotalDT.TabIndex = 5;
			this.lblTotalDT.Visible = false;
			// 
			// lblDT
			// 
			this.lblDT.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.lblDT.Location = new System.Drawing.Point(480, 264);
			this.lblDT.Name = "lblDT";
			this.lblDT.Size = new System.Drawing.Size(64, 15);
			this.lblDT.TabIndex = 3;
			this.lblDT.Text = "Оборот Дт";
			this.lblDT.Visible = false;
			// 
			// btnExit
			// 
			this.btnExit.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnExit.Location = new System.Drawing.Point(704, 305);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(80, 30);
			this.btnExit.TabIndex = 11;
			this.btnExit.Text = "Изход";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.label2.Location = new System.Drawing.Point(16, 266);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "Сметка";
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
			this.dataGrid.Location = new System.Drawing.Point(8, 9);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new System.Drawing.Size(784, 248);
			this.dataGrid.TabIndex = 0;
			// 
			// cbCheck
			// 
			this.cbCheck.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.cbCheck.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCheck.Location = new System.Drawing.Point(88, 264);
			this.cbCheck.Name = "cbCheck";
			this.cbCheck.Size = new System.Drawing.Size(312, 21);
			this.cbCheck.TabIndex = 2;
			this.cbCheck.SelectedValueChanged += new System.EventHandler(this.CheckChanged);
			// 
			// lblCurrency
			// 
			this.lblCurrency.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.lblCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblCurrency.Location = new System.Drawing.Point(416, 266);
			this.lblCurrency.Name = "lblCurrency";
			this.lblCurrency.Size = new System.Drawing.Size(40, 16);
			this.lblCurrency.TabIndex = 4;
			this.lblCurrency.Text = "USD";
			this.lblCurrency.Visible = false;
			// 
			// btnDel
			// 
			this.btnDel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btnDel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDel.Location = new System.Drawing.Point(120, 304);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(80, 30);
			this.btnDel.TabIndex = 10;
			this.btnDel.Text = "Изтрий";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.btnEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnEdit.Location = new System.Drawing.Point(16, 304);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(80, 30);
			this.btnEdit.TabIndex = 9;
			this.btnEdit.Text = "Редактирай";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// lblTotalKT
			// 
			this.lblTotalKT.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.lblTotalKT.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.lblTotalKT.Location = new System.Drawing.Point(560, 296);
			this.lblTotalKT.Name = "lblTotalKT";
			this.lblTotalKT.Size = new System.Drawing.Size(108, 16);
			this.lblTotalKT.TabIndex = 12;
			this.lblTotalKT.Visible = false;
			// 
			// lblKT
			// 
			this.lblKT.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.lblKT.Location = new System.Drawing.Point(480, 296);
			this.lblKT.Name = "lblKT";
			this.lblKT.Size = new System.Drawing.Size(64, 15);
			this.lblKT.TabIndex = 14;
			this.lblKT.Text = "Оборот Кт";
			this.lblKT.Visible = false;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItem1});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Експорт в MS Excel";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// ShowCashDocs
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(800, 349);
			this.Controls.Add(this.lblKT);
			this.Controls.Add(this.lblTotalKT);
			this.Controls.Add(this.btnDel);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.lblCurrency);
			this.Controls.Add(this.lblTotalDT);
			this.Controls.Add(this.lblDT);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.cbCheck);
			this.Name = "ShowCashDocs";
			this.Text = "ShowCashDocs";
			this.Load += new System.EventHandler(this.ShowCashDocs_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Also called with null arguments by the edit and delete handlers to reload the data after
		/// a change. Only the date part of each bound is sent, as a short-date string.
		/// </summary>
		private void ShowCashDocs_Load(object sender, System.EventArgs e) {
			db=new DBService();
			db.AddParameter("@BeginDate",OleDbType.WChar,bDate.Date.ToShortDateString());
			db.AddParameter("@EndDate",OleDbType.WChar,eDate.Date.ToShortDateString());
			ds=db.ExecuteSPDataSet("ListCashJournalAllFromToDate");
			db.Reset();
			// Each call adds a new table style. The reload paths clear TableStyles first, because
			// the grid rejects a second style with the same mapping name.
			FormatDataGrid();
			ds.Tables[0].DefaultView.AllowEdit=false;
			ds.Tables[0].DefaultView.AllowNew=false;
			// Binding the DefaultView means the RowFilter set in CheckChanged and the sums in
			// RecalcSum both cover exactly the rows the grid shows.
			dataGrid.DataSource=ds.Tables[0].DefaultView;
			RecalcSum();
		}

		/// <summary>
		/// Reads the grid's current row through its CurrencyManager; the cast assumes the grid is
		/// bound to a DataView.
		/// </summary>
		public static DataRow CurrentRow( DataGrid aGrid) {
			CurrencyManager cm =
				(CurrencyManager)aGrid.BindingContext[aGrid.DataSource,
				aGrid.DataMember];
			DataRowView drv = (DataRowView)cm.Current;
			return drv.Row;
		}

		public static DataRow CurrentRow(ComboBox cb) {
			CurrencyManager cm =
				(CurrencyManager)cb.BindingContext[cb.DataSource];
			// Moves the manager to the combo's selected index before reading Current, so the
			// returned row is the selected entry in sorted view order.
			cm.Position = cb.SelectedIndex;
			DataRowView drv = (DataRowView)cm.Current;
			return drv.Row;
		}

		/// <summary>
		/// Iterates dv.Count, so rows hidden by the filter are skipped. For example, visible rows
		/// with SummaDt 100.5 and 20 give dSummaDt 120.5. The (double) unboxing requires both
		/// columns to hold doubles; any other type or DBNull throws.
		/// </summary>
		private void RecalcSum() {
			DataView dv = ds.Tables[0].DefaultView;
			dSummaDt=0; dSummaKt=0;
			for (int i=0; i<dv.Count; i++) {
				dSummaDt+=(double)dv[i]["SummaDt"];
				dSummaKt+=(double)dv[i]["SummaKt"];
			}
			lblTotalDT.Text=dSummaDt.ToString("### ### ##0.00");
			lblTotalKT.Text=dSummaKt.ToString("### ### ##0.00");
		}

		/// <summary>
		/// Builds the column layout. It applies only if the bound table is named "Table", matching
		/// MappingName.
		/// </summary>
		protected void FormatDataGrid()
		{
			// Define the table style.
			DataGridTableStyle dg_style1 = new DataGridTableStyle();
			dg_style1.MappingName = "Table";
			dg_style1.AlternatingBackColor = Color.Aquamarine;

			// Define the account column.
			DataGridColumnStyle sts_Column = new DataGridTextBoxColumn();
			sts_Column.MappingName = "CheckName";
			sts_Column.HeaderText = "Име на сметка";
			sts_Column.Width = 240;
			dg_style1.GridColumnStyles.Add(sts_Column);

			// Define the kind column.
			DataGridColumnStyle so_Column = new DataGridTextBoxColumn();
			so_Column.MappingName = "KindOper";
			so_Column.HeaderText = "Вид";
			so_Column.Width = 50;
			dg_style1.GridColumnStyles.Add(so_Column);

			// Define the Summa column.
			DataGridColumnStyle sum_Column = new DataGridRightTextBoxColumn();
			sum_Column.MappingName = "SummaTurn";
			((DataGridRightTextBoxColumn)sum_Column).Format = "0.00";
			sum_Column.HeaderText = "Сума";
			sum_Column.Width = 80;
			dg_style1.GridColumnStyles.Add(sum_Column);

			// Define the currency column.
			DataGridColumnStyle vo_Column = new DataGridTextBoxColumn();
			vo_Column.MappingName = "KeyName";
			vo_Column.HeaderText = "Валута";
			vo_Column.Width = 50;
			dg_style1.GridColumnStyles.Add(vo_Column);

			// Define the DocInOutNum column.
			DataGridColumnStyle pdn_Column = new DataGridRightTextBoxColumn();
			pdn_Column.MappingName = "DocInOutNum";
			pdn_Column.HeaderText = "Док.№";
			pdn_Column.Width = 60;
			dg_style1.GridColumnStyles.Add(pdn_Column);

			// Define the DocumentDate column.
			DataGridColumnStyle dpdn_Column = new DataGridTextBoxColumn();
			dpdn_Column.MappingName = "DocumentDate";
			dpdn_Column.HeaderText = "от дата";
			dpdn_Column.Width = 65;
			dg_style1.GridColumnStyles.Add(dpdn_Column);

			// Define the Payer column.
			DataGridColumnStyle p_Column = new DataGridTextBoxColumn();
			p_Column.MappingName = "PayerName";
			p_Column.HeaderText = "Име на Клиент";
			p_Column.Width = 220;
			dg_style1.GridColumnStyles.Add(p_Column);

			// Define the Reason column.
			DataGridColumnStyle rs_Column = new DataGridTextBoxColumn();
			rs_Column.MappingName = "Reason";
			rs_Column.HeaderText = "Основание";
			rs_Column.Width = 200;
			// Shows empty cells instead of the grid's default null text when Reason is null.
			rs_Column.NullText = "";
			dg_style1.GridColumnStyles.Add(rs_Column);

			// Define the FirmName column.
			DataGridColumnStyle frn_Column = new DataGridTextBoxColumn();
			frn_Column.MappingName = "FirmName";
			frn_Column.HeaderText = "Име на фирма";
			frn_Column.Width = 240;
			frn_Column.NullText = "";
			dg_style1.GridColumnStyles.Add(frn_Column);

			// Define the SummaDt column.
			DataGridColumnStyle sd_Column = new DataGridRightTextBoxColumn();
			sd_Column.MappingName = "SummaDt";
			((DataGridRightTextBoxColumn)sd_Column).Format = "0.00";
			sd_Column.HeaderText = "Оборот Дт";
			sd_Column.Width = 80;
			dg_style1.GridColumnStyles.Add(sd_Column);

			// Define the SummaKt column.
			DataGridColumnStyle sk_Column = new DataGridRightTextBoxColumn();
			sk_Column.MappingName = "SummaKt";
			((DataGridRightTextBoxColumn)sk_Column).Format = "0.00";
			sk_Column.HeaderText = "Оборот Кт";
			sk_Column.Width = 80;
			dg_style1.GridColumnStyles.Add(sk_Column);

			// Define the RateValue column.
			DataGridColumnStyle rv_Column = new DataGridRightTextBoxColumn();
			rv_Column.MappingName = "RateValue";
			((DataGridRightTextBoxColumn)rv_Column).Format = "0.00######";
			rv_Column.HeaderText = "Курс";
			rv_Column.Width = 80;
			dg_style1.GridColumnStyles.Add(rv_Column);

			dataGrid.TableStyles.Add(dg_style1);

			dataGrid.CaptionVisible=false;
		}

		private void CheckChanged(object sender, System.EventArgs e) {
			ComboBox cb = (ComboBox)sender;
			// Created is false while the constructor assigns the data source, so selection events
			// raised before the form exists are ignored.
			if (cb.Created) {
				// ID 0 is the "all accounts" row. Any other ID builds a filter such as "CheckID=5"
				// and shows the totals together with that account's currency from KeyName.
				if ((int)cb.SelectedValue!=0) {
					strFilter = "CheckID="+cb.SelectedValue;
					lblCurrency.Visible=true;
					lblDT.Visible=true;
					lblKT.Visible=true;
					lblTotalDT.Visible=true;
					lblTotalKT.Visible=true;
					DataRow drv=CurrentRow(cbCheck);
					lblCurrency.Text=drv["KeyName"].ToString();
				} else {
					strFilter = "";
					lblCurrency.Visible=false;
					lblDT.Visible=false;
					lblKT.Visible=false;
					lblTotalDT.Visible=false;
					lblTotalKT.Visible=false;
				}
				try {
					ds.Tables[0].DefaultView.RowFilter=strFilter;
				}
				catch {}
				// Recomputed after the filter changes so the totals match the rows now shown.
				RecalcSum();
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e) {
			ExcelExport ee = new ExcelExport(dataGrid);
			ee.Export();
		}

		/// <summary>
		/// Opens the current row in the cash-in or cash-out dialog, chosen by its TypeOperation
		/// byte. Any value other than CASHIN opens CashOutDoc.
		/// </summary>
		private void btnEdit_Click(object sender, System.EventArgs e) {
			try {
				// The selected account is saved before the reload so it can be selected again
				// afterwards.
				int editCheckID = (int)cbCheck.SelectedValue;
				DataRow dr=CurrentRow(dataGrid);
				if ((byte)dr["TypeOperation"]==(byte)TypeOperations.CASHIN) {
					CashInDoc d =new CashInDoc(dr);
					d.ShowDialog();
				}
				else {
					CashOutDoc d =new CashOutDoc(dr);
					d.ShowDialog();
				}
				dataGrid.TableStyles.Clear();
				ShowCashDocs_Load(null,null);
				// Reapplies the filter to the freshly loaded view. Setting SelectedValue next
				// raises the event only if the value actually changes, so this call is needed when
				// the same account stays selected.
				CheckChanged(cbCheck,null);
				cbCheck.SelectedValue=editCheckID;
				// Clears any dialog result so this form stays open when it is shown modally.
				DialogResult = DialogResult.None;
			}
			catch {}
		}

		/// <summary>
		/// Runs CalcDownCheck and then DeleteCashDoc for the document on one connection inside a
		/// single transaction. AutoCloseConnection is off so the connection stays open between the
		/// two calls. Any failure rolls both back and shows the message; the finally block restores
		/// the setting and disconnects.
		/// </summary>
		private void btnDel_Click(object sender, System.EventArgs e) {
			try {
				int editCheckID = (int)cbCheck.SelectedValue;
				DataRow dr=CurrentRow(dataGrid);
				db = new DBService();
				db.Connect();
				db.AutoCloseConnection=false;
				db.BeginTransaction();
				try {
					// dr was taken from the old ds before it is overwritten here, and the row
					// keeps its values. ds itself is reloaded by ShowCashDocs_Load below.
					db.AddParameter("@V_ID",OleDbType.BigInt,(int)dr["DocumentID"]);
					ds = db.ExecuteSPDataSet("CalcDownCheck");
					db.Reset();

					db.AddParameter("@V_ID",OleDbType.BigInt,(int)dr["DocumentID"]);
					ds = db.ExecuteSPDataSet("DeleteCashDoc");
					db.Reset();

					db.CommitTransaction();
				}
				catch (Exception ex) {
					db.RollbackTransaction();
					MessageBox.Show(ex.Message);
				}
				finally {
					db.AutoCloseConnection=true;
					db.Disconnect();
				}
				dataGrid.TableStyles.Clear();
				ShowCashDocs_Load(null,null);
				CheckChanged(cbCheck,null);
				cbCheck.SelectedValue=editCheckID;
				DialogResult = DialogResult.None;
			}
			catch {}
		}
	}
}
