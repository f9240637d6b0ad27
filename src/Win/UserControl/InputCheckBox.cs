using System;
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// Flag input: its value is "1" when checked and "0" when not.
	/// </summary>
	public class InputCheckBox : CheckBox
	{
	}
}
