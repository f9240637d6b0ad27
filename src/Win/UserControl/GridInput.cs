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
	/// value reads as null.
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
					DataTable Data = this.Owner.Data;
					while(Data.Rows.Count < value - this.Fixed)
					{
						Data.Rows.Add(Data.NewRow());
					}
					while(Data.Rows.Count > Math.Max(value - this.Fixed, 0))
					{
						Data.Rows.RemoveAt(Data.Rows.Count - 1);
					}
					this.Owner.Rebind();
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
		private DataTable Data = new DataTable();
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
			this.Grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
			this.Grid.CellValueChanged += new DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			this.Grid.DoubleClick += new EventHandler(this.Grid_DoubleClick);
			this.SumLabel.Dock = DockStyle.Bottom;
			this.SumLabel.Height = 20;
			this.SumLabel.Visible = false;
			this.Controls.Add(this.Grid);
			this.Controls.Add(this.SumLabel);
			this.Rebind();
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
				this.Data.Columns.Add(Name);
				DataGridViewTextBoxColumn Column = new DataGridViewTextBoxColumn();
				Column.Name = Name;
				Column.DataPropertyName = Name;
				Column.HeaderText = Style["Caption"].ToString();
				Column.Visible = Style["Kind"].ToString() != "hidden";
				Column.ReadOnly = (bool)Style["ReadOnly"];
				this.Grid.Columns.Add(Column);
			}
			this.Rebind();
		}

		/// <summary>
		/// Binds the grid to a new view of its table, so that it shows rows added by code (with the
		/// new-row line on, Mono's grid does not) and drops the blank row that Mono's grid adds to
		/// the old view when its cursor stands on the new-row line.
		/// </summary>
		private void Rebind()
		{
			this.Grid.DataSource = new DataView(this.Data);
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
				DataRowView View = ((DataView)this.Grid.DataSource)[Row - this.Rows.Fixed];
				if(View[ColumnName] == DBNull.Value || View[ColumnName].ToString() == "")
				{
					return null;
				}
				return View[ColumnName];
			}
			set
			{
				DataRowView View = ((DataView)this.Grid.DataSource)[Row - this.Rows.Fixed];
				bool InCodeChange = this.CodeChange;
				this.CodeChange = true;
				View[ColumnName] = value == null ? DBNull.Value : value;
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
				return ((DataView)this.Grid.DataSource).Count;
			}
		}

		/// <summary>
		/// Setting it loads the grid's columns from the given table's rows; rows without any value
		/// in the grid's columns are left out.
		/// </summary>
		public DataTable GridDataSource
		{
			get
			{
				this.Grid.EndEdit();
				return this.Data;
			}
			set
			{
				this.CodeChange = true;
				this.Data.Rows.Clear();
				foreach(DataRow Source in value.Rows)
				{
					DataRow Line = this.Data.NewRow();
					bool HasValue = false;
					foreach(DataColumn Column in this.Data.Columns)
					{
						if(value.Columns.Contains(Column.ColumnName) && Source[Column.ColumnName].ToString() != "")
						{
							Line[Column.ColumnName] = Source[Column.ColumnName].ToString();
							HasValue = true;
						}
					}
					if(HasValue)
					{
						this.Data.Rows.Add(Line);
					}
				}
				this.Rebind();
				this.CodeChange = false;
			}
		}

		/// <summary>
		/// Shows under the grid the total of each money column.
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
			if(this.Grid.AllowUserToAddRows != AddRows)
			{
				this.Grid.AllowUserToAddRows = AddRows;
				this.Rebind();
			}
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
