/*
 * Dialog that asks for query entries laid out from a style set, one entry a line, and turns them
 * into a Name/Value condition table plus a caption text for a title. The entries are built in
 * OnLoad and set to their defaults there; CreateQueryConditionString then checks them in panel
 * order and fills QueryCondition and TitleCondition only when all pass.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// Small input dialog with the entries of the styles InputControlsStylesCode, one a line.
	/// StateExplain shows the note on required entries.
	/// </summary>
	public class FrmQueryConditionInput : Form
	{
		protected Button DefaultButton = new Button();
		protected Button OkButton = new Button();
		private Label ExplainLabel = new Label();
		private Panel InputPanel;
		public string InputControlsStylesCode;
		public bool StateExplain = true;
		public DataTable QueryCondition;
		public string TitleCondition;

		public FrmQueryConditionInput()
		{
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.DefaultButton.Text = "默认(&D)";
			this.DefaultButton.SetBounds(60, 192, 80, 26);
			this.OkButton.Text = "确定(&O)";
			this.OkButton.SetBounds(160, 192, 80, 26);
			this.ExplainLabel.Text = "注：带*号的项目必须输入";
			this.ExplainLabel.SetBounds(8, 168, 320, 20);
			this.Controls.Add(this.DefaultButton);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.ExplainLabel);
			this.AcceptButton = this.OkButton;
		}

		protected override void OnLoad(EventArgs e)
		{
			// With one column the panel grows 26 pixels a visible entry plus 10, so six entries
			// make it 166 high, just above the note at 168.
			this.InputPanel = CommonProcess.CreateInputPanel(CommonProcess.GetInputStyles(this.InputControlsStylesCode).Select(), 1);
			this.InputPanel.SetBounds(8, 0, 320, this.InputPanel.Height);
			this.Controls.Add(this.InputPanel);
			this.ExplainLabel.Visible = this.StateExplain;
			this.InputControlResume();
			base.OnLoad(e);
		}

		public Control FindControl(string ControlName)
		{
			return CommonProcess.FindControl(this, ControlName);
		}

		/// <summary>
		/// Needs OnLoad to have run, since InputPanel is built there; captions carry no Tag and are
		/// skipped.
		/// </summary>
		public void InputControlResume()
		{
			foreach(Control Input in this.InputPanel.Controls)
			{
				if(Input.Tag != null)
				{
					CommonProcess.ResumeInput(Input);
				}
			}
		}

		/// <summary>
		/// QueryCondition gets a Name/Value row for each non-blank entry and TitleCondition each
		/// entry's caption and value. A value that does not fit its entry is shown and refused.
		/// </summary>
		public bool CreateQueryConditionString()
		{
			DataTable Condition = CommonProcess.NewCondition(null, null);
			string Title = "";
			foreach(Control Input in this.InputPanel.Controls)
			{
				if(Input.Tag == null)
				{
					continue;
				}
				// The first bad entry stops the loop and leaves QueryCondition and TitleCondition
				// as they were.
				string Message = CommonProcess.CheckInputValue(Input);
				if(Message != null)
				{
					MessageWindow.Show(Message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					Input.Focus();
					return false;
				}
				string Value = CommonProcess.GetInputValue(Input);
				// A check box gives "1" or "0" and so always adds a row; an unselected combo gives
				// "" and adds none.
				if(Value != "")
				{
					Condition.Rows.Add(Input.Name, Value);
					Title += ((DataRow)Input.Tag)["Caption"].ToString() + "：" + Value + "  ";
				}
			}
			this.QueryCondition = Condition;
			this.TitleCondition = Title;
			return true;
		}
	}
}
