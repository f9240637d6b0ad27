using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// Pick list. ItemList is either "A;B;C" (each item its own value) or a SELECT whose first
	/// column is the value and second the text shown.
	/// </summary>
	public class InputComboBox : ComboBox
	{
		public InputComboBox(string ItemList)
		{
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			DataTable Items;
			if(ItemList.TrimStart().ToUpper().StartsWith("SELECT"))
			{
				Items = CommonFunction.GetDataTable(ItemList);
			}
			else
			{
				Items = new DataTable();
				Items.Columns.Add("Value");
				Items.Columns.Add("Text");
				foreach(string Item in ItemList.Split(';'))
				{
					Items.Rows.Add(Item, Item);
				}
			}
			this.DisplayMember = Items.Columns[1].ColumnName;
			this.ValueMember = Items.Columns[0].ColumnName;
			this.DataSource = Items;
		}
	}
}
