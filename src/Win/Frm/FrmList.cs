using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// List screen: the grid gridQuery1 with the columns of the styles InputControlsStylesCode,
	/// filled by the server operation ServerQueryOperationObjectCode for QueryCondition. The title
	/// bar shows the condition in its label "QueryCondition".
	/// </summary>
	public class FrmList : FrmBase
	{
		protected Panel TitleBar = new Panel();
		protected GridInput gridQuery1 = new GridInput();
		protected DataTable BrowseRowQueryCondition = CommonProcess.NewCondition(null, null);
		public string InputControlsStylesCode;
		public string ServerQueryOperationObjectCode;
		public string QueryReturnTableName;
		public string BrowseQueryConditionColumnsCode;
		public DataTable QueryCondition;
		public DataTable QueryReturnTable;

		public FrmList()
		{
			Label ConditionLabel = new Label();
			ConditionLabel.Name = "QueryCondition";
			ConditionLabel.Dock = DockStyle.Fill;
			ConditionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.TitleBar.Controls.Add(ConditionLabel);
			this.TitleBar.Dock = DockStyle.Top;
			this.TitleBar.Height = 22;
			this.gridQuery1.Dock = DockStyle.Fill;
			this.gridQuery1.AllowEditing = false;
			this.Controls.Add(this.gridQuery1);
			this.Controls.Add(this.TitleBar);
			this.toolBarBase.SendToBack();
		}

		protected override void OnLoad(EventArgs e)
		{
			DataTable Styles = CommonProcess.GetInputStyles(this.InputControlsStylesCode);
			this.gridQuery1.CreateColumns(Styles.Select());
			base.OnLoad(e);
		}

		public void QueryOperation()
		{
			DataSet Result;
			if(this.ConditionOperation(this.ServerQueryOperationObjectCode, this.QueryCondition, out Result))
			{
				this.QueryReturnTable = Result.Tables[this.QueryReturnTableName];
				this.gridQuery1.GridDataSource = this.QueryReturnTable;
			}
		}

		/// <summary>
		/// Sends Condition to the server operation ObjectCode; a refusal is shown and gives false.
		/// </summary>
		protected bool ConditionOperation(string ObjectCode, DataTable Condition, out DataSet Result)
		{
			DataSet Input = new DataSet();
			Input.Tables.Add(Condition.Copy());
			if(CommonFunction.ServerOperation(ObjectCode, Input, out Result))
			{
				return true;
			}
			MessageWindow.Show(Result.Tables["Exception"].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}

		/// <summary>
		/// BrowseRowQueryCondition becomes the Name/Value row of BrowseQueryConditionColumnsCode and
		/// the current grid row's value, or empty when no data row is current.
		/// </summary>
		public void UpdateBrowseRowQueryCondition()
		{
			this.BrowseRowQueryCondition.Rows.Clear();
			if(this.gridQuery1.Row >= this.gridQuery1.Rows.Fixed && this.gridQuery1.Row < this.gridQuery1.Rows.Count)
			{
				object Value = this.gridQuery1[this.gridQuery1.Row, this.BrowseQueryConditionColumnsCode];
				if(Value != null)
				{
					this.BrowseRowQueryCondition.Rows.Add(this.BrowseQueryConditionColumnsCode, Value.ToString());
				}
			}
		}
	}
}
