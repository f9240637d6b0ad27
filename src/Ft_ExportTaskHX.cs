/*
 * A modal prompt that needs two values, read from the input controls named CancelCode and
 * CancelDate. OK checks them in that order and stops with a message at the first blank one. It
 * closes only when both are filled, and exposes the trimmed texts through CancelCode and
 * CancelDate. The Load handler is wired but has an empty body.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using System.Data.SqlClient;

namespace ZENLEREX.Client.Ft
{
	public class Ft_ExportTaskHX : FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Ft_ExportTaskHX()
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
			// Ft_ExportTaskHX
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Ft_ExportTaskHX";
			this.Name = "Ft_ExportTaskHX";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.Ft_ExportTask_HX_Load);

		}
		#endregion
		/// <summary>
		/// These are public fields, so callers can also read or set them without going through the
		/// properties.
		/// </summary>
		public string _CancelCode;
		public string _CancelDate;
		
		

		
		public string CancelCode
		{
			get
			{
				return _CancelCode;
			}
		}

		
		
		public string CancelDate
		{
			get
			{
				return _CancelDate;
			}
		}

		
		
		
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			if(FindControl("CancelCode").Text.Trim()=="")
			{
				MessageWindow.Show("\"核销单号\"不能为空！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
			else
			{
				// The code is stored before the date is checked, so after a failed date check
				// CancelCode already holds a value while CancelDate is still null.
				_CancelCode=FindControl("CancelCode").Text.Trim();
				if(FindControl("CancelDate").Text.Trim()=="")
				{
					MessageWindow.Show("\"核销日期\"不能为空！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
				else
				{
					_CancelDate=FindControl("CancelDate").Text.Trim();
					this.Close();
				}
			}
		}

		private void Ft_ExportTask_HX_Load(object sender, System.EventArgs e)
		{
		
		}
	}
}
