/*
 * A pick dialog that fills its list when shown and hands one chosen row's data back to the form
 * that opened it. Loading runs QueryOperation after the base form has loaded. 确定 and a
 * double-click on the grid both go through SelectOperation. That method builds a condition from
 * the current row, runs the server operation and, only when that succeeds, stores the result and
 * closes. The opener then reads SelectData.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// Pick dialog for a quote: lists what ServerQueryOperationObjectCode returns; 确定 or a
	/// double-click sends the picked row's BrowseQueryConditionColumnsCode to
	/// ServerSelectOperationObjectCode, whose one table becomes SelectData, named GridName.
	/// SelectData stays null when nothing is picked.
	/// </summary>
	public class FrmReferDsc : FrmList
	{
		public string ServerSelectOperationObjectCode;
		public string GridName;
		public DataSet SelectData;

		public FrmReferDsc()
		{
			ToolBarButton OkButton = new ToolBarButton("确定");
			OkButton.Tag = "OkButton";
			OkButton.ToolTipText = "引用当前选中的单据";
			ToolBarButton ExitButton = new ToolBarButton("退出");
			ExitButton.Tag = "ExitButton";
			this.toolBarBase.Buttons.AddRange(new ToolBarButton[] {OkButton, ExitButton});
			this.toolBarBase.ButtonClick += new ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			this.gridQuery1.DoubleClick += new EventHandler(this.gridQuery1_DoubleClick);
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.Width = 640;
			this.Height = 400;
			// Starts with an empty condition from CommonProcess.NewCondition, so the list query is
			// not narrowed by any field.
			this.QueryCondition = CommonProcess.NewCondition(null, null);
			this.QueryReturnTableName = "ReferTable";
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.QueryOperation();
		}

		private void SelectOperation()
		{
			// Refreshes BrowseRowQueryCondition from the row under the cursor. With no row
			// selected it stays empty, and the early return below leaves SelectData null and the
			// dialog open.
			this.UpdateBrowseRowQueryCondition();
			if(this.BrowseRowQueryCondition.Rows.Count == 0)
			{
				return;
			}
			DataSet Result;
			if(this.ConditionOperation(this.ServerSelectOperationObjectCode, this.BrowseRowQueryCondition, out Result))
			{
				// The result's first table is renamed to GridName so the opener can look it up by
				// that name.
				Result.Tables[0].TableName = this.GridName;
				this.SelectData = Result;
				// Closing happens only on success; if ConditionOperation fails, the dialog stays
				// open for another pick.
				this.Close();
			}
		}

		private void toolBarBase_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Any button whose tag is not OkButton, the 退出 button among them, closes without a
			// pick.
			if(e.Button.Tag.ToString() == "OkButton")
			{
				this.SelectOperation();
			}
			else
			{
				this.Close();
			}
		}

		private void gridQuery1_DoubleClick(object sender, EventArgs e)
		{
			this.SelectOperation();
		}
	}
}
