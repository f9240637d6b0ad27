/*
 * Drives an editing window for export task bills on top of a shared bill form, sending toolbar
 * clicks and shortcut keys through a Tag switch, a permission check and then one method per
 * action. Each action calls a server operation named by the ServerXxxObjectCode strings set at
 * design time. OperationState (Insert, Edit or Browse) decides the button set in ToolState, and in
 * Browse the checker field refines it in ToolStateData. Grid edits recompute amount, unit price
 * and their rate-converted columns from AccRate. HWFlag marks an edit started from HWButton, so
 * the next save goes to a separate server operation.
 */
using System;
using System.Drawing;
namespace ZENLEREX.Client.Ft
{
	/// <summary>
	/// Ft_ExportTaskBill 的摘要说明。
	/// </summary>
	public class Ft_ExportTaskBill : ZENLEREX.Win.Frm.FrmBill
	{
		/// <summary>
		/// The toolbar buttons are told apart by their Tag strings, not by field identity;
		/// toolBarBase_ButtonClick and SecurityOperation both switch on those Tags, so renaming a
		/// Tag means changing both switches.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton QuitButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton HeadRowButton;
		private System.Windows.Forms.ToolBarButton TopRowButton;
		private System.Windows.Forms.ToolBarButton DownRowButton;
		private System.Windows.Forms.ToolBarButton EndRowButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton AbandonCheckButton;
		private System.Windows.Forms.ToolBarButton CheckButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton CloseButton;
		private System.Windows.Forms.ToolBarButton OpenButton;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton QuoteButton;
		private System.Windows.Forms.ToolBarButton QuyNumButton;
		private System.Windows.Forms.ToolBarButton HXButton;
		private System.Windows.Forms.ToolBarButton YFButton;
		private System.Windows.Forms.ToolBarButton JHButton;
		private System.Windows.Forms.ToolBarButton YJButton;
		private System.Windows.Forms.ToolBarButton SJButton;
		private System.Windows.Forms.ToolBarButton CdButton;
		private System.Windows.Forms.ToolBarButton HWButton;
        /// <summary>
        /// Becomes QuoteButton's drop-down only when the form loads; its two items open the
        /// contract and credit reference dialogs.
        /// </summary>
        private System.Windows.Forms.ContextMenu QuoteMenu;
        private System.Windows.Forms.MenuItem menuExportContract;
        private System.Windows.Forms.MenuItem menuCredit;
        private System.Windows.Forms.ToolBarButton DrawBackButton;

		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Set by HWOperation and read by SaveButtonOperation to send the save to
		/// "Ft_ExportTask_HWOperation" instead of the normal update. It is cleared after that save
		/// succeeds or when the user quits, and left set if the save fails so the user can retry.
		/// </summary>
		private bool HWFlag = false;

