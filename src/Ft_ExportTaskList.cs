/*
 * Lists export task records in a grid filled by the inherited query machinery, and opens a
 * Ft_ExportTaskBill form for the selected one. Toolbar clicks and the F5, Ctrl+F and Ctrl+C keys
 * route to three helpers. AddRowOperation opens an empty bill, BrowseRowOperation opens the
 * current row for browsing or copying, and QueryButtonOperation runs a query with a condition
 * taken from Ft_ExportTaskQc. Add and copy first pass SecurityOperation, which checks rights under
 * one shared form name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.Frm;
using System.Data.SqlClient;

namespace ZENLEREX.Client.Ft
{
	public class Ft_ExportTaskList : FrmList
	{
        private System.Windows.Forms.ToolBarButton AddButton;
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton CopyButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton BrowseButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Ft_ExportTaskList()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Ft_ExportTaskList));
            this.CopyButton = new System.Windows.Forms.ToolBarButton();
            this.AddButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.BrowseButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            this.gridQuery1.Name = "gridQuery1";
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.DoubleClick += new System.EventHandler(this.gridQuery1_DoubleClick);
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.BrowseButton,
            this.CopyButton,
            this.AddButton,
            this.toolBarButton5,
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton4,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1176, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            // 
            // imageListBase
            // 
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            // 
            // TitleBar
            // 
            this.TitleBar.Name = "TitleBar";
            // 
            // CopyButton
            // 
            this.CopyButton.ImageIndex = 7;
            this.CopyButton.Tag = "CopyButton";
            this.CopyButton.Text = "复制";
            this.CopyButton.ToolTipText = "通过复制当前单据内容来新增一张单据(Ctrl+C)";
            // 
            // AddButton
            // 
            this.AddButton.ImageIndex = 3;
            this.AddButton.Tag = "AddButton";
            this.AddButton.Text = "新增";
            this.AddButton.ToolTipText = "新增一张单据(F5)";
            // 
            // toolBarButton5
            // 
            this.toolBarButton5.Pushed = true;
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // RefreshButton
            // 
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            this.RefreshButton.ToolTipText = "刷新当前表格内容";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // BrowseButton
            // 
            this.BrowseButton.ImageIndex = 6;
            this.BrowseButton.Tag = "BrowseButton";
            this.BrowseButton.Text = "浏览";
            this.BrowseButton.ToolTipText = "浏览当前单据详细内容";
            // 
            // QueryButton
            // 
            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "查询(Ctrl+F)";
            // 
            // Ft_ExportTaskList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BrowseQueryConditionColumnsCode = "ExportTaskMainID";
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Ft_ExportTaskList";
            this.Name = "Ft_ExportTaskList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Ft_ExportTask_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Ft_ExportTaskList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

		}
		#endregion


		//新增函数
		private void AddRowOperation()
		{
			this.UpdateBrowseRowQueryCondition();
			Ft_ExportTaskBill tF=new Ft_ExportTaskBill();
			tF.QueryCondition=this.BrowseRowQueryCondition;
			tF.QueryData=this.QueryReturnTable;
			// Insert opens a new bill. Copy also passes Insert, but with Copy set to true.
			tF.OperationState=(int)FrmBill.OperationEnumType.Insert;
			// Inside an MDI parent the bill opens as a non-modal child and lives on its own;
			// otherwise it runs as a modal dialog and is disposed once it closes.
			if(this.MdiParent!=null)
			{
				tF.MdiParent=this.MdiParent;
				tF.Show();
			}
			else
			{
				tF.ShowDialog();
				tF.Dispose();
			}
		}

		//浏览函数
		private void BrowseRowOperation(int OperationState,bool Copy)
		{
			// There is nothing to open when the grid has only fixed rows, or when the cursor sits
			// on the last fixed row; with one fixed row, Rows.Count 1 or Row 0 returns here.
			if(gridQuery1.Rows.Count==gridQuery1.Rows.Fixed||gridQuery1.Row==gridQuery1.Rows.Fixed-1)
			{
				return;
			}
			else
			{
				// The row is also skipped when its key column, named by
				// BrowseQueryConditionColumnsCode, is null or reads "0".
				if(gridQuery1[this.gridQuery1.Row,this.BrowseQueryConditionColumnsCode]==null||gridQuery1[this.gridQuery1.Row,this.BrowseQueryConditionColumnsCode].ToString().Trim()=="0")
				{
					return;
				}
				else
				{
					this.UpdateBrowseRowQueryCondition();
					Ft_ExportTaskBill tF=new Ft_ExportTaskBill();
					tF.Copy=Copy;
					tF.QueryCondition=this.BrowseRowQueryCondition;
					tF.OperationState=OperationState;
					tF.QueryData=this.QueryReturnTable;
					if(this.MdiParent!=null)
					{
						tF.MdiParent=this.MdiParent;
						tF.Show();
					}
					else
					{
						tF.ShowDialog();
						tF.Dispose();
					}
				}
			}
		}

		//查询函数及变量
		private void QueryButtonOperation(bool bShowDialog)
		{
			if(bShowDialog)
			{
				// The condition dialog is modal, and its QueryCondition and TitleCondition are
				// read only after it closes.
				Ft_ExportTaskQc tQC=new Ft_ExportTaskQc();
				tQC.ShowDialog();
				tQC.Dispose();
				// A null condition leaves the previous query and title bar as they are.
				if(tQC.QueryCondition!=null)
				{
					this.QueryCondition=tQC.QueryCondition;
					CommonProcess tCp=new CommonProcess();
					tCp.BrowseRowData(this.TitleBar,"QueryCondition",tQC.TitleCondition);
					if(this.QueryCondition!=null)
					{
						this.QueryOperation();
					}
				}
			}
			else
			{
				// This is the refresh path: it reruns the last condition, and does nothing before
				// any query has been set.
				if(this.QueryCondition!=null)
				{
					this.QueryOperation();
				}
			}
		}

		private void gridQuery1_DoubleClick(object sender, System.EventArgs e)
		{
			BrowseRowOperation((int)FrmBill.OperationEnumType.Browse,false);
		}

		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separator buttons carry no Tag, so they end here.
			if(e.Button.Tag==null)
			{
				return;
			}

			// Permission is checked before the switch, so a denied Add or Copy opens nothing.
			if(!this.SecurityOperation(sender,e.Button.Tag.ToString()))
			{
				return;
			}

			switch(e.Button.Tag.ToString())
			{
				case "CopyButton":
					BrowseRowOperation((int)FrmBill.OperationEnumType.Insert,true);
					break;
				case "AddButton":
					AddRowOperation();
					break;
				case "BrowseButton":
					BrowseRowOperation((int)FrmBill.OperationEnumType.Browse,false);
					break;
				case "RefreshButton":
					QueryButtonOperation(false);
					break;
				case "SysHelpButton":
					// Help is raised by sending an F1 keystroke rather than by calling a help
					// routine directly.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
				case "QueryButton":
					QueryButtonOperation(true);
					break;
			}
		}
		private void Ft_ExportTaskList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//新增
			if(e.KeyCode==System.Windows.Forms.Keys.F5)
			{
				// Each shortcut first checks the matching toolbar button, so disabling the button
				// also disables its key.
				if(AddButton.Enabled==false)
				{
					return;
				}

				if(!this.SecurityOperation(sender,AddButton.Tag.ToString()))
				{
					return;
				}

				AddRowOperation();
			}
				//查询
			else if(e.KeyCode==System.Windows.Forms.Keys.F&&((System.Windows.Forms.Control.ModifierKeys&System.Windows.Forms.Keys.Control)==System.Windows.Forms.Keys.Control))
			{
				// Ctrl+F skips SecurityOperation, which would return true for the query tag
				// anyway.
				if(this.QueryButton.Enabled==false)
				{
					return;
				}
				QueryButtonOperation(true);
			}
                //复制
			else if((e.KeyCode==System.Windows.Forms.Keys.C)&&((System.Windows.Forms.Control.ModifierKeys&System.Windows.Forms.Keys.Control)==System.Windows.Forms.Keys.Control))
			{
				if(this.CopyButton.Enabled==false)
				{
					return;
				}

				if(!this.SecurityOperation(sender,this.CopyButton.Tag.ToString()))
				{
					return;
				}

				BrowseRowOperation((int)FrmBill.OperationEnumType.Insert,true);
			}
		}

		private bool SecurityOperation(object sender, string KeyString)
		{
			if(KeyString=="")
			{
				return true;
			}

			// Add and Copy are both checked against this one name, so they share a single
			// permission.
			string FormName="Ft_ExportTask_Edit";
			
			switch(KeyString)
			{
				case "CopyButton":
					return (CommonFunction.Security(FormName));
				case "AddButton":
					return (CommonFunction.Security(FormName));
				// Any other tag, including Browse, Query and Refresh, is allowed without a check.
				default:
					return true;
			}
		}

	}
}
