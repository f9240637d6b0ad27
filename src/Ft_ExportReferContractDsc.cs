using System;
using ZENLEREX.Win.Frm;

namespace ZENLEREX.Client.Ft
{
	/// <summary>
	/// Picks an export contract for a task: its lines with the header fields that the task takes.
	/// </summary>
	public class Ft_ExportReferContractDsc : FrmReferDsc
	{
		public Ft_ExportReferContractDsc()
		{
			this.Text = "引用出口合同";
			this.InputControlsStylesCode = "Ft_ExportReferContractDsc";
			this.BrowseQueryConditionColumnsCode = "ContractCode";
			this.ServerQueryOperationObjectCode = "Ft_ExportReferContract_Query";
			this.ServerSelectOperationObjectCode = "Ft_ExportReferContract_Select";
		}
	}
}
