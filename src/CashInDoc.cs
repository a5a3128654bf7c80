/*
 * A dialog that loads one cash voucher from a DataRow into text boxes, checks the edited amount,
 * number and rate, and saves them with three database functions in one transaction. The
 * constructor fills the controls, and btnSave_Click then uses a single DBService whose connection
 * is held open for the whole transaction. CashOutDoc reuses all of it and changes only the amount
 * column and the title.
 */
namespace BankDocFirm
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Data.OleDb;

	/// <summary>
	/// Edits a cash-in voucher, a row of ListCashJournalFromToDate or ListCashJournalAllFromToDate.
	/// CashOutDoc is the same dialog for a cash-out voucher.
	/// </summary>
	public class CashInDoc : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbNum;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DateTimePicker dateDoc;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbSumma;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox tbRate;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tbPayer;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox tbReason;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnExit;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Read only in the constructor and for its DocumentID when saving; the edited values are
		/// never written back into this row.
		/// </summary>
		private DataRow row;

		public CashInDoc(DataRow row) : this(row, "SummaDt", "Приходен касов ордер")
		{
		}

		/// <summary>
		/// sumColumn is the row's amount column: SummaDt for cash in, SummaKt for cash out.
		/// </summary>
		protected CashInDoc(DataRow row, string sumColumn, string title)
		{
			// This must run first, because the controls it creates are null until then.
			InitializeComponent();

			this.row = row;
			this.Text = title;
			tbNum.Text = row["DocInOutNum"].ToString();
			// Each direct cast throws InvalidCastException if the column holds DBNull or a value
			// of another type.
			dateDoc.Value = (DateTime)row["DocumentDate"];
			tbSumma.Text = ((double)row[sumColumn]).ToString("0.00");
			// The format keeps at least two and at most eight decimals: a rate of 1.95583 shows as
			// 1.95583, and a rate of 2 shows as 2.00.
			tbRate.Text = ((double)row["RateValue"]).ToString("0.00######");
			tbPayer.Text = row["PayerName"].ToString();
			tbReason.Text = row["Reason"].ToString();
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
			this.label1 = new System.Windows.Forms.Label();
			this.tbNum = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.dateDoc = new System.Windows.Forms.DateTimePicker();
			this.label3 = new System.Windows.Forms.Label();
			this.tbSumma = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbRate = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tbPayer = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tbReason = new System.Windows.Forms.TextBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Док.№";
			// 
			// tbNum
			// 
			this.tbNum.Location = new System.Drawing.Point(104, 16);
			this.tbNum.Name = "tbNum";
			this.tbNum.Size = new System.Drawing.Size(96, 20);
			this.tbNum.TabIndex = 1;
			this.tbNum.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(224, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Дата";
			// 
			// dateDoc
			// 
			this.dateDoc.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateDoc.Location = new System.Drawing.Point(272, 16);
			this.dateDoc.Name = "dateDoc";
			this.dateDoc.Size = new System.Drawing.Size(104, 20);
			this.dateDoc.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Сума";
			// 
			// tbSumma
			// 
			this.tbSumma.Location = new System.Drawing.Point(104, 48);
			this.tbSumma.Name = "tbSumma";
			this.tbSumma.Size = new System.Drawing.Size(96, 20);
			this.tbSumma.TabIndex = 5;
			this.tbSumma.Text = "";
			this.tbSumma.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(224, 48);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "Курс";
			// 
			// tbRate
			// 
			this.tbRate.Location = new System.Drawing.Point(272, 48);
			this.tbRate.Name = "tbRate";
			this.tbRate.Size = new System.Drawing.Size(104, 20);
			this.tbRate.TabIndex = 7;
			this.tbRate.Text = "";
			this.tbRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 80);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "Име на клиент";
			// 
			// tbPayer
			// 
			this.tbPayer.Location = new System.Drawing.Point(104, 80);
			this.tbPayer.MaxLength = 100;
			this.tbPayer.Name = "tbPayer";
			this.tbPayer.Size = new System.Drawing.Size(400, 20);
			this.tbPayer.TabIndex = 9;
			this.tbPayer.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(8, 112);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 16);
			this.label6.TabIndex = 10;
			this.label6.Text = "Основание";
			// 
			// tbReason
			// 
			this.tbReason.Location = new System.Drawing.Point(104, 112);
			this.tbReason.MaxLength = 200;
			this.tbReason.Name = "tbReason";
			this.tbReason.Size = new System.Drawing.Size(400, 20);
			this.tbReason.TabIndex = 11;
			this.tbReason.Text = "";
			// 
			// btnSave
			// 
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSave.Location = new System.Drawing.Point(320, 152);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(80, 30);
			this.btnSave.TabIndex = 12;
			this.btnSave.Text = "Запис";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnExit
			// 
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnExit.Location = new System.Drawing.Point(424, 152);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(80, 30);
			this.btnExit.TabIndex = 13;
			this.btnExit.Text = "Изход";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// CashInDoc
			// 
			this.AcceptButton = this.btnSave;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnExit;
			this.ClientSize = new System.Drawing.Size(520, 197);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.tbReason);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.tbPayer);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.tbRate);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.tbSumma);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.dateDoc);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbNum);
			this.Controls.Add(this.label1);
			this.Name = "CashInDoc";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Приходен касов ордер";
			this.ResumeLayout(false);

		}
		#endregion

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Checks the amount and the numbers, then in one transaction takes the old amount out of
		/// the account's turnover, writes the voucher and adds the new amount back.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			double		sum, rate;
			int			num;

			// Each field is parsed with the current culture, in order: amount, number, rate. The
			// first one that fails shows its message and leaves the dialog open, before any
			// database call is made.
			try
			{
				sum = double.Parse(tbSumma.Text);
			}
			catch
			{
				MessageBox.Show("Невалидна сума","Грешка!");
				return ;
			}
			if ( sum <= 0)
			{
				MessageBox.Show("Сумата трябва да бъде > 0","Грешка!");
				return ;
			}
			try
			{
				num = int.Parse(tbNum.Text);
			}
			catch
			{
				MessageBox.Show("Невалиден номер на документ!","Грешка!");
				return ;
			}
			try
			{
				rate = double.Parse(tbRate.Text);
			}
			catch
			{
				MessageBox.Show("Невалиден курс!","Грешка!");
				return ;
			}

			DBService	db = new DBService();
			db.Connect();
			// If this stayed true, each ExecuteSP would call Disconnect afterwards, which clears
			// the transaction and closes the connection before the next step runs.
			db.AutoCloseConnection = false;
			db.BeginTransaction();
			try
			{
				db.AddParameter("@V_ID",OleDbType.BigInt,row["DocumentID"]);
				db.ExecuteSP("CalcDownCheck");
				// Parameters pile up and are passed by position, so each call needs Reset first,
				// or it would also get the previous call's parameters.
				db.Reset();

				db.AddParameter("@V_ID",OleDbType.BigInt,row["DocumentID"]);
				db.AddParameter("@V_Num",OleDbType.BigInt,num);
				db.AddParameter("@V_Date",OleDbType.WChar,dateDoc.Value.Date.ToShortDateString());
				db.AddParameter("@V_Summa",OleDbType.Double,sum);
				db.AddParameter("@V_Rate",OleDbType.Double,rate);
				db.AddParameter("@V_Payer",OleDbType.WChar,tbPayer.Text);
				db.AddParameter("@V_Reason",OleDbType.WChar,tbReason.Text);
				// This runs after CalcDownCheck so that the old amount is still in the row when it
				// is taken out.
				db.ExecuteSP("UpdateCashDoc");
				db.Reset();

				db.AddParameter("@V_ID",OleDbType.BigInt,row["DocumentID"]);
				db.ExecuteSP("CalcUpCheck");
				db.Reset();

				db.CommitTransaction();
			}
			catch(Exception ex)
			{
				// Any failure in the three steps undoes all of them, and the dialog stays open
				// with the entered values.
				db.RollbackTransaction();
				MessageBox.Show(ex.Message);
				return ;
			}
			finally
			{
				db.AutoCloseConnection = true;
				db.Disconnect();
			}
			this.Close();
		}
	}

	/// <summary>
	/// Edits a cash-out voucher: the cash-in dialog with the amount from SummaKt.
	/// </summary>
	public class CashOutDoc : CashInDoc
	{
		public CashOutDoc(DataRow row) : base(row, "SummaKt", "Разходен касов ордер")
		{
		}
	}
}
