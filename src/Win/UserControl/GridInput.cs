using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// Grid of the lines of a bill or of a list, its columns from the styles of one grid. Row
	/// numbers count the fixed header row: the first data row is Rows.Fixed. A cell without a
	/// value reads as null. The lines are held by the grid itself (Mono's grid bound to a table
	/// adds a blank row and then refuses to edit the next new line).
	/// </summary>
	public class GridInput : System.Windows.Forms.Panel, ISupportInitialize
	{
		public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

		public class RowChangeEventArgs : EventArgs
		{
			private int _Row;
			private string _ColumnName;

			public RowChangeEventArgs(int Row, string ColumnName)
			{
				this._Row = Row;
				this._ColumnName = ColumnName;
			}

			public int Row
			{
				get
				{
					return this._Row;
				}
			}

			public string ColumnName
			{
				get
				{
					return this._ColumnName;
				}
			}
		}

		public class GridRows
		{
			private GridInput Owner;
			public int Fixed = 1;

			public GridRows(GridInput Owner)
			{
				this.Owner = Owner;
			}

			/// <summary>
			/// The fixed rows and the data rows; setting it adds blank rows or drops the last ones.
			/// </summary>
			public int Count
			{
				get
				{
					return this.Fixed + this.Owner.AvailabilityDataRows;
				}
				set
				{
					this.Owner.BlankRows = value - this.Fixed;
					while(this.Owner.Grid.Columns.Count > 0 && this.Owner.AvailabilityDataRows < value - this.Fixed)
					{
						this.Owner.Grid.Rows.Add();
					}
					while(this.Owner.AvailabilityDataRows > Math.Max(value - this.Fixed, 0))
					{
						this.Owner.Grid.Rows.RemoveAt(this.Owner.AvailabilityDataRows - 1);
					}
				}
			}
		}

		/// <summary>
		/// Raised after a user's edit of a cell; not for writes made by code.
		/// </summary>
		public event RowChangeEventHandler RowChange;

		public GridRows Rows;
		private DataGridView Grid = new DataGridView();
		private Label SumLabel = new Label();
		/// <summary>
		/// The data rows last asked for through Rows.Count, added once the columns exist.
		/// </summary>
		private int BlankRows = 0;
		private DataRow[] Styles = new DataRow[0];
		private bool _AllowEditing = true;
		private bool _ShowInsert = true;
		private bool _ShowFixedRowInput = false;
		private bool CodeChange = false;
		public bool ReferenceDataOperation = false;

		public GridInput()
		{
			this.Rows = new GridRows(this);
			this.Grid.Dock = DockStyle.Fill;
			this.Grid.AutoGenerateColumns = false;
			this.Grid.CellValueChanged += new DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			this.Grid.DoubleClick += new EventHandler(this.Grid_DoubleClick);
			this.SumLabel.Dock = DockStyle.Bottom;
			this.SumLabel.Height = 20;
			this.SumLabel.Visible = false;
			this.Controls.Add(this.Grid);
			this.Controls.Add(this.SumLabel);
			this.ApplyEditState();
		}

		/// <summary>
		/// Makes one column for each style row: hidden ones invisible, read-only ones not editable.
		/// </summary>
		public void CreateColumns(DataRow[] Styles)
		{
			this.Styles = Styles;
			foreach(DataRow Style in Styles)
			{
				string Name = Style["ControlName"].ToString();
				DataGridViewTextBoxColumn Column = new DataGridViewTextBoxColumn();
				Column.Name = Name;
				Column.HeaderText = Style["Caption"].ToString();
				Column.Visible = Style["Kind"].ToString() != "hidden";
				Column.ReadOnly = (bool)Style["ReadOnly"];
				this.Grid.Columns.Add(Column);
			}
			this.Rows.Count = this.Rows.Fixed + this.BlankRows;
		}

		public int Row
		{
			get
			{
				return this.Grid.CurrentCellAddress.Y < 0 ? this.Rows.Fixed - 1 : this.Grid.CurrentCellAddress.Y + this.Rows.Fixed;
			}
			set
			{
				int Column = Math.Max(this.Grid.CurrentCellAddress.X, 0);
				while(Column < this.Grid.Columns.Count && !this.Grid.Columns[Column].Visible)
				{
					Column++;
				}
				this.Grid.CurrentCell = this.Grid[Column, value - this.Rows.Fixed];
			}
		}

		public object this[int Row, string ColumnName]
		{
			get
			{
				object Value = this.Grid.Rows[Row - this.Rows.Fixed].Cells[ColumnName].Value;
				if(Value == null || Value == DBNull.Value || Value.ToString() == "")
				{
					return null;
				}
				return Value.ToString();
			}
			set
			{
				bool InCodeChange = this.CodeChange;
				this.CodeChange = true;
				this.Grid.Rows[Row - this.Rows.Fixed].Cells[ColumnName].Value = value == null ? null : value.ToString();
				this.CodeChange = InCodeChange;
			}
		}

		/// <summary>
		/// The rows that hold data (a new line once the user has begun it), without the blank line
		/// offered for a new one.
		/// </summary>
		public int AvailabilityDataRows
		{
			get
			{
				return this.Grid.Rows.Count - (this.Grid.NewRowIndex < 0 ? 0 : 1);
			}
		}

		/// <summary>
		/// The data rows as a table of the grid's columns. Setting it loads the grid's columns from
		/// the given table's rows, leaving out rows without any value in them, and hides the totals.
		/// </summary>
		public DataTable GridDataSource
		{
			get
			{
				this.Grid.EndEdit();
				DataTable Data = new DataTable();
				foreach(DataGridViewColumn Column in this.Grid.Columns)
				{
					Data.Columns.Add(Column.Name);
				}
				for(int i = this.Rows.Fixed; i < this.Rows.Count; i++)
				{
					DataRow Line = Data.NewRow();
					foreach(DataColumn Column in Data.Columns)
					{
						Line[Column.ColumnName] = this[i, Column.ColumnName];
					}
					Data.Rows.Add(Line);
				}
				return Data;
			}
			set
			{
				this.CodeChange = true;
				this.Grid.Rows.Clear();
				foreach(DataRow Source in value.Rows)
				{
					object[] Line = new object[this.Grid.Columns.Count];
					bool HasValue = false;
					foreach(DataGridViewColumn Column in this.Grid.Columns)
					{
						if(value.Columns.Contains(Column.Name) && Source[Column.Name].ToString() != "")
						{
							Line[Column.Index] = Source[Column.Name].ToString();
							HasValue = true;
						}
					}
					if(HasValue)
					{
						this.Grid.Rows.Add(Line);
					}
				}
				this.SumLabel.Visible = false;
				this.CodeChange = false;
			}
		}

		/// <summary>
		/// Shows under the grid the total of each money column; a user's edit then updates it.
		/// </summary>
		public void SumOperation()
		{
			string Total = "合计";
			foreach(DataRow Style in this.Styles)
			{
				if(Style["Kind"].ToString() == "money")
				{
					decimal Sum = 0;
					for(int i = this.Rows.Fixed; i < this.AvailabilityDataRows + this.Rows.Fixed; i++)
					{
						if(this[i, Style["ControlName"].ToString()] != null)
						{
							Sum += decimal.Parse(this[i, Style["ControlName"].ToString()].ToString());
						}
					}
					Total += "    " + Style["Caption"].ToString() + ": " + Sum.ToString("#,##0.00");
				}
			}
			this.SumLabel.Text = Total;
			this.SumLabel.Visible = true;
		}

		public bool AllowEditing
		{
			get
			{
				return this._AllowEditing;
			}
			set
			{
				this._AllowEditing = value;
				this.ApplyEditState();
			}
		}

		/// <summary>
		/// Offers a trailing blank line for a new row.
		/// </summary>
		public bool ShowInsert
		{
			get
			{
				return this._ShowInsert;
			}
			set
			{
				this._ShowInsert = value;
				this.ApplyEditState();
			}
		}

		/// <summary>
		/// Keeps the rows as they are: none can be added or deleted.
		/// </summary>
		public bool ShowFixedRowInput
		{
			get
			{
				return this._ShowFixedRowInput;
			}
			set
			{
				this._ShowFixedRowInput = value;
				this.ApplyEditState();
			}
		}

		private void ApplyEditState()
		{
			this.Grid.ReadOnly = !this._AllowEditing;
			bool AddRows = this._AllowEditing && this._ShowInsert && !this._ShowFixedRowInput;
			if(!AddRows && this.Grid.CurrentCellAddress.Y == this.Grid.NewRowIndex)
			{
				// Mono's grid never offers a new line again once it is taken away under the cursor.
				this.Grid.CurrentCell = null;
			}
			this.Grid.AllowUserToAddRows = AddRows;
			this.Grid.AllowUserToDeleteRows = this._AllowEditing && !this._ShowFixedRowInput;
			foreach(DataRow Style in this.Styles)
			{
				this.Grid.Columns[Style["ControlName"].ToString()].ReadOnly = !this._AllowEditing || (bool)Style["ReadOnly"];
			}
		}

		private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if(this.CodeChange || this.ReferenceDataOperation || e.RowIndex < 0 || this.RowChange == null)
			{
				return;
			}
			this.CodeChange = true;
			try
			{
				this.RowChange(this, new RowChangeEventArgs(e.RowIndex + this.Rows.Fixed, this.Grid.Columns[e.ColumnIndex].Name));
				if(this.SumLabel.Visible)
				{
					this.SumOperation();
				}
			}
			finally
			{
				this.CodeChange = false;
			}
		}

		private void Grid_DoubleClick(object sender, EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		public void BeginInit()
		{
			((ISupportInitialize)this.Grid).BeginInit();
		}

		public void EndInit()
		{
			((ISupportInitialize)this.Grid).EndInit();
		}
	}
}