		public Ft_ExportTaskBill()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit dispose; the base form then releases its
			// own resources in every case.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Ft_ExportTaskBill));
            AddButton = new System.Windows.Forms.ToolBarButton();
            UpdateButton = new System.Windows.Forms.ToolBarButton();
            DelButton = new System.Windows.Forms.ToolBarButton();
            SaveButton = new System.Windows.Forms.ToolBarButton();
            QuitButton = new System.Windows.Forms.ToolBarButton();
            toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            HeadRowButton = new System.Windows.Forms.ToolBarButton();
            TopRowButton = new System.Windows.Forms.ToolBarButton();
            DownRowButton = new System.Windows.Forms.ToolBarButton();
            EndRowButton = new System.Windows.Forms.ToolBarButton();
            toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            ExitButton = new System.Windows.Forms.ToolBarButton();
            toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            AbandonCheckButton = new System.Windows.Forms.ToolBarButton();
            CheckButton = new System.Windows.Forms.ToolBarButton();
            SysHelpButton = new System.Windows.Forms.ToolBarButton();
            toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            CloseButton = new System.Windows.Forms.ToolBarButton();
            OpenButton = new System.Windows.Forms.ToolBarButton();
            toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            QuoteButton = new System.Windows.Forms.ToolBarButton();
            QuyNumButton = new System.Windows.Forms.ToolBarButton();
            HXButton = new System.Windows.Forms.ToolBarButton();
            YFButton = new System.Windows.Forms.ToolBarButton();
            JHButton = new System.Windows.Forms.ToolBarButton();
            YJButton = new System.Windows.Forms.ToolBarButton();
            SJButton = new System.Windows.Forms.ToolBarButton();
            CdButton = new System.Windows.Forms.ToolBarButton();
            HWButton = new System.Windows.Forms.ToolBarButton();
            QuoteMenu = new System.Windows.Forms.ContextMenu();
            this.menuExportContract = new System.Windows.Forms.MenuItem();
            this.menuCredit = new System.Windows.Forms.MenuItem();
            DrawBackButton = new System.Windows.Forms.ToolBarButton();
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.AddButton,
            this.UpdateButton,
            this.DelButton,
            this.SaveButton,
            this.QuitButton,
            this.toolBarButton1,
            this.QuoteButton,
            this.toolBarButton3,
            this.CheckButton,
            this.AbandonCheckButton,
            this.toolBarButton5,
            this.HXButton,
            this.YFButton,
            this.JHButton,
            this.YJButton,
            this.SJButton,
            this.CdButton,
            this.HWButton,
            this.CloseButton,
            this.OpenButton,
            this.QuyNumButton,
            this.DrawBackButton,
            this.toolBarButton4,
            this.HeadRowButton,
            this.TopRowButton,
            this.DownRowButton,
            this.EndRowButton,
            this.toolBarButton2,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1294, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            // 
            // AddButton
            // 
            this.AddButton.ImageIndex = 0;
            this.AddButton.Tag = "AddButton";
            this.AddButton.Text = "新增";
            this.AddButton.ToolTipText = "新增一张单据(F5)";
            // 
            // UpdateButton
            // 
            this.UpdateButton.ImageIndex = 1;
            this.UpdateButton.Tag = "UpdateButton";
            this.UpdateButton.Text = "修改";
            this.UpdateButton.ToolTipText = "修改当前单据(F3)";
            // 
            // DelButton
            // 
            this.DelButton.ImageIndex = 3;
            this.DelButton.Tag = "DelButton";
            this.DelButton.Text = "删除";
            // 
            // SaveButton
            // 
            this.SaveButton.ImageIndex = 2;
            this.SaveButton.Tag = "SaveButton";
            this.SaveButton.Text = "保存";
            this.SaveButton.ToolTipText = "保存单据(F6)";
            // 
            // QuitButton
            // 
            this.QuitButton.ImageIndex = 4;
            this.QuitButton.Tag = "QuitButton";
            this.QuitButton.Text = "放弃";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Pushed = true;
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // HeadRowButton
            // 
            this.HeadRowButton.ImageIndex = 8;
            this.HeadRowButton.Tag = "HeadRowButton";
            this.HeadRowButton.Text = "首张";
            this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
            // 
            // TopRowButton
            // 
            this.TopRowButton.ImageIndex = 9;
            this.TopRowButton.Tag = "TopRowButton";
            this.TopRowButton.Text = "上张";
            this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
            // 
            // DownRowButton
            // 
            this.DownRowButton.ImageIndex = 10;
            this.DownRowButton.Tag = "DownRowButton";
            this.DownRowButton.Text = "下张";
            this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
            // 
            // EndRowButton
            // 
            this.EndRowButton.ImageIndex = 11;
            this.EndRowButton.Tag = "EndRowButton";
            this.EndRowButton.Text = "末张";
            this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Pushed = true;
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 13;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // toolBarButton3
            // 
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // AbandonCheckButton
            // 
            this.AbandonCheckButton.ImageIndex = 6;
            this.AbandonCheckButton.Tag = "AbandonCheckButton";
            this.AbandonCheckButton.Text = "弃审";
            // 
            // CheckButton
            // 
            this.CheckButton.ImageIndex = 5;
            this.CheckButton.Tag = "CheckButton";
            this.CheckButton.Text = "审核";
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 12;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            // 
            // toolBarButton4
            // 
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // CloseButton
            // 
            this.CloseButton.ImageIndex = 17;
            this.CloseButton.Tag = "CloseButton";
            this.CloseButton.Text = "关闭";
            this.CloseButton.Visible = false;
            // 
            // OpenButton
            // 
            this.OpenButton.ImageIndex = 16;
            this.OpenButton.Tag = "OpenButton";
            this.OpenButton.Text = "打开";
            this.OpenButton.Visible = false;
            // 
            // toolBarButton5
            // 
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // QuoteButton
            // 
            this.QuoteButton.ImageIndex = 7;
            this.QuoteButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.QuoteButton.Tag = "QuoteButton";
            this.QuoteButton.Text = "引用";
            // 
            // QuyNumButton
            // 
            this.QuyNumButton.ImageIndex = 18;
            this.QuyNumButton.Tag = "QuyNumButton";
            this.QuyNumButton.Text = "取样";
            this.QuyNumButton.Visible = false;
            // 
            // HXButton
            // 
            this.HXButton.ImageIndex = 19;
            this.HXButton.Tag = "HXButton";
            this.HXButton.Text = "核销";
            // 
            // YFButton
            // 
            this.YFButton.ImageIndex = 20;
            this.YFButton.Tag = "YFButton";
            this.YFButton.Text = "议付";
            // 
            // JHButton
            // 
            this.JHButton.ImageIndex = 21;
            this.JHButton.Tag = "JHButton";
            this.JHButton.Text = "结汇";
            // 
            // YJButton
            // 
            this.YJButton.ImageIndex = 22;
            this.YJButton.Tag = "YJButton";
            this.YJButton.Text = "预计";
            // 
            // SJButton
            // 
            this.SJButton.ImageIndex = 23;
            this.SJButton.Tag = "SJButton";
            this.SJButton.Text = "实际";
            // 
            // CdButton
            // 
            this.CdButton.ImageIndex = 25;
            this.CdButton.Tag = "CdButton";
            this.CdButton.Text = "初定";
            // 
            // HWButton
            // 
            this.HWButton.ImageIndex = 24;
            this.HWButton.Tag = "HWButton";
            this.HWButton.Text = "货物";
            // 
            // QuoteMenu
            // 
            this.QuoteMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuExportContract,
            this.menuCredit});
            // 
            // menuExportContract
            // 
            this.menuExportContract.Index = 0;
            this.menuExportContract.Text = "出口合同";
            this.menuExportContract.Click += new System.EventHandler(this.menuExportContract_Click);
            // 
            // menuCredit
            // 
            this.menuCredit.Index = 1;
            this.menuCredit.Text = "信用证";
            this.menuCredit.Click += new System.EventHandler(this.menuCredit_Click);
            // 
            // DrawBackButton
            // 
            this.DrawBackButton.ImageIndex = 26;
            this.DrawBackButton.Tag = "DrawBackButton";
            this.DrawBackButton.Text = "退税";
            // 
            // Ft_ExportTaskBill
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BillCodeObjectCode = "ExportTaskCode";
            this.BillIdNumberCode = "6241";
            this.BillIDObjectCode = "ExportTaskMainID";
            this.CheckObjectCode = "Checker";
            this.ClientSize = new System.Drawing.Size(804, 466);
            this.GetKyYearPeriodDateObjectCode = "BillDate";
            this.InputTextStylesCode = "Ft_ExportTaskBill";
            this.Name = "Ft_ExportTaskBill";
            this.QueryConditionObjectCode = "ExportTaskMainID";
            this.ServerAbandonCheckOperationObjectCode = "Ft_ExportTask_AbandonCheck";
            this.ServerCheckOperationObjectCode = "Ft_ExportTask_Check";
            this.ServerDelOperationObjectCode = "Ft_ExportTask_Delete";
            this.ServerInsertOperationObjectCode = "Ft_ExportTask_Insert";
            this.ServerQueryOperationObjectCode = "Ft_ExportTask_QueryOne";
            this.ServerUpdateOperationObjectCode = "Ft_ExportTask_Update";
            this.Text = "FrmBill---新增";
            this.InputGridCellEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.Ft_ExportTaskBill_InputGridCellEditChange);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Ft_ExportTaskBill_KeyDown);
            this.InputTextTextChangedLeave += new System.EventHandler(this.Ft_ExportTaskBill_InputTextTextChangedLeave);
            this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Ft_ExportTaskBill_InputComboBoxSelectedIndexChanged);
            this.OperationStateChange += new System.EventHandler(this.Ft_ExportTaskBill_OperationStateChange);
            this.Load += new System.EventHandler(this.Ft_ExportTaskBill_Load);

        }
		#endregion

		/// <summary>
		/// Sets every toolbar button's Enabled flag from OperationState. Insert and Edit give
		/// identical sets: only Save, Quit and Quote are enabled. Browse enables add, update,
		/// delete, navigation, check, abandon-check, YJ and SJ. Any other state value leaves the
		/// buttons as they were. In Browse, ToolStateData normally runs afterwards and overrides
		/// the check-dependent buttons.
		/// </summary>
		private void ToolState()
		{

			switch(OperationState) 
			{
				case (int)OperationEnumType.Insert:
					AddButton.Enabled=false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled=true;
					QuitButton.Enabled=true;
					HeadRowButton.Enabled=false;
					TopRowButton.Enabled=false;
					DownRowButton.Enabled=false;
					EndRowButton.Enabled=false;
					CheckButton.Enabled=false;
					AbandonCheckButton.Enabled=false;
					CloseButton.Enabled = false;
					OpenButton.Enabled = false;
					QuoteButton.Enabled = true;
					HXButton.Enabled = false;
					YFButton.Enabled = false;
					JHButton.Enabled = false;
					YJButton.Enabled = false;
					SJButton.Enabled = false;
					CdButton.Enabled = false;
					HWButton.Enabled = false;
					DrawBackButton.Enabled = false;
				break;
				case (int)OperationEnumType.Edit:
					AddButton.Enabled=false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled=true;
					QuitButton.Enabled=true;
					HeadRowButton.Enabled=false;
					TopRowButton.Enabled=false;
					DownRowButton.Enabled=false;
					EndRowButton.Enabled=false;
					CheckButton.Enabled=false;
					AbandonCheckButton.Enabled=false;
					CloseButton.Enabled = false;
					OpenButton.Enabled = false;
					QuoteButton.Enabled = true;
					HXButton.Enabled = false;
					YFButton.Enabled = false;
					JHButton.Enabled = false;
					YJButton.Enabled = false;
					SJButton.Enabled = false;
					CdButton.Enabled = false;
					HWButton.Enabled = false;
					DrawBackButton.Enabled = false;
				break;
				case (int)OperationEnumType.Browse:
					AddButton.Enabled=true;
					UpdateButton.Enabled=true;
					DelButton.Enabled=true;
					SaveButton.Enabled=false;
					QuitButton.Enabled=false;
					HeadRowButton.Enabled=true;
					TopRowButton.Enabled=true;
					DownRowButton.Enabled=true;
					EndRowButton.Enabled=true;
					CheckButton.Enabled=true;
					AbandonCheckButton.Enabled=true;
					CloseButton.Enabled = false;
					OpenButton.Enabled = false;
					QuoteButton.Enabled = false;
					HXButton.Enabled = false;
					YFButton.Enabled = false;
					JHButton.Enabled = false;
					YJButton.Enabled = true;
					SJButton.Enabled = true;
					CdButton.Enabled = false;
					HWButton.Enabled = false;
					DrawBackButton.Enabled = false;

				break;
			}
		}

		/// <summary>
		/// Treats the bill as checked when the checker field's trimmed text is neither empty nor
		/// the literal text "null". The same two-part test guards update and delete. A checked bill
		/// disables Check and enables abandon-check plus HX, YF, JH, Cd, HW and DrawBack; an
		/// unchecked bill gets the reverse. YJ and SJ are not touched here.
		/// </summary>
		private void ToolStateData()
		{
			if(FindControl(this.CheckObjectCode).Text.Trim()!="" && FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				this.CheckButton.Enabled=false;
				this.AbandonCheckButton.Enabled=true;
				this.HXButton.Enabled = true;
				this.YFButton.Enabled=true;
				this.JHButton.Enabled = true;
				this.CdButton.Enabled = true;
				this.HWButton.Enabled = true;
				this.DrawBackButton.Enabled = true;
			}
			else
			{
				this.CheckButton.Enabled=true;
				this.AbandonCheckButton.Enabled=false;
				this.HXButton.Enabled = false;
				this.YFButton.Enabled = false;
				this.JHButton.Enabled = false;
				this.CdButton.Enabled = false;
				this.HWButton.Enabled = false;
				this.DrawBackButton.Enabled = false;
			}
		}

		/// <summary>
		/// Loads the current bill through the server query operation and shows it with
		/// BillBrowseData, passing false. When Copy is set, the checker-based refresh is skipped,
		/// so the buttons keep what ToolState gave them.
		/// </summary>
		private void BrowseOperation()
		{
			System.Data.DataSet BrowseDataSet=null;
			if(QueryOperation(ServerQueryOperationObjectCode,out BrowseDataSet)==true)
			{
				BillBrowseData(BrowseDataSet,false);
				if(Copy==false)
					ToolStateData();
			}
			else
			{
				// A failed query in Browse resets the input controls, so the form does not keep
				// showing a stale bill.
				if(OperationState == (int)OperationEnumType.Browse)
					BillInputControlResume();
				// The error text is read from the first row of the "Exception" table whenever a
				// result set came back.
				if(BrowseDataSet!=null)
					ZENLEREX.Win.Common.MessageWindow.Show(BrowseDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			 }
			if(BrowseDataSet!=null) BrowseDataSet.Dispose();
		}

		/// <summary>
		/// Validates the bill, collects its data with GetBillData, then picks the server operation
		/// from OperationState. Insert uses the insert operation. Edit uses either the HW operation
		/// or the normal update, depending on HWFlag. On success the state becomes Browse, which
		/// fires OperationStateChange and refreshes the buttons. In any other state nothing is
		/// saved.
		/// </summary>
		private void SaveButtonOperation()
		{
			//验证单据合理性
			if(!BillDataValidity())
				return;

			System.Data.DataSet SaveResultDataSet=null;
			System.Data.DataSet SaveData = GetBillData;

			switch(OperationState) 
			{
				case (int)OperationEnumType.Insert:
					if(SaveOperation(ServerInsertOperationObjectCode,SaveData,out SaveResultDataSet)==true)
						OperationState = (int)OperationEnumType.Browse;
					else
						ZENLEREX.Win.Common.MessageWindow.Show(SaveResultDataSet.Tables[0].Rows[0]["Message"].ToString(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				break;
				case (int)OperationEnumType.Edit: //编辑状态
					// HWFlag selects the HW save path only while in Edit. It is reset only after
					// that save succeeds.
					if(HWFlag)
					{
						if(SaveOperation("Ft_ExportTask_HWOperation",SaveData,out SaveResultDataSet)==true)
						{
							OperationState = (int)OperationEnumType.Browse;
							HWFlag = false;
						}
						else
							ZENLEREX.Win.Common.MessageWindow.Show(SaveResultDataSet.Tables[0].Rows[0]["Message"].ToString(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					}
					else
					{
						if(SaveOperation(ServerUpdateOperationObjectCode,SaveData,out SaveResultDataSet)==true)
							OperationState = (int)OperationEnumType.Browse;
						else
							ZENLEREX.Win.Common.MessageWindow.Show(SaveResultDataSet.Tables[0].Rows[0]["Message"].ToString(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					}
				break;
			}
		}

		/// <summary>
		/// Delete needs a loaded bill, which means a non-empty ExportTaskMainID. The bill must also
		/// be unchecked under the same empty-or-"null" test as ToolStateData. The user then
		/// confirms, and a null QueryCondition makes the method return without a message.
		/// </summary>
		private void DelButtonOperation()
		{
			System.Data.DataSet DeleteResultDataSet=null;

			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			else if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
				ZENLEREX.Win.Common.MessageWindow.Show("当前单据已审核,不能删除！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			else
			{
				if(this.QueryCondition==null)
					return;

				if(ZENLEREX.Win.Common.MessageWindow.Show("是否删除当前单据？",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.YesNo,System.Windows.Forms.MessageBoxIcon.Question)==System.Windows.Forms.DialogResult.No)
					return;

				if(this.DeleteOperation(ServerDelOperationObjectCode,out DeleteResultDataSet)==true)
				{
					// After a successful delete the inputs are cleared first, then the query is
					// run again if QueryCondition is still set, so the form shows whatever that
					// condition now returns.
					BillInputControlResume();
					//刷新当前数据;
					if(this.QueryCondition!=null)
						BrowseOperation();
				}
				else
					ZENLEREX.Win.Common.MessageWindow.Show(DeleteResultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Uses the same guards as delete. The state switches to Edit before the fields are
		/// touched, so ToolState has already run when Maker, MakerName and MakeDate are overwritten
		/// with the current user and StaticVariable.NewDateTime. Every edit therefore re-stamps the
		/// maker.
		/// </summary>
		private void UpdateButtonOperation()
		{
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			else if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
				ZENLEREX.Win.Common.MessageWindow.Show("当前单据已审核,不能修改！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			else
			{
				OperationState = (int)OperationEnumType.Edit;
				FindControl("Maker").Text = ZENLEREX.Win.Common.StaticVariable.OperationUserCode.Trim();
				FindControl("MakerName").Text = ZENLEREX.Win.Common.StaticVariable.OperationUserName.Trim();
				FindControl("MakeDate").Text = ZENLEREX.Win.Common.StaticVariable.NewDateTime.ToString();
			}


		}

		/// <summary>
		/// HWFlag is cleared before returning to Browse, so a later plain edit saves through the
		/// normal update operation.
		/// </summary>
		private void QuitButtonOperation()
		{
			HWFlag = false;
			// Setting Browse fires OperationStateChange, which restores the Browse buttons. The
			// inputs are then reset and the bill reloaded, which throws away unsaved edits.
			OperationState = (int)OperationEnumType.Browse;
			BillInputControlResume();
			//刷新当前数据;
			if(this.QueryCondition!=null)
				BrowseOperation();
		}

		/// <summary>
		/// Checks the loaded bill by sending the query condition plus a Checker row and a CheckDate
		/// row to the server check operation.
		/// </summary>
		private void CheckButtonOperation()
		{
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			else
			{
				System.Data.DataSet CheckResult=null;

				// A copy is extended so the extra Name/Value rows never enter the shared
				// QueryCondition table, which later queries and deletes still use.
				System.Data.DataTable TmpTable = this.QueryCondition.Copy();
				System.Data.DataRow CheckRow =TmpTable.NewRow();
				CheckRow["Name"] ="Checker";
				CheckRow["Value"] =ZENLEREX.Win.Common.StaticVariable.OperationUserCode;
				TmpTable.Rows.Add(CheckRow);
				CheckRow =TmpTable.NewRow();
				CheckRow["Name"] ="CheckDate";
				CheckRow["Value"] =ZENLEREX.Win.Common.StaticVariable.NewDateTime.ToString();
				TmpTable.Rows.Add(CheckRow);

				// On success the checker fields are filled in locally rather than reloaded.
				// ToolStateData then sees a non-empty checker and switches to the checked button
				// set.
				if(this.CheckOperation(ServerCheckOperationObjectCode,TmpTable,out CheckResult)==true)
				{
					this.FindControl(this.CheckObjectCode).Text = ZENLEREX.Win.Common.StaticVariable.OperationUserCode;
					this.FindControl("CheckerName").Text = ZENLEREX.Win.Common.StaticVariable.OperationUserName;
					this.FindControl("CheckDate").Text = ZENLEREX.Win.Common.StaticVariable.NewDateTime.ToString();
					this.ToolStateData();
				}
				else
					ZENLEREX.Win.Common.MessageWindow.Show(CheckResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Abandon-check sends only a copy of the query condition.
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
				ZENLEREX.Win.Common.MessageWindow.Show("当前无可操作的单据！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			else
			{
				System.Data.DataSet CheckResult=null;

				System.Data.DataTable TmpTable = this.QueryCondition.Copy();

				if(this.CheckOperation(ServerAbandonCheckOperationObjectCode,TmpTable,out CheckResult)==true)
				{
					// Clearing the checker to an empty string is what makes the following
					// ToolStateData treat the bill as unchecked again.
					this.FindControl(this.CheckObjectCode).Text = "";
					this.FindControl("CheckDate").Text = "";
					this.FindControl("CheckerName").Text = "";
					this.ToolStateData();
				}
				else
					ZENLEREX.Win.Common.MessageWindow.Show(CheckResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

				if(CheckResult != null)
					CheckResult.Dispose();
			}
		}

		private void CloseButtonOperation()
		{
		}

		private void OpenButtonOperation()
		{
		}

		/// <summary>
		/// Runs when the main part of QuoteButton is clicked and does the same work as the
		/// export-contract menu item. It opens the contract reference dialog and loads whatever it
		/// returns into the grid and the header.
		/// </summary>
		private void QuoteButtonOperation()
		{
				
				ZENLEREX.Client.Ft.Ft_ExportReferContractDsc ReferDsc= new ZENLEREX.Client.Ft.Ft_ExportReferContractDsc();
				ReferDsc.GridName = "Grid";
				ReferDsc.ShowDialog();
				ReferDsc.Dispose();
				if(ReferDsc.SelectData != null)
				{
					ZENLEREX.Win.UserControl.GridInput MGrid = (ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName);
					// ReferenceDataOperation is true only while the grid's data source is
					// replaced, around the GridDataSource assignment.
					MGrid.ReferenceDataOperation = true;
					MGrid.GridDataSource = ReferDsc.SelectData.Tables[0];
					// The returned table is renamed to the form's main table name before
					// BillBrowseData, passing true, copies it into the header fields.
					ReferDsc.SelectData.Tables[0].TableName = this.MainTableName;
					MGrid.ReferenceDataOperation = false;
					this.BillBrowseData(ReferDsc.SelectData,true);
					// This CompanyID setting is followed by UpdateInputControlStateData, which
					// sets CompanyID again from both ContractCode and CreditMainID. That later
					// value is the one that stands.
					if(FindControl("ContractCode").Text =="" || FindControl("ContractCode").Text =="null") 
						((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = true;
					else
						((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = false;
					UpdateInputControlStateData();
					MGrid.SumOperation();
				}
		}

		/// <summary>
		/// AccRate is read-only when StandardFlag parses to 1 or the form is in Browse. For
		/// example, StandardFlag "0" in Insert leaves it editable.
		/// </summary>
		private void ControlAccRate()
		{
			if(int.Parse(FindControl("StandardFlag").Text)==1 || OperationState ==(int)OperationEnumType.Browse) 
				((ZENLEREX.Win.UserControl.MyInputText)FindControl("AccRate")).ReadOnly = true; 
			else
				((ZENLEREX.Win.UserControl.MyInputText)FindControl("AccRate")).ReadOnly = false; 
		}

		/// <summary>
		/// Recomputes the converted columns of every data row from the unconverted ones at the
		/// given rate. Quantity, WholeMoney and TaxUnitPrice are not changed. Rounding goes through
		/// MoneyDeci for amounts and UnitPriceDeci for prices. For example, WholeMoney 1000 at rate
		/// 6.5 gives a WholeMoneyCap of 6500.
		/// </summary>
		private void AccRateChange(decimal AccRate)
		{
			decimal WholeMoney = 0;
			decimal TaxUnitPrice = 0;
			ZENLEREX.Win.UserControl.GridInput MGrid = (ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName);
			// The loop skips the fixed header rows and covers exactly AvailabilityDataRows rows.
			// With one fixed row and three data rows, i runs from 1 to 3.
			for(int i=MGrid.Rows.Fixed;i< MGrid.AvailabilityDataRows + MGrid.Rows.Fixed;i++)
			{
				WholeMoney = 0;
				TaxUnitPrice = 0;
				if(MGrid[i,"WholeMoney"] != null)
					WholeMoney = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(decimal.Parse(MGrid[i,"WholeMoney"].ToString()));
				// A zero or empty source value leaves its converted cell null rather than 0.
				if(WholeMoney != 0)
					MGrid[i ,"WholeMoneyCap"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(WholeMoney*AccRate);
				else
					MGrid[i ,"WholeMoneyCap"] = null;

				if(MGrid[i,"TaxUnitPrice"] != null)
					TaxUnitPrice = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(decimal.Parse(MGrid[i,"TaxUnitPrice"].ToString()));
				if(TaxUnitPrice != 0)
					MGrid[i ,"TaxUnitPriceCap"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(TaxUnitPrice*AccRate);
				else
					MGrid[i ,"TaxUnitPriceCap"] = null;
			}
		}

		/// <summary>
		/// The bill counts as referenced when ContractCode is neither empty nor "null", or when
		/// CreditMainID is neither "0" nor "null". A referenced bill keeps its grid rows fixed (no
		/// row inserts, fixed-row input shown) and locks CompanyID. An unreferenced bill reverses
		/// all three settings.
		/// </summary>
		private void UpdateInputControlStateData()
		{
			if((FindControl("ContractCode").Text !="" && FindControl("ContractCode").Text !="null") 
				|| (FindControl("CreditMainID").Text !="0" && FindControl("CreditMainID").Text !="null")) 
			{
				((ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName)).ShowFixedRowInput = true;
				((ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName)).ShowInsert = false;
				((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = false;
			}
			else
			{
				((ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName)).ShowFixedRowInput = false;
				((ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName)).ShowInsert = true;
				((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = true;
			}
			// This runs last, so AccRate's read-only flag always follows the same call.
			ControlAccRate();
		}

		/// <summary>
		/// HeadPage, EndPage, TopPage and DownPage report whether a record was found. The bill is
		/// reloaded only when one of them succeeds.
		/// </summary>
		private void HeadRowButtonOperation()
		{
			if(HeadPage())
				BrowseOperation();
		}

		private void EndRowButtonOperation()
		{
			if(EndPage())
				BrowseOperation();
		}

		/// <summary>
		/// When moving to the previous record fails, the first record is tried instead, so pressing
		/// previous at the start reloads the first bill.
		/// </summary>
		private void TopRowButtonOperation()
		{
			if(TopPage())
				BrowseOperation();
			else if(HeadPage())
				BrowseOperation();
		}

		/// <summary>
		/// When moving to the next record fails, the last record is tried instead.
		/// </summary>
		private void DownRowButtonOperation()
		{
			if(DownPage())
				BrowseOperation();
			else if(EndPage())
				BrowseOperation();
		}

		/// <summary>
		/// Asks for a new bill ID and bill code, based on the selected company, BillIdNumberCode
		/// and the BillDate text. Without a selected company it returns and leaves both fields
		/// unchanged.
		/// </summary>
		private void GetBillIdCodeOperation()
		{

			ZENLEREX.Win.UserControl.InputComboBox MCompanyIDControl = (ZENLEREX.Win.UserControl.InputComboBox)this.FindControl("CompanyID");
			if(MCompanyIDControl.SelectedValue == null) return;

			string BillIDTmp,BillCodeTmp;

			// The results go into the controls named by BillCodeObjectCode and BillIDObjectCode,
			// and only when GetBillIdCode reports success.
			if(this.GetBillIdCode(MCompanyIDControl.SelectedValue.ToString(),this.BillIdNumberCode,this.FindControl(this.GetKyYearPeriodDateObjectCode).Text,"",false,out BillIDTmp,out BillCodeTmp)==true)
			{
				this.FindControl(this.BillCodeObjectCode).Text    = BillCodeTmp;
				this.FindControl(this.BillIDObjectCode).Text      = BillIDTmp;
			}
		}
		#region Event 事件定义
		/// <summary>
		/// ToolState runs first, so in Browse the checker-based settings from ToolStateData
		/// override the default where both Check and abandon-check are enabled. Entering Insert
		/// requests a fresh bill ID and code right away.
		/// </summary>
		private void Ft_ExportTaskBill_OperationStateChange(object sender, System.EventArgs e)
		{
			ToolState();
			if(OperationState == (int)OperationEnumType.Insert)
				GetBillIdCodeOperation();
			if(OperationState==(int)OperationEnumType.Browse)
				ToolStateData();
		}

		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons without a Tag, such as the separators, are ignored. Every other click passes
			// SecurityOperation before the switch runs.
			if(e.Button.Tag == null) return;
			if(!SecurityOperation(sender,e.Button.Tag.ToString())) return;
			switch (e.Button.Tag.ToString())
			{
				case "AddButton": //新增
					// Setting Insert fires OperationStateChange, which sets the buttons and
					// fetches a new bill ID. The input state is recalculated after that.
					this.OperationState=(int)OperationEnumType.Insert;
					UpdateInputControlStateData();

					// QueryKjYear and QueryPeriod hold BillDate's year and month as plain
					// integers, so month three is written as "3".
					FindControl("QueryKjYear").Text = DateTime.Parse(FindControl("BillDate").Text).Year.ToString();
					FindControl("QueryPeriod").Text = DateTime.Parse(FindControl("BillDate").Text).Month.ToString();

				break;
				case "UpdateButton":
					UpdateButtonOperation();
				break;
				case "QuitButton":
					QuitButtonOperation();
				break;
				case "SaveButton":
					SaveButtonOperation();
				break;
				case "DelButton":
					DelButtonOperation();
				break;
				case "CheckButton":
					CheckButtonOperation();
				break;
				case "AbandonCheckButton":
					AbandonCheckButtonOperation();
				break;
				case "HeadRowButton":
					HeadRowButtonOperation();
				break;
				case "EndRowButton":
					EndRowButtonOperation();
				break;
				case "TopRowButton":
					TopRowButtonOperation();
				break;
				case "DownRowButton":
					DownRowButtonOperation();
				break;
				case "SysHelpButton":
					// Sends an F1 keystroke. This form's own KeyDown case for F1 does nothing.
					System.Windows.Forms.SendKeys.Send("{F1}");
				break;
				case "ExitButton":
					this.Close();
				break;
				case "QuoteButton":
					QuoteButtonOperation();
				break;
				case "HXButton":
					HX();
					break;
				case "YFButton":
					YF();
					break;
				case "JHButton":
					JH();
					break;
				case "YJButton":
					YJButtonOperation();
					break;
				case "SJButton":
					SJButtonOperation();
					break;
				case "CdButton":
					CdButtonOperation();
					break;
				case "HWButton":
					HWOperation();
					break;
				case "DrawBackButton":
					DrawBackOperation();
					break;
			}

		}

		/// <summary>
		/// Reads the bill ID before the dialog opens. If the dialog leaves CancelCode or CancelDate
		/// null, the action is treated as cancelled and nothing is sent.
		/// </summary>
		private void HX()
		{
			string ExportTaskMainID = FindControl("ExportTaskMainID").Text.Trim();
			ZENLEREX.Client.Ft.Ft_ExportTaskHX HXOperation = new ZENLEREX.Client.Ft.Ft_ExportTaskHX();
			HXOperation.ShowDialog();
			HXOperation.Dispose();
			if(HXOperation.CancelCode == null || HXOperation.CancelDate == null)
				return;
			// The server expects a table named "Condition" with Name and Value columns, one row
			// per parameter. Here those rows are ExportTaskMainID, CancelCode and CancelDate.
			System.Data.DataTable TmpTable = new System.Data.DataTable("Condition");
			TmpTable.Columns.Add("Name");
			TmpTable.Columns.Add("Value");
			System.Data.DataRow MyRow = TmpTable.NewRow();
			MyRow["Name"] = "ExportTaskMainID"; 
			MyRow["Value"] = ExportTaskMainID;
			TmpTable.Rows.Add(MyRow);
			MyRow = TmpTable.NewRow();
			MyRow["Name"] = "CancelCode"; 
			MyRow["Value"] = HXOperation.CancelCode;
			TmpTable.Rows.Add(MyRow);
			MyRow = TmpTable.NewRow();
			MyRow["Name"] = "CancelDate"; 
			MyRow["Value"] = HXOperation.CancelDate;
			TmpTable.Rows.Add(MyRow);

			System.Data.DataSet TmpDataSet;
		
			// The action is sent through CheckOperation under the name "Ft_ExportTaskHX". On
			// success the two values are copied into the form fields directly, without reloading
			// the bill.
			if(CheckOperation("Ft_ExportTaskHX",TmpTable,out TmpDataSet)==true)
			{
				FindControl("CancelCode").Text = HXOperation.CancelCode;
				FindControl("CancelDate").Text = HXOperation.CancelDate;
				ZENLEREX.Win.Common.MessageWindow.Show("核销成功！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
				ZENLEREX.Win.Common.MessageWindow.Show(TmpDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

			if(TmpDataSet != null)
				TmpDataSet.Dispose();
		}

		/// <summary>
		/// Follows the HX pattern with a single PayDate value. A null PayDate means cancel, and
		/// success writes it to the PayDate field.
		/// </summary>
		private void YF()
		{
			string ExportTaskMainID = FindControl("ExportTaskMainID").Text.Trim();
			ZENLEREX.Client.Ft.Ft_ExportTaskYF YFOperation = new ZENLEREX.Client.Ft.Ft_ExportTaskYF();
			YFOperation.ShowDialog();
			YFOperation.Dispose();

			if(YFOperation.PayDate == null)
				return;
			System.Data.DataTable TmpTable = new System.Data.DataTable("Condition");
			TmpTable.Columns.Add("Name");
			TmpTable.Columns.Add("Value");
			System.Data.DataRow MyRow = TmpTable.NewRow();
			MyRow["Name"] = "ExportTaskMainID"; 
			MyRow["Value"] = ExportTaskMainID;
			TmpTable.Rows.Add(MyRow);
			MyRow = TmpTable.NewRow();
			MyRow["Name"] = "PayDate"; 
			MyRow["Value"] = YFOperation.PayDate;
			TmpTable.Rows.Add(MyRow);
			System.Data.DataSet TmpDataSet;
		
			if(CheckOperation("Ft_ExportTaskYF",TmpTable,out TmpDataSet)==true)
			{
				FindControl("PayDate").Text = YFOperation.PayDate;
				ZENLEREX.Win.Common.MessageWindow.Show("议付成功！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
				ZENLEREX.Win.Common.MessageWindow.Show(TmpDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

			if(TmpDataSet != null)
				TmpDataSet.Dispose();
		}

		/// <summary>
		/// Follows the HX pattern with a single OverDate value sent as "Ft_ExportTaskJH". Success
		/// writes it to the OverDate field.
		/// </summary>
		private void JH()
		{
			string ExportTaskMainID = FindControl("ExportTaskMainID").Text.Trim();
			ZENLEREX.Client.Ft.Ft_ExportTaskJH JHOperation = new ZENLEREX.Client.Ft.Ft_ExportTaskJH();
			JHOperation.ShowDialog();
			JHOperation.Dispose();

			if(JHOperation.OverDate == null)
				return;
			System.Data.DataTable TmpTable = new System.Data.DataTable("Condition");
			TmpTable.Columns.Add("Name");
			TmpTable.Columns.Add("Value");
			System.Data.DataRow MyRow = TmpTable.NewRow();
			MyRow["Name"] = "ExportTaskMainID"; 
			MyRow["Value"] = ExportTaskMainID;
			TmpTable.Rows.Add(MyRow);
			MyRow = TmpTable.NewRow();
			MyRow["Name"] = "OverDate"; 
			MyRow["Value"] = JHOperation.OverDate;
			TmpTable.Rows.Add(MyRow);
			System.Data.DataSet TmpDataSet;
		
			if(CheckOperation("Ft_ExportTaskJH",TmpTable,out TmpDataSet)==true)
			{
				FindControl("OverDate").Text = JHOperation.OverDate;
				ZENLEREX.Win.Common.MessageWindow.Show("结汇成功！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
				ZENLEREX.Win.Common.MessageWindow.Show(TmpDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

			if(TmpDataSet != null)
				TmpDataSet.Dispose();
		}

		/// <summary>
		/// Sets the accounting year and period from BillDate for any non-Browse start, and sets
		/// AccRate editability and the Quote drop-down before the first ToolState.
		/// </summary>
		private void Ft_ExportTaskBill_Load(object sender, System.EventArgs e)
		{
			if(OperationState!=(int)OperationEnumType.Browse)
			{
				FindControl("QueryKjYear").Text = DateTime.Parse(FindControl("BillDate").Text).Year.ToString();
				FindControl("QueryPeriod").Text = DateTime.Parse(FindControl("BillDate").Text).Month.ToString();
			}
			ControlAccRate();


			this.QuoteButton.DropDownMenu = this.QuoteMenu;
			ToolState();
			// A Copy start loads its source bill just as Browse does.
			if(OperationState==(int)OperationEnumType.Browse || Copy)
			{
				BrowseOperation();
				// Copy is cleared only after BrowseOperation has read it to skip ToolStateData, so
				// later reloads refresh the checker buttons normally.
				Copy = false;
			}
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("OriginalCreditCode")).ReadOnly=true;

		}

		/// <summary>
		/// Shortcut keys act only when the matching toolbar button is enabled, so they follow the
		/// same state rules as the toolbar. Save and the navigation Tags have no case in
		/// SecurityOperation, so the missing permission calls for F6 and the Ctrl keys match the
		/// toolbar's result.
		/// </summary>
		private void Ft_ExportTaskBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode) 
			{
				case System.Windows.Forms.Keys.F5:
					if(AddButton.Enabled) 
					{
						// F5 checks rights and starts a new bill the same way as the toolbar Add
						// button.
						if(!SecurityOperation(sender,AddButton.Tag.ToString())) return;
						// Repeats the toolbar Add sequence. The state change has to come first so
						// a new bill ID exists before the input state and the year and period are
						// set.
						OperationState=(int)OperationEnumType.Insert;
						UpdateInputControlStateData();
						FindControl("QueryKjYear").Text = DateTime.Parse(FindControl("BillDate").Text).Year.ToString();
						FindControl("QueryPeriod").Text = DateTime.Parse(FindControl("BillDate").Text).Month.ToString();
					}
				break;
				case System.Windows.Forms.Keys.F3:
					if(UpdateButton.Enabled)
					{
						if(!SecurityOperation(sender,UpdateButton.Tag.ToString())) return;
						UpdateButtonOperation();
					}
				break;
				case System.Windows.Forms.Keys.F6:
					if(SaveButton.Enabled)
						SaveButtonOperation();
				break;
				case System.Windows.Forms.Keys.PageDown:
					// ModifierKeys is read at the moment the key is handled, so the Ctrl key must
					// be held down together with PageDown.
					if(((ModifierKeys & System.Windows.Forms.Keys.Control)==System.Windows.Forms.Keys.Control))
						if(DownRowButton.Enabled) DownRowButtonOperation();
				break;
				case System.Windows.Forms.Keys.PageUp:
					if(((ModifierKeys & System.Windows.Forms.Keys.Control)==System.Windows.Forms.Keys.Control))
						if(TopRowButton.Enabled) TopRowButtonOperation();
				break;
				case System.Windows.Forms.Keys.Home:
					if(((ModifierKeys & System.Windows.Forms.Keys.Control)==System.Windows.Forms.Keys.Control))
						if(HeadRowButton.Enabled) HeadRowButtonOperation();
				break;
				case System.Windows.Forms.Keys.End:
					if(((ModifierKeys & System.Windows.Forms.Keys.Control)==System.Windows.Forms.Keys.Control))
						if(EndRowButton.Enabled) EndRowButtonOperation();
				break;
				case System.Windows.Forms.Keys.F1:
					break;
			}
		}

		/// <summary>
		/// Keeps Quantity, TaxUnitPrice and WholeMoney consistent within the edited row. It also
		/// fills the converted columns at the AccRate taken from the header, where an empty or
		/// "null" rate counts as 0.
		/// </summary>
		private void Ft_ExportTaskBill_InputGridCellEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			ZENLEREX.Win.UserControl.GridInput MGrid = (ZENLEREX.Win.UserControl.GridInput)sender;
			decimal Quantity = 0;
			decimal TaxUnitPrice = 0;
			decimal WholeMoney = 0;
			decimal AccRate = 0;
			if(FindControl("AccRate").Text.Trim() !="null" && FindControl("AccRate").Text.Trim() !="") 
				AccRate = decimal.Parse(FindControl("AccRate").Text.Trim());

			if(e.ColumnName == "Quantity" || e.ColumnName == "TaxUnitPrice" || e.ColumnName == "WholeMoney")
			{
				// With no rate, any edit to the three value columns clears all five amount and
				// price cells of the row. A rate must therefore be entered before amounts can be
				// kept.
				if(AccRate == 0)
				{
					MGrid[e.Row ,"Quantity"] = null;
					MGrid[e.Row ,"TaxUnitPrice"] = null;
					MGrid[e.Row ,"WholeMoney"] = null;
					MGrid[e.Row ,"TaxUnitPriceCap"] = null;
					MGrid[e.Row ,"WholeMoneyCap"] =null;
					return;
				}
			}

			// A Quantity edit recomputes WholeMoney as Quantity times TaxUnitPrice. For example,
			// Quantity 10 and TaxUnitPrice 2.5 at rate 6.5 give WholeMoney 25, WholeMoneyCap 162.5
			// and TaxUnitPriceCap 16.25, before the rounding helpers apply.
			if(e.ColumnName == "Quantity")  //根据单价、数量求金额
			{
				if(MGrid[e.Row ,"Quantity"] != null)
					Quantity = ZENLEREX.Win.Common.CommonFunction.NumberDeci(decimal.Parse(MGrid[e.Row ,"Quantity"].ToString()));
				if(MGrid[e.Row,"TaxUnitPrice"] != null)
					TaxUnitPrice = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(decimal.Parse(MGrid[e.Row,"TaxUnitPrice"].ToString()));
				WholeMoney = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(Quantity * TaxUnitPrice);
				// A product of zero, for example when no price has been entered yet, leaves both
				// amount cells null rather than 0.
				if(WholeMoney != 0)
				{
					MGrid[e.Row ,"WholeMoney"] = WholeMoney;
					MGrid[e.Row ,"WholeMoneyCap"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(WholeMoney*AccRate);
				}
				else
				{
					MGrid[e.Row ,"WholeMoney"] = null;
					MGrid[e.Row ,"WholeMoneyCap"] =null;
				}
				if(TaxUnitPrice !=0)
					MGrid[e.Row ,"TaxUnitPriceCap"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(TaxUnitPrice*AccRate);
				else
					MGrid[e.Row ,"TaxUnitPriceCap"] = null;
			} 
			else if(e.ColumnName == "TaxUnitPrice") //根据数量、单价求金额
			{
				if(MGrid[e.Row ,"Quantity"] != null)
					Quantity = ZENLEREX.Win.Common.CommonFunction.NumberDeci(decimal.Parse(MGrid[e.Row ,"Quantity"].ToString()));
				if(MGrid[e.Row,"TaxUnitPrice"] != null)
					TaxUnitPrice = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(decimal.Parse(MGrid[e.Row,"TaxUnitPrice"].ToString()));
				WholeMoney = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(Quantity * TaxUnitPrice);
				if(WholeMoney != 0)
				{
					MGrid[e.Row ,"WholeMoney"] = WholeMoney;
					MGrid[e.Row ,"WholeMoneyCap"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(WholeMoney*AccRate);
				}
				else
				{
					MGrid[e.Row ,"WholeMoney"] = null;
					MGrid[e.Row ,"WholeMoneyCap"] =null;
				}
				if(TaxUnitPrice !=0)
					MGrid[e.Row ,"TaxUnitPriceCap"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(TaxUnitPrice*AccRate);
				else
					MGrid[e.Row ,"TaxUnitPriceCap"] = null;
			} 
			else if(e.ColumnName == "WholeMoney") //根据数量、金额求单价
			{
				if(MGrid[e.Row ,"Quantity"] != null)
					Quantity = ZENLEREX.Win.Common.CommonFunction.NumberDeci(decimal.Parse(MGrid[e.Row ,"Quantity"].ToString()));
				if(MGrid[e.Row,"WholeMoney"] != null)
					WholeMoney = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(decimal.Parse(MGrid[e.Row,"WholeMoney"].ToString()));
				// A zero quantity avoids the division, giving a price of 0, and that later clears
				// both price cells.
				if(Quantity == 0) TaxUnitPrice = 0;
				else
					TaxUnitPrice = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(WholeMoney/Quantity);
				if(WholeMoney != 0)
				{
					// The edited amount is written back in its MoneyDeci-rounded form.
					MGrid[e.Row ,"WholeMoney"] = WholeMoney;
					MGrid[e.Row ,"WholeMoneyCap"] = ZENLEREX.Win.Common.CommonFunction.MoneyDeci(WholeMoney*AccRate);
				}
				else
				{
					MGrid[e.Row ,"WholeMoney"] = null;
					MGrid[e.Row ,"WholeMoneyCap"] =null;
				}
				if(TaxUnitPrice !=0)
				{
					MGrid[e.Row ,"TaxUnitPrice"] = ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(TaxUnitPrice);
					MGrid[e.Row ,"TaxUnitPriceCap"] =ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(TaxUnitPrice*AccRate);
				}
				else
				{
					MGrid[e.Row ,"TaxUnitPrice"] = null;
					MGrid[e.Row ,"TaxUnitPriceCap"] = null;
				}
			}
		}

		/// <summary>
		/// Runs when a header text box is left after its text changed. Leaving ForeignCurrCode or
		/// AccRate re-converts every grid row at the current AccRate text, skipped when that text
		/// is empty or "null". Leaving BillDate resets the accounting year and period.
		/// </summary>
		private void Ft_ExportTaskBill_InputTextTextChangedLeave(object sender, System.EventArgs e)
		{
			ZENLEREX.Win.UserControl.MyInputText ObjectName = (ZENLEREX.Win.UserControl.MyInputText)sender;
			ZENLEREX.Win.UserControl.GridInput MGrid = (ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName);
			if(ObjectName.Name == "ForeignCurrCode" || ObjectName.Name == "AccRate")
			{
				string RateText = FindControl("AccRate").Text.Trim();
				if(RateText != "" && RateText != "null")
				{
					AccRateChange(decimal.Parse(RateText));
				}
			}
			if(ObjectName.Name == "BillDate")
			{
				FindControl("QueryKjYear").Text = DateTime.Parse(FindControl("BillDate").Text).Year.ToString();
				FindControl("QueryPeriod").Text = DateTime.Parse(FindControl("BillDate").Text).Month.ToString();
			}
		}

		/// <summary>
		/// Maps a button Tag to a permission code and returns CommonFunction.Security's answer for
		/// it. An empty Tag, or any Tag without a case, returns true.
		/// </summary>
		private bool SecurityOperation(object sender,string KeyString)
		{
			/* 控制的对象：按钮  控制属性Tag      */
			if(KeyString.Trim()=="")
				return true;
			else
			{				
				string AddSecurityCode		= "Ft_ExportTask_Edit";		//新增权限
				string CheckSecurityCode	= "Ft_ExportTask_Check";			//审核权限
				string SjSecurityCode		= "Ft_ExportTask_SjDate";
				string YjSecurityCode		= "Ft_ExportTask_YjDate";
				string CdSecurityCode		= "Ft_ExportTask_CdDate";
				string HxSecurityCode		= "Ft_ExportTask_HxDate";
				string YfSecurityCode		= "Ft_ExportTask_YfDate";
				string JhSecurityCode		= "Ft_ExportTask_JhDate";
				string HwSecurityCode		= "Ft_ExportTask_Hw";
			
				switch (KeyString)
				{
					// Add, update and delete all share one edit permission code; check and
					// abandon-check share another.
					case "AddButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(AddSecurityCode);
					case "UpdateButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(AddSecurityCode);
					case "DelButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(AddSecurityCode);
					case "CheckButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(CheckSecurityCode);
					case "AbandonCheckButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(CheckSecurityCode);
					case "YJButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(YjSecurityCode);
					case "SJButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(SjSecurityCode);
					case "CdButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(CdSecurityCode);
					case "HXButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(HxSecurityCode);
					case "YFButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(YfSecurityCode);
					case "JHButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(JhSecurityCode);
					case "HWButton":
						return ZENLEREX.Win.Common.CommonFunction.Security(HwSecurityCode);
				}
			}
			return true;
		}

		/// <summary>
		/// Follows the HX pattern with a single YJDate value sent as "Ft_ExportTaskYJ". Success
		/// writes it to the YJDate field.
		/// </summary>
		private void YJButtonOperation()
		{
			string ExportTaskMainID = FindControl("ExportTaskMainID").Text.Trim();
			ZENLEREX.Client.Ft.Ft_ExportTaskYJ YJOperation = new ZENLEREX.Client.Ft.Ft_ExportTaskYJ();
			YJOperation.ShowDialog();
			YJOperation.Dispose();

			if(YJOperation.YJDate == null)
				return;
			System.Data.DataTable TmpTable = new System.Data.DataTable("Condition");
			TmpTable.Columns.Add("Name");
			TmpTable.Columns.Add("Value");
			System.Data.DataRow MyRow = TmpTable.NewRow();
			MyRow["Name"] = "ExportTaskMainID"; 
			MyRow["Value"] = ExportTaskMainID;
			TmpTable.Rows.Add(MyRow);
			MyRow = TmpTable.NewRow();
			MyRow["Name"] = "YJDate"; 
			MyRow["Value"] = YJOperation.YJDate;
			TmpTable.Rows.Add(MyRow);
			System.Data.DataSet TmpDataSet;
		
			if(CheckOperation("Ft_ExportTaskYJ",TmpTable,out TmpDataSet)==true)
			{
				FindControl("YJDate").Text = YJOperation.YJDate;
				ZENLEREX.Win.Common.MessageWindow.Show("执行成功！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
				ZENLEREX.Win.Common.MessageWindow.Show(TmpDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

			if(TmpDataSet != null)
				TmpDataSet.Dispose();
		}

		/// <summary>
		/// Follows the HX pattern with a single SJDate value sent as "Ft_ExportTaskSJ". Success
		/// writes it to the SJDate field.
		/// </summary>
		private void SJButtonOperation()
		{
			string ExportTaskMainID = FindControl("ExportTaskMainID").Text.Trim();
			ZENLEREX.Client.Ft.Ft_ExportTaskSJ SJOperation = new ZENLEREX.Client.Ft.Ft_ExportTaskSJ();
			SJOperation.ShowDialog();
			SJOperation.Dispose();

			if(SJOperation.SJDate == null)
				return;
			System.Data.DataTable TmpTable = new System.Data.DataTable("Condition");
			TmpTable.Columns.Add("Name");
			TmpTable.Columns.Add("Value");
			System.Data.DataRow MyRow = TmpTable.NewRow();
			MyRow["Name"] = "ExportTaskMainID"; 
			MyRow["Value"] = ExportTaskMainID;
			TmpTable.Rows.Add(MyRow);
			MyRow = TmpTable.NewRow();
			MyRow["Name"] = "SJDate"; 
			MyRow["Value"] = SJOperation.SJDate;
			TmpTable.Rows.Add(MyRow);
			System.Data.DataSet TmpDataSet;
		
			if(CheckOperation("Ft_ExportTaskSJ",TmpTable,out TmpDataSet)==true)
			{
				FindControl("SJDate").Text = SJOperation.SJDate;
				ZENLEREX.Win.Common.MessageWindow.Show("执行成功！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
				ZENLEREX.Win.Common.MessageWindow.Show(TmpDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

			if(TmpDataSet != null)
				TmpDataSet.Dispose();
		}

		/// <summary>
		/// Follows the HX pattern with a single CdDate value sent as "Ft_ExportTaskCd". Success
		/// writes it to the CdDate field.
		/// </summary>
		private void CdButtonOperation()
		{
			string ExportTaskMainID = FindControl("ExportTaskMainID").Text.Trim();
			ZENLEREX.Client.Ft.Ft_ExportTaskCd CdOperation = new ZENLEREX.Client.Ft.Ft_ExportTaskCd();
			CdOperation.ShowDialog();
			CdOperation.Dispose();

			if(CdOperation.CdDate == null)
				return;
			System.Data.DataTable TmpTable = new System.Data.DataTable("Condition");
			TmpTable.Columns.Add("Name");
			TmpTable.Columns.Add("Value");
			System.Data.DataRow MyRow = TmpTable.NewRow();
			MyRow["Name"] = "ExportTaskMainID"; 
			MyRow["Value"] = ExportTaskMainID;
			TmpTable.Rows.Add(MyRow);
			MyRow = TmpTable.NewRow();
			MyRow["Name"] = "CdDate"; 
			MyRow["Value"] = CdOperation.CdDate;
			TmpTable.Rows.Add(MyRow);
			System.Data.DataSet TmpDataSet;
		
			if(CheckOperation("Ft_ExportTaskCd",TmpTable,out TmpDataSet)==true)
			{
				FindControl("CdDate").Text = CdOperation.CdDate;
				ZENLEREX.Win.Common.MessageWindow.Show("执行成功！",ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
				ZENLEREX.Win.Common.MessageWindow.Show(TmpDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

			if(TmpDataSet != null)
				TmpDataSet.Dispose();
		}

		/// <summary>
		/// Starts a restricted edit. It enters Edit, locks the header fields, CompanyID and grid
		/// editing, and sets HWFlag so the next save uses the HW operation.
		/// </summary>
		private void HWOperation()
		{
			OperationState=(int)OperationEnumType.Edit;
			// This has to come after the state change, because OperationStateChange runs
			// ToolState, which turns QuoteButton back on for Edit.
			QuoteButton.Enabled = false;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("BillDate")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("FormInvoiceCode")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("CusCode")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("ForeignCurrCode")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("AccRate")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("OriginalCreditCode")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("BoatThing")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("BoatDate")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("ToPortCode")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("PriceTermCode")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("XtCode")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.MyInputText)FindControl("Remark")).ReadOnly = true;
			((ZENLEREX.Win.UserControl.InputCheckBox)FindControl("BJFlag")).Enabled = false;
			((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = false;
			((ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName)).AllowEditing = false;
			// Stays set until a successful save or a quit clears it.
			HWFlag = true;
		}

		/// <summary>
		/// Same steps as QuoteButtonOperation: load the chosen contract's data into the grid and
		/// header, then recalculate the locks and grid totals.
		/// </summary>
		private void menuExportContract_Click(object sender, System.EventArgs e)
		{
			ZENLEREX.Client.Ft.Ft_ExportReferContractDsc ReferDsc= new ZENLEREX.Client.Ft.Ft_ExportReferContractDsc();
			ReferDsc.GridName = "Grid";
			ReferDsc.ShowDialog();
			ReferDsc.Dispose();
			if(ReferDsc.SelectData != null)
			{
				ZENLEREX.Win.UserControl.GridInput MGrid = (ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName);
				MGrid.ReferenceDataOperation = true;
				MGrid.GridDataSource = ReferDsc.SelectData.Tables[0];
				ReferDsc.SelectData.Tables[0].TableName = this.MainTableName;
				MGrid.ReferenceDataOperation = false;
				this.BillBrowseData(ReferDsc.SelectData,true);
				if(FindControl("ContractCode").Text =="" || FindControl("ContractCode").Text =="null") 
					((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = true;
				else
					((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = false;
				UpdateInputControlStateData();
				MGrid.SumOperation();
			}
		}

		/// <summary>
		/// Loads the chosen credit's data in the same way as the contract reference.
		/// </summary>
		private void menuCredit_Click(object sender, System.EventArgs e)
		{
			ZENLEREX.Client.Ft.Ft_ExportReferCreditDsc ReferDsc= new ZENLEREX.Client.Ft.Ft_ExportReferCreditDsc();
			ReferDsc.GridName = "Grid";
			ReferDsc.ShowDialog();
			ReferDsc.Dispose();
			if(ReferDsc.SelectData != null)
			{
				ZENLEREX.Win.UserControl.GridInput MGrid = (ZENLEREX.Win.UserControl.GridInput)FindControl(GridInputName);
				MGrid.ReferenceDataOperation = true;
				MGrid.GridDataSource = ReferDsc.SelectData.Tables[0];
				ReferDsc.SelectData.Tables[0].TableName = this.MainTableName;
				MGrid.ReferenceDataOperation = false;
				this.BillBrowseData(ReferDsc.SelectData,true);
				// CompanyID is locked when CreditMainID is non-empty and not "null".
				// UpdateInputControlStateData then sets it again from both reference fields.
				if(FindControl("CreditMainID").Text !="" && FindControl("CreditMainID").Text !="null") 
					((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = false;
				else
					((ZENLEREX.Win.UserControl.InputComboBox)FindControl("CompanyID")).Enabled = true;
				UpdateInputControlStateData();
				MGrid.SumOperation();
			}
		}
		#endregion

		/// <summary>
		/// Runs on any header combo box change but looks only at PayFeeType. The value "L/C" makes
		/// OriginalCreditCode editable; any other value makes it read-only.
		/// </summary>
		private void Ft_ExportTaskBill_InputComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(FindControl("PayFeeType").Text.Trim()=="L/C")
				((ZENLEREX.Win.UserControl.MyInputText)FindControl("OriginalCreditCode")).ReadOnly = false;
			else
			{
				((ZENLEREX.Win.UserControl.MyInputText)FindControl("OriginalCreditCode")).ReadOnly = true;
				// Clearing the field as well keeps a credit code from being saved for a payment
				// type that cannot edit it.
				FindControl("OriginalCreditCode").Text = "";
			}
		}

        /// <summary>
        /// Follows the HX pattern with a single DrawBackCode value sent as "Ft_ExportTaskDrawBack".
        /// Success writes it to the DrawBackCode field.
        /// </summary>
        private void DrawBackOperation()
        {
            string ExportTaskMainID = FindControl("ExportTaskMainID").Text.Trim();
            ZENLEREX.Client.Ft.Ft_ExportTaskDrawBack DrawBackOperation = new ZENLEREX.Client.Ft.Ft_ExportTaskDrawBack();
            DrawBackOperation.ShowDialog();
            DrawBackOperation.Dispose();

            if (DrawBackOperation.DrawBackCode == null)
                return;
            System.Data.DataTable TmpTable = new System.Data.DataTable("Condition");
            TmpTable.Columns.Add("Name");
            TmpTable.Columns.Add("Value");
            System.Data.DataRow MyRow = TmpTable.NewRow();
            MyRow["Name"] = "ExportTaskMainID";
            MyRow["Value"] = ExportTaskMainID;
            TmpTable.Rows.Add(MyRow);
            MyRow = TmpTable.NewRow();
            MyRow["Name"] = "DrawBackCode";
            MyRow["Value"] = DrawBackOperation.DrawBackCode;
            TmpTable.Rows.Add(MyRow);
            System.Data.DataSet TmpDataSet;

            if (CheckOperation("Ft_ExportTaskDrawBack", TmpTable, out TmpDataSet) == true)
            {
                FindControl("DrawBackCode").Text = DrawBackOperation.DrawBackCode;
                ZENLEREX.Win.Common.MessageWindow.Show("执行成功！", ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            else
                ZENLEREX.Win.Common.MessageWindow.Show(TmpDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), ZENLEREX.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);

            if (TmpDataSet != null)
                TmpDataSet.Dispose();
        }
	}
}
