using System;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// What the list and the bill share: the toolbar with its image list, FindControl and the
	/// help that F1 shows (each toolbar button's text with its tooltip).
	/// </summary>
	public class FrmBase : Form
	{
		protected ToolBar toolBarBase = new ToolBar();
		protected ImageList imageListBase = new ImageList();

		public FrmBase()
		{
			this.KeyPreview = true;
			this.toolBarBase.ImageList = this.imageListBase;
			this.toolBarBase.Appearance = ToolBarAppearance.Flat;
			this.toolBarBase.ShowToolTips = true;
			this.toolBarBase.Dock = DockStyle.Top;
			this.Controls.Add(this.toolBarBase);
		}

		public Control FindControl(string ControlName)
		{
			return CommonProcess.FindControl(this, ControlName);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if(e.KeyCode == Keys.F1)
			{
				string Help = "";
				foreach(ToolBarButton Button in this.toolBarBase.Buttons)
				{
					if(Button.Style != ToolBarButtonStyle.Separator && Button.Visible)
					{
						Help += Button.Text + "    " + Button.ToolTipText + "\n";
					}
				}
				MessageWindow.Show(Help, this.Text + " 帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}
	}
}
