/*
 * A modal prompt for one required value from the input control named SJDate. OK shows a stop
 * message while its trimmed text is empty; otherwise it stores that text and closes. Callers take
 * the result from SJDate after the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using System.Data.SqlClient;

namespace ZENLEREX.Client.Ft
{
	public class Ft_ExportTaskSJ : FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Ft_ExportTaskSJ()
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
			// Ft_ExportTaskSJ
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Ft_ExportTaskSJ";
			this.Name = "Ft_ExportTaskSJ";
			this.StateExplain = false;
		}
		#endregion
		/// <summary>
		/// Remains null until a successful OK, which lets a caller tell a confirmed entry from a
		/// dialog closed another way.
		/// </summary>
		private string _SJDate;

		
		public string SJDate
		{
			get
			{
				return _SJDate;
			}
		}

		
		
		
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			if(FindControl("SJDate").Text.Trim()=="")
			{
				MessageWindow.Show("\"实际发货日期\"不能为空！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			else
			{
				_SJDate=FindControl("SJDate").Text.Trim();
				this.Close();
			}
		}


	}
}
