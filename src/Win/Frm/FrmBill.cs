using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// Bill screen: the header inputs and the grid GridInputName from the styles
	/// InputTextStylesCode, the operation state, and the server operations of one bill. A bill
	/// travels as one table, MainTableName, with a row for each line and the header repeated.
	/// QueryCondition names the bill shown; QueryData holds the list's rows to page through.
	/// </summary>
	public class FrmBill : FrmBase
	{
		public enum OperationEnumType
		{
			Insert = 0,
			Edit = 1,
			Browse = 2
		}

		public string InputTextStylesCode;
		public string GridInputName = "Grid";
		public string MainTableName = "MainTable";
		public string BillIDObjectCode;
		public string BillCodeObjectCode;
		public string BillIdNumberCode;
		public string CheckObjectCode;
		public string GetKyYearPeriodDateObjectCode;
		public string QueryConditionObjectCode;
		public string ServerQueryOperationObjectCode;
		public string ServerInsertOperationObjectCode;
		public string ServerUpdateOperationObjectCode;
		public string ServerDelOperationObjectCode;
		public string ServerCheckOperationObjectCode;
		public string ServerAbandonCheckOperationObjectCode;
		public bool Copy = false;
		public DataTable QueryCondition;
		public DataTable QueryData;

		public event EventHandler OperationStateChange;
		public event EventHandler InputTextTextChangedLeave;
		public event EventHandler InputComboBoxSelectedIndexChanged;
		public event GridInput.RowChangeEventHandler InputGridCellEditChange;

		private int _OperationState = (int)OperationEnumType.Browse;
		private Panel HeaderPanel;
		private GridInput Grid;
		private bool Loading = false;

		protected override void OnLoad(EventArgs e)
		{
			DataTable Styles = CommonProcess.GetInputStyles(this.InputTextStylesCode);
			this.HeaderPanel = CommonProcess.CreateInputPanel(Styles.Select("GridName IS NULL", "OrderNo"), 4);
			this.HeaderPanel.Dock = DockStyle.Top;
			this.Grid = new GridInput();
			this.Grid.Name = this.GridInputName;
			this.Grid.Dock = DockStyle.Fill;
			this.Grid.CreateColumns(Styles.Select("GridName = '" + this.GridInputName.Replace("'", "''") + "'", "OrderNo"));
			this.Grid.RowChange += new GridInput.RowChangeEventHandler(this.Grid_RowChange);
			this.Controls.Add(this.Grid);
			this.Controls.Add(this.HeaderPanel);
			this.toolBarBase.SendToBack();
			foreach(Control Input in this.HeaderPanel.Controls)
			{
				if(Input is MyInputText)
				{
					((MyInputText)Input).TextChangedLeave += new EventHandler(this.Input_TextChangedLeave);
				}
				else if(Input is InputComboBox)
				{
					((InputComboBox)Input).SelectedIndexChanged += new EventHandler(this.Input_SelectedIndexChanged);
				}
			}
			this.BillInputControlResume();
			this.OperationState = this._OperationState;
			base.OnLoad(e);
		}

		/// <summary>
		/// Insert puts every input back to its default and opens the editable ones, Edit opens
		/// them, Browse makes every input read-only. Before the form loads the state is only kept.
		/// </summary>
		public int OperationState
		{
			get
			{
				return this._OperationState;
			}
			set
			{
				this._OperationState = value;
				if(this.HeaderPanel == null)
				{
					return;
				}
				if(value == (int)OperationEnumType.Insert)
				{
					this.BillInputControlResume();
				}
				bool Browse = value == (int)OperationEnumType.Browse;
				foreach(Control Input in this.HeaderPanel.Controls)
				{
					if(Input.Tag != null)
					{
						CommonProcess.SetInputReadOnly(Input, Browse);
					}
				}
				this.Grid.AllowEditing = !Browse;
				if(this.OperationStateChange != null)
				{
					this.OperationStateChange(this, EventArgs.Empty);
				}
			}
		}

		public void BillInputControlResume()
		{
			this.Loading = true;
			foreach(Control Input in this.HeaderPanel.Controls)
			{
				if(Input.Tag != null)
				{
					CommonProcess.ResumeInput(Input);
				}
			}
			this.Grid.GridDataSource = new DataTable();
			this.Loading = false;
		}

		/// <summary>
		/// Shows the first row of Data's table MainTableName in the header, and its rows in the grid
		/// unless Reference is set (a quote has filled the grid already and fixes its lines); the
		/// grid then takes new lines again, whatever was quoted before. A copy, shown in a new bill,
		/// keeps the new bill's read-only values.
		/// </summary>
		public void BillBrowseData(DataSet Data, bool Reference)
		{
			DataTable Bill = Data.Tables[this.MainTableName];
			if(Bill == null)
			{
				return;
			}
			this.Loading = true;
			foreach(Control Input in this.HeaderPanel.Controls)
			{
				if(Input.Tag == null || Bill.Rows.Count == 0 || !Bill.Columns.Contains(Input.Name))
				{
					continue;
				}
				if(Reference || this._OperationState != (int)OperationEnumType.Insert || !(bool)((DataRow)Input.Tag)["ReadOnly"])
				{
					CommonProcess.SetInputValue(Input, Bill.Rows[0][Input.Name]);
				}
			}
			if(!Reference)
			{
				this.Grid.GridDataSource = Bill;
				this.Grid.ShowFixedRowInput = false;
				this.Grid.ShowInsert = true;
			}
			this.Loading = false;
		}

		public bool BillDataValidity()
		{
			foreach(Control Input in this.HeaderPanel.Controls)
			{
				string Message = Input.Tag == null ? null : CommonProcess.CheckInputValue(Input);
				if(Message != null)
				{
					MessageWindow.Show(Message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					Input.Focus();
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The bill as one table MainTableName: a row for each line with the header repeated, or
		/// one row with the header alone. Blank values travel as null.
		/// </summary>
		public DataSet GetBillData
		{
			get
			{
				DataTable Lines = this.Grid.GridDataSource;
				DataTable Bill = Lines.Clone();
				Bill.TableName = this.MainTableName;
				foreach(Control Input in this.HeaderPanel.Controls)
				{
					if(Input.Tag != null && !Bill.Columns.Contains(Input.Name))
					{
						Bill.Columns.Add(Input.Name);
					}
				}
				DataRow Header = Bill.NewRow();
				foreach(Control Input in this.HeaderPanel.Controls)
				{
					string Value = Input.Tag == null ? "" : CommonProcess.GetInputValue(Input);
					if(Value != "")
					{
						Header[Input.Name] = Value;
					}
				}
				for(int i = 0; i < Math.Max(this.Grid.AvailabilityDataRows, 1); i++)
				{
					DataRow Row = Bill.NewRow();
					Row.ItemArray = Header.ItemArray;
					foreach(DataColumn Column in Lines.Columns)
					{
						if(i < this.Grid.AvailabilityDataRows && this.Grid[i + this.Grid.Rows.Fixed, Column.ColumnName] != null)
						{
							Row[Column.ColumnName] = this.Grid[i + this.Grid.Rows.Fixed, Column.ColumnName];
						}
					}
					Bill.Rows.Add(Row);
				}
				DataSet Data = new DataSet();
				Data.Tables.Add(Bill);
				return Data;
			}
		}

		public bool QueryOperation(string ObjectCode, out DataSet Result)
		{
			return this.CheckOperation(ObjectCode, this.QueryCondition, out Result);
		}

		/// <summary>
		/// After a save QueryCondition names the saved bill.
		/// </summary>
		public bool SaveOperation(string ObjectCode, DataSet Data, out DataSet Result)
		{
			if(!CommonFunction.ServerOperation(ObjectCode, Data, out Result))
			{
				return false;
			}
			this.QueryCondition = CommonProcess.NewCondition(this.QueryConditionObjectCode, this.FindControl(this.QueryConditionObjectCode).Text);
			return true;
		}

		/// <summary>
		/// After a delete the bill leaves QueryData, and QueryCondition names the bill that took
		/// its place there, the one before it when it was the last, or null when none is left.
		/// </summary>
		public bool DeleteOperation(string ObjectCode, out DataSet Result)
		{
			if(!this.CheckOperation(ObjectCode, this.QueryCondition, out Result))
			{
				return false;
			}
			int Index = this.QueryDataIndex();
			this.QueryCondition = null;
			if(Index >= 0)
			{
				this.QueryData.Rows.RemoveAt(Index);
				if(!this.MoveTo(Index))
				{
					this.MoveTo(Index - 1);
				}
			}
			return true;
		}

		public bool CheckOperation(string ObjectCode, DataTable Condition, out DataSet Result)
		{
			DataSet Input = new DataSet();
			if(Condition != null)
			{
				Input.Tables.Add(Condition.Copy());
			}
			return CommonFunction.ServerOperation(ObjectCode, Input, out Result);
		}

		public bool HeadPage()
		{
			return this.MoveTo(0);
		}

		public bool EndPage()
		{
			return this.QueryData != null && this.MoveTo(this.QueryData.Rows.Count - 1);
		}

		public bool TopPage()
		{
			int Index = this.QueryDataIndex();
			return Index > 0 && this.MoveTo(Index - 1);
		}

		public bool DownPage()
		{
			int Index = this.QueryDataIndex();
			return Index >= 0 && this.MoveTo(Index + 1);
		}

		/// <summary>
		/// Where the bill that QueryCondition names stands in QueryData, or -1.
		/// </summary>
		private int QueryDataIndex()
		{
			if(this.QueryData == null || this.QueryCondition == null)
			{
				return -1;
			}
			DataRow[] Condition = this.QueryCondition.Select("Name = '" + this.QueryConditionObjectCode + "'");
			for(int i = 0; Condition.Length > 0 && i < this.QueryData.Rows.Count; i++)
			{
				if(this.QueryData.Rows[i][this.QueryConditionObjectCode].ToString() == Condition[0]["Value"].ToString())
				{
					return i;
				}
			}
			return -1;
		}

		private bool MoveTo(int Index)
		{
			if(this.QueryData == null || Index < 0 || Index >= this.QueryData.Rows.Count)
			{
				return false;
			}
			this.QueryCondition = CommonProcess.NewCondition(this.QueryConditionObjectCode, this.QueryData.Rows[Index][this.QueryConditionObjectCode].ToString());
			return true;
		}

		/// <summary>
		/// A new bill's ID and code from the database: the code is CodePrefix, the year and month
		/// of BillDate and a number counted per company, number code and month. Preview only looks
		/// at the next number without taking it.
		/// </summary>
		public bool GetBillIdCode(string CompanyID, string NumberCode, string BillDate, string CodePrefix, bool Preview, out string BillID, out string BillCode)
		{
			DataTable Result = CommonFunction.GetDataTable("SELECT * FROM \"GetBillIdCode\"(@p0::int, @p1, @p2::date, @p3, @p4)", CompanyID, NumberCode, BillDate, CodePrefix, Preview);
			BillID = Result.Rows[0]["BillID"].ToString();
			BillCode = Result.Rows[0]["BillCode"].ToString();
			return true;
		}

		private void Input_TextChangedLeave(object sender, EventArgs e)
		{
			if(this.InputTextTextChangedLeave != null)
			{
				this.InputTextTextChangedLeave(sender, e);
			}
		}

		private void Input_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(!this.Loading && this.InputComboBoxSelectedIndexChanged != null)
			{
				this.InputComboBoxSelectedIndexChanged(sender, e);
			}
		}

		private void Grid_RowChange(object sender, GridInput.RowChangeEventArgs e)
		{
			if(this.InputGridCellEditChange != null)
			{
				this.InputGridCellEditChange(sender, e);
			}
		}
	}
}
