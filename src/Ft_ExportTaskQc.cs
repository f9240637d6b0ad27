/*
 * A query-condition dialog whose OK closes the form only when CreateQueryConditionString returns
 * true, and otherwise stays open. Ft_ExportTaskList shows it modally and reads QueryCondition and
 * TitleCondition afterward.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Ft
{
	public class Ft_ExportTaskQc : FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Ft_ExportTaskQc()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			DefaultButton.Name = "DefaultButton";
			DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			//
			// OkButton
			//
			OkButton.Name = "OkButton";
			OkButton.Click += new System.EventHandler(this.OkButton_Click);
			//
			// Ft_ExportTaskQc
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Ft_ExportTaskQc";
			this.Name = "Ft_ExportTaskQc";
			this.StateExplain = false;
		}
		#endregion

		/// <summary>
		/// This form does not disable or hide DefaultButton as the single-value prompts do, so its
		/// click reaches this handler.
		/// </summary>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			if(this.CreateQueryConditionString())
			{
				this.Close();
			}
		}

	}
}
