using System;
using System.Windows.Forms;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// Text, date and number input. TextChangedLeave is raised when the input is left with a
	/// text other than the one it was entered with.
	/// </summary>
	public class MyInputText : TextBox
	{
		private string EnterText;

		public event EventHandler TextChangedLeave;

		protected override void OnEnter(EventArgs e)
		{
			this.EnterText = this.Text;
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if(this.Text != this.EnterText && this.TextChangedLeave != null)
			{
				this.TextChangedLeave(this, e);
			}
		}
	}
}
