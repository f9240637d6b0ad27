using System;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Ft
{
	/// <summary>
	/// Picks a letter of credit for a task: its lines with the header fields that the task takes.
	/// </summary>
	public class Ft_ExportReferCreditDsc : FrmReferDsc
	{
		public Ft_ExportReferCreditDsc()
		{
			this.Text = "引用信用证";
			this.InputControlsStylesCode = "Ft_ExportReferCreditDsc";
			this.BrowseQueryConditionColumnsCode = "CreditMainID";
			this.ServerQueryOperationObjectCode = "Ft_ExportReferCredit_Query";
			this.ServerSelectOperationObjectCode = "Ft_ExportReferCredit_Select";
		}
	}
}
