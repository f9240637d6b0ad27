using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// Screens are built from the rows of the table "InputStyle": one row an input or a grid
	/// column, named by ControlName, with its caption, kind (text, date, number, money, combo,
	/// check, hidden), default, list, read-only and required flags. Each input keeps its style
	/// row in Tag.
	/// </summary>
	public class CommonProcess
	{
		public void BrowseRowData(Control Container, string ControlName, string Text)
		{
			Control Target = FindControl(Container, ControlName);
			if(Target != null)
			{
				Target.Text = Text;
			}
		}

		public static Control FindControl(Control Container, string ControlName)
		{
			Control[] Found = Container.Controls.Find(ControlName, true);
			return Found.Length > 0 ? Found[0] : null;
		}

		public static DataTable GetInputStyles(string StylesCode)
		{
			return CommonFunction.GetDataTable("SELECT * FROM \"InputStyle\" WHERE \"StylesCode\" = @p0 ORDER BY \"OrderNo\"", StylesCode);
		}

		/// <summary>
		/// A Name/Value condition table with one row, or none when Name is null.
		/// </summary>
		public static DataTable NewCondition(string Name, string Value)
		{
			DataTable Condition = new DataTable("Condition");
			Condition.Columns.Add("Name");
			Condition.Columns.Add("Value");
			if(Name != null)
			{
				Condition.Rows.Add(Name, Value);
			}
			return Condition;
		}

		/// <summary>
		/// Lays the inputs of Styles out in Columns columns, each with its caption; a required
		/// input's caption ends with "*".
		/// </summary>
		public static Panel CreateInputPanel(DataRow[] Styles, int Columns)
		{
			Panel InputPanel = new Panel();
			int Place = 0;
			foreach(DataRow Style in Styles)
			{
				Control Input;
				string Kind = Style["Kind"].ToString();
				if(Kind == "combo")
				{
					Input = new InputComboBox(Style["ItemList"].ToString());
				}
				else if(Kind == "check")
				{
					Input = new InputCheckBox();
				}
				else
				{
					Input = new MyInputText();
				}
				Input.Name = Style["ControlName"].ToString();
				Input.Tag = Style;
				InputPanel.Controls.Add(Input);
				if(Kind == "hidden")
				{
					Input.Visible = false;
					continue;
				}
				int Left = (Place % Columns) * 200 + 4;
				int Top = (Place / Columns) * 26 + 6;
				Label Caption = new Label();
				Caption.Text = Style["Caption"].ToString() + ((bool)Style["Required"] ? "*" : "");
				Caption.TextAlign = ContentAlignment.MiddleRight;
				Caption.SetBounds(Left, Top, 76, 22);
				InputPanel.Controls.Add(Caption);
				Input.SetBounds(Left + 78, Top, 116, 22);
				Place++;
			}
			InputPanel.Height = (Place + Columns - 1) / Columns * 26 + 10;
			return InputPanel;
		}

		public static string GetInputValue(Control Input)
		{
			if(Input is InputComboBox)
			{
				object Value = ((InputComboBox)Input).SelectedValue;
				return Value == null ? "" : Value.ToString();
			}
			if(Input is InputCheckBox)
			{
				return ((InputCheckBox)Input).Checked ? "1" : "0";
			}
			return Input.Text.Trim();
		}

		public static void SetInputValue(Control Input, object Value)
		{
			string Text = Value == null ? "" : Value.ToString();
			if(Input is InputComboBox)
			{
				InputComboBox Combo = (InputComboBox)Input;
				Combo.SelectedValue = Text;
				if(Text == "" || Combo.SelectedValue == null)
				{
					Combo.SelectedIndex = -1;
				}
			}
			else if(Input is InputCheckBox)
			{
				((InputCheckBox)Input).Checked = Text == "1" || Text.ToLower() == "true";
			}
			else
			{
				Input.Text = Text;
			}
		}

		/// <summary>
		/// The style's default: @Today, @Now, @UserCode, @UserName or a literal.
		/// </summary>
		public static void ResumeInput(Control Input)
		{
			string Default = ((DataRow)Input.Tag)["DefaultValue"].ToString();
			switch(Default)
			{
				case "@Today":
					Default = StaticVariable.NewDateTime.ToString("yyyy-MM-dd");
					break;
				case "@Now":
					Default = StaticVariable.NewDateTime.ToString("yyyy-MM-dd HH:mm:ss");
					break;
				case "@UserCode":
					Default = StaticVariable.OperationUserCode;
					break;
				case "@UserName":
					Default = StaticVariable.OperationUserName;
					break;
			}
			SetInputValue(Input, Default);
		}

		/// <summary>
		/// An input whose style is read-only stays read-only.
		/// </summary>
		public static void SetInputReadOnly(Control Input, bool ReadOnly)
		{
			ReadOnly = ReadOnly || (bool)((DataRow)Input.Tag)["ReadOnly"];
			if(Input is MyInputText)
			{
				((MyInputText)Input).ReadOnly = ReadOnly;
			}
			else
			{
				Input.Enabled = !ReadOnly;
			}
		}

		/// <summary>
		/// Why the input's value is not acceptable, or null when it is.
		/// </summary>
		public static string CheckInputValue(Control Input)
		{
			DataRow Style = (DataRow)Input.Tag;
			string Value = GetInputValue(Input);
			string Caption = "\"" + Style["Caption"].ToString() + "\"";
			decimal Number;
			DateTime Date;
			if(Value == "")
			{
				return (bool)Style["Required"] ? Caption + "不能为空！" : null;
			}
			if((Style["Kind"].ToString() == "number" || Style["Kind"].ToString() == "money") && !decimal.TryParse(Value, out Number))
			{
				return Caption + "必须是数字！";
			}
			if(Style["Kind"].ToString() == "date" && !DateTime.TryParse(Value, out Date))
			{
				return Caption + "不是正确的日期！";
			}
			return null;
		}
	}
}
