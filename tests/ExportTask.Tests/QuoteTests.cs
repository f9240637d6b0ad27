/*
 * Tests of quoting into a new export task from a contract or a credit. The constructor seeds
 * contract K1 with two lines at rate 7, and credit 77 with one line at rate 8. Each test opens a
 * new bill through BillTests.Open and starts a quote. Pick<T> answers the pick dialog by putting
 * the cursor on its first data row and clicking OkButton, which in FrmReferDsc runs
 * SelectOperation and closes once the data is fetched.
 */
using System;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Ft;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

namespace ExportTask.Tests
{
	public class QuoteTests : DbTest
	{
		public QuoteTests()
		{
			// The contract's lines are 10 × 2 = 20 and 5 × 4 = 20.
			Sql("INSERT INTO \"ExportContract\" VALUES ('K1', 1, 'ACME', 'USD', 0, 7)");
			Sql("INSERT INTO \"ExportContractLine\" VALUES ('K1', 1, 'G1', '货物一', 10, 2, 20), ('K1', 2, 'G2', '货物二', 5, 4, 20)");
			Sql("INSERT INTO \"ExportCredit\" VALUES (77, 'LC77', 1, 'BETA', 'EUR', 0, 8)");
			// A single credit line: 3 × 10 = 30.
			Sql("INSERT INTO \"ExportCreditLine\" VALUES (77, 1, 'G3', '货物三', 3, 10, 30)");
		}

		private static System.Collections.Generic.KeyValuePair<Type, Action<Form>> Pick<T>() where T : FrmReferDsc
		{
			return Ui.On<T>(delegate(T Dialog)
			{
				((GridInput)Ui.Field(Dialog, "gridQuery1")).Row = 1;
				// Without a selected row, OkButton would leave SelectData null and the dialog
				// open.
				Ui.Click(Dialog, "OkButton");
			});
		}

		[Fact]
		public void ContractFillsTheLinesAndHeaderLocksTheCompanyAndIsSaved()
		{
			BillTests.Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "QuoteButton");
				GridInput Grid = BillTests.Grid(Bill);
				Assert.Equal(2, Grid.AvailabilityDataRows);
				// The second line is 20.00 in foreign money and 20.00 × 7 = 140.00 converted. The
				// totals label shows 20 + 20 = 40.00.
				Assert.Equal("20.00", Grid[2, "WholeMoney"]);
				Assert.Equal("140.00", Grid[2, "WholeMoneyCap"]);
				Assert.Equal("K1 ACME USD", BillTests.Text(Bill, "ContractCode") + " " + BillTests.Text(Bill, "CusCode") + " " + BillTests.Text(Bill, "ForeignCurrCode"));
				// After a quote the company is locked and no new line is offered.
				Assert.False(Bill.FindControl("CompanyID").Enabled);
				Assert.False(Grid.ShowInsert);
				Assert.Contains("金额: 40.00", ((Label)Ui.Field(Grid, "SumLabel")).Text);
				Ui.Click(Bill, "SaveButton");
			}, Pick<Ft_ExportReferContractDsc>());
			// The saved task keeps the contract code and both quoted lines.
			Assert.Equal("K1 2", Value("SELECT \"ContractCode\" || ' ' || (SELECT count(*) FROM \"ExportTaskLine\") FROM \"ExportTask\""));
		}

		/// <summary>
		/// After a quoted task is saved, a new one (新增 or F5) and the edit of a task without a
		/// quote take typed lines, and the quote's totals are gone.
		/// </summary>
		[Fact]
		public void TasksAfterAQuotedOneTakeTypedLinesAndShowNoOldTotals()
		{
			BillTests.Task(901, "T1", null);
			BillTests.Open("AddButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Label Totals = (Label)Ui.Field(BillTests.Grid(Bill), "SumLabel");
				Ui.Click(Bill, "QuoteButton");
				Ui.Click(Bill, "SaveButton");
				Ui.Click(Bill, "AddButton");
				// A new bill after a quoted save hides the old totals and takes a typed line,
				// though the quote had turned ShowInsert off.
				Assert.False(Totals.Visible);
				Ui.Cell(BillTests.Grid(Bill), 1, "GoodsCode", "N1");
				Assert.Equal(1, BillTests.Grid(Bill).AvailabilityDataRows);
				Ui.Click(Bill, "QuitButton");
				Ui.Key(Bill, Keys.F5);
				// F5 gives a new bill with the current year and period, again accepting a typed
				// line.
				Assert.Equal(DateTime.Today.Year + "/" + DateTime.Today.Month, BillTests.Text(Bill, "QueryKjYear") + "/" + BillTests.Text(Bill, "QueryPeriod"));
				Ui.Cell(BillTests.Grid(Bill), 1, "GoodsCode", "N1");
				Assert.Equal(1, BillTests.Grid(Bill).AvailabilityDataRows);
				Ui.Click(Bill, "QuoteButton");
				Ui.Click(Bill, "QuitButton");
				Ui.Click(Bill, "HeadRowButton");
				Ui.Click(Bill, "UpdateButton");
				// Row 2 can be typed in the edit of a task, so the edit still offers a new line
				// after the earlier quote.
				Ui.Cell(BillTests.Grid(Bill), 2, "GoodsCode", "N2");
				Assert.Equal(2, BillTests.Grid(Bill).AvailabilityDataRows);
			}, Pick<Ft_ExportReferContractDsc>(), Pick<Ft_ExportReferContractDsc>());
		}

		[Fact]
		public void CreditFillsTheTaskLocksTheCompanyAndIsSaved()
		{
			BillTests.Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				((MenuItem)Ui.Field(Bill, "menuCredit")).PerformClick();
				// The credit's line and code fill the bill, with the pay type set to L/C.
				Assert.Equal("G3", BillTests.Grid(Bill)[1, "GoodsCode"]);
				Assert.Equal("LC77 L/C", BillTests.Text(Bill, "OriginalCreditCode") + " " + BillTests.Text(Bill, "PayFeeType"));
				Assert.False(Bill.FindControl("CompanyID").Enabled);
				Ui.Click(Bill, "SaveButton");
			}, Pick<Ft_ExportReferCreditDsc>());
			// Both the credit's main ID and its code are stored on the task.
			Assert.Equal("77 LC77", Value("SELECT \"CreditMainID\" || ' ' || \"OriginalCreditCode\" FROM \"ExportTask\""));
		}

		[Fact]
		public void ClosingWithoutAPickChangesNothing()
		{
			BillTests.Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				((MenuItem)Ui.Field(Bill, "menuExportContract")).PerformClick();
				// Leaving the pick dialog with ExitButton sets no contract, adds no line and
				// leaves the company enabled.
				Assert.Equal("", BillTests.Text(Bill, "ContractCode"));
				Assert.Equal(0, BillTests.Grid(Bill).AvailabilityDataRows);
				Assert.True(Bill.FindControl("CompanyID").Enabled);
			}, Ui.On<Ft_ExportReferContractDsc>(delegate(Ft_ExportReferContractDsc Dialog) { Ui.Click(Dialog, "ExitButton"); }));
		}
	}
}
