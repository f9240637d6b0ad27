/*
 * A modal prompt for one required value from the input control named OverDate. OK shows a stop
 * message while the trimmed text is empty; otherwise it stores the text and closes, and OverDate
 * hands it to the caller. The Load handler is registered but does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using System.Data.SqlClient;

namespace ZENLEREX.Client.Ft
{
	public class Ft_ExportTaskJH : FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Ft_ExportTaskJH()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			DefaultButton.Enabled = false;
			DefaultButton.Name = "DefaultButton";
			DefaultButton.Visible = false;
			DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			//
			// OkButton
			//
			OkButton.Location = new System.Drawing.Point(160, 192);
			OkButton.Name = "OkButton";
			OkButton.Text = "保存(&O)";
			OkButton.Click += new System.EventHandler(this.OkButton_Click);
			//
			// Ft_ExportTaskJH
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Ft_ExportTaskJH";
			this.Name = "Ft_ExportTaskJH";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.Ft_ExportTask_JH_Load);

		}
		#endregion
		/// <summary>
		/// Public and set only by a successful OK, so it is null if the dialog was closed another
		/// way, unless a caller assigns it directly.
		/// </summary>
		public string _OverDate;
		
		

		
		public string OverDate
		{
			get
			{
				return _OverDate;
			}
		}

		
		
		
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			if(FindControl("OverDate").Text.Trim()=="")
			{
				MessageWindow.Show("\"结汇日期\"不能为空！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			else
			{
				_OverDate=FindControl("OverDate").Text.Trim();
				this.Close();
			}
		}

		private void Ft_ExportTask_JH_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
