/*
 * Tests of the export task bill, driven from its list. Each test seeds rows with Sql, opens a bill
 * through Open, acts on it with the Ui helpers, and checks both the form and the database via
 * Value. Open hands Ui.Run three kinds of step handlers in this order: confirming the query
 * dialog, running the test body in the bill and then closing it, and any extra handlers such as
 * pick dialogs. Task, Grid and Text are shared with QuoteTests.
 */
using System;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Ft;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

namespace ExportTask.Tests
{
	public class BillTests : DbTest
	{
		/// <summary>
		/// A stored task with one line, approved when Checker is given.
		/// </summary>
		public static void Task(int ID, string Code, string Checker)
		{
			// A null Checker is sent as DBNull.Value so the task is stored unapproved. The cast to
			// object lets ?? mix a string with DBNull.
			Sql("INSERT INTO \"ExportTask\" (\"ExportTaskMainID\", \"ExportTaskCode\", \"BillDate\", \"CompanyID\", \"CusCode\", \"ForeignCurrCode\", \"AccRate\", \"Maker\", \"Checker\", \"PayFeeType\") VALUES (@p0, @p1, '2026-12-01', 1, 'ACME', 'USD', 6.8, 'admin', @p2, 'T/T')", (long)ID, Code, (object)Checker ?? DBNull.Value);
			// The line's amounts agree with the header rate: 10 × 2.5 = 25, and 25 × 6.8 = 170.
			Sql("INSERT INTO \"ExportTaskLine\" VALUES (@p0, 1, 'G1', '货物一', 10, 2.5, 25, 17, 170)", (long)ID);
		}

		/// <summary>
		/// Queries every task in the list, puts the cursor on Row and clicks ListButton; Body then
		/// works in the bill that opens, and the bill is closed after it.
		/// </summary>
		public static void Open(string ListButton, int Row, Action<Ft_ExportTaskBill> Body, params System.Collections.Generic.KeyValuePair<Type, Action<Form>>[] More)
		{
			// Handlers are listed in the order their forms are expected to open: the query dialog,
			// then the bill, then any extra ones from More.
			System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Type, Action<Form>>> Steps = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Type, Action<Form>>>();
			Steps.Add(Ui.On<Ft_ExportTaskQc>(delegate(Ft_ExportTaskQc Qc) { Ui.Press(Qc, "OkButton"); }));
			Steps.Add(Ui.On<Ft_ExportTaskBill>(delegate(Ft_ExportTaskBill Bill) { Body(Bill); Bill.Close(); }));
			Steps.AddRange(More);
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				Ui.Click(List, "QueryButton");
				// A Row of 0 leaves the cursor where the query put it, as tests of a new bill need
				// no selection.
				if(Row > 0)
				{
					((GridInput)Ui.Field(List, "gridQuery1")).Row = Row;
				}
				// The clicked button decides what the bill opens in, for example AddButton,
				// BrowseButton or CopyButton.
				Ui.Click(List, ListButton);
			}, Steps.ToArray());
		}

		public static GridInput Grid(Ft_ExportTaskBill Bill)
		{
			return (GridInput)Bill.FindControl("Grid");
		}

		public static string Text(Form Bill, string Name)
		{
			return ((FrmBase)Bill).FindControl(Name).Text;
		}

		[Fact]
		public void NewTaskIsNumberedCalculatedRefusedWhenIncompleteAndSaved()
		{
			Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				string Code = Text(Bill, "ExportTaskCode");
				// With no task stored, the first code is the current year and month followed by
				// 0001.
				Assert.Equal(DateTime.Today.ToString("yyyyMM") + "0001", Code);
				Assert.Equal("系统管理员", Text(Bill, "MakerName"));
				Assert.Equal(DateTime.Today.Year.ToString(), Text(Bill, "QueryKjYear"));
				Assert.Equal(DateTime.Today.Month.ToString(), Text(Bill, "QueryPeriod"));
				Ui.Type(Bill.FindControl("AccRate"), "6.8");
				Ui.Cell(Grid(Bill), 1, "GoodsCode", "G1");
				Ui.Cell(Grid(Bill), 1, "Quantity", "10");
				Ui.Cell(Grid(Bill), 1, "TaxUnitPrice", "2.5");
				// 10 × 2.5 gives 25.0, and at rate 6.8 the converted amount is 25.0 × 6.8 =
				// 170.00.
				Assert.Equal("25.0", Grid(Bill)[1, "WholeMoney"]);
				Assert.Equal("170.00", Grid(Bill)[1, "WholeMoneyCap"]);
				// F6 is expected to attempt a save; with no customer it is refused and no row is
				// written.
				Ui.Key(Bill, Keys.F6);
				Assert.Equal("\"客户\"不能为空！", Ui.Messages[0]);
				Assert.Equal("0", Value("SELECT count(*) FROM \"ExportTask\""));
				Ui.Type(Bill.FindControl("CusCode"), "ACME");
				Ui.Type(Bill.FindControl("ForeignCurrCode"), "USD");
				Ui.Click(Bill, "SaveButton");
				// After a successful save the bill is back in the Browse state.
				Assert.Equal((int)FrmBill.OperationEnumType.Browse, Bill.OperationState);
				Assert.Equal("ACME|170.00", Value("SELECT \"CusCode\" || '|' || \"WholeMoneyCap\" FROM \"ExportTask\" JOIN \"ExportTaskLine\" USING (\"ExportTaskMainID\") WHERE \"ExportTaskCode\" = @p0", Code));
			});
		}

		[Fact]
		public void RoundingIsHalfAwayFromZero()
		{
			// Each case ends in a 5 to show halves are rounded away from zero: money and numbers
			// to two places, unit prices to four.
			Assert.Equal(2.35m, ZENLEREX.Win.Common.CommonFunction.MoneyDeci(2.345m));
			Assert.Equal(-2.35m, ZENLEREX.Win.Common.CommonFunction.MoneyDeci(-2.345m));
			Assert.Equal(1.13m, ZENLEREX.Win.Common.CommonFunction.NumberDeci(1.125m));
			Assert.Equal(0.1235m, ZENLEREX.Win.Common.CommonFunction.UnitPriceDeci(0.12345m));
		}

		[Fact]
		public void LineCalculationsRateChangeAndLetterOfCredit()
		{
			Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Cell(Grid(Bill), 1, "Quantity", "10");
				// No rate has been typed yet, so the quantity entered is expected to leave the
				// cell empty.
				Assert.Null(Grid(Bill)[1, "Quantity"]);
				Ui.Type(Bill.FindControl("AccRate"), "2");
				Ui.Cell(Grid(Bill), 1, "Quantity", "8");
				Ui.Cell(Grid(Bill), 1, "WholeMoney", "100");
				// Rate 2, quantity 8 and money 100: the unit price is 100 / 8 = 12.5, converted
				// 12.5 × 2 = 25.0.
				Assert.Equal("12.5", Grid(Bill)[1, "TaxUnitPrice"]);
				Assert.Equal("25.0", Grid(Bill)[1, "TaxUnitPriceCap"]);
				Ui.Cell(Grid(Bill), 1, "TaxUnitPrice", "3");
				// A new unit price recomputes the money, 8 × 3 = 24, and its converted amount 24 ×
				// 2 = 48.
				Assert.Equal("24", Grid(Bill)[1, "WholeMoney"]);
				Assert.Equal("48", Grid(Bill)[1, "WholeMoneyCap"]);
				Ui.Type(Bill.FindControl("AccRate"), "0.5");
				// A rate change alone recomputes the converted columns of existing lines: 24 × 0.5
				// = 12.0 and 3 × 0.5 = 1.5.
				Assert.Equal("12.0", Grid(Bill)[1, "WholeMoneyCap"]);
				Assert.Equal("1.5", Grid(Bill)[1, "TaxUnitPriceCap"]);
				ZENLEREX.Win.UserControl.MyInputText Credit = (ZENLEREX.Win.UserControl.MyInputText)Bill.FindControl("OriginalCreditCode");
				((ComboBox)Bill.FindControl("PayFeeType")).SelectedValue = "L/C";
				// The credit code is editable only while the pay type is L/C. Switching back to
				// T/T locks it again and clears what was typed.
				Assert.False(Credit.ReadOnly);
				Credit.Text = "LC9";
				((ComboBox)Bill.FindControl("PayFeeType")).SelectedValue = "T/T";
				Assert.True(Credit.ReadOnly);
				Assert.Equal("", Credit.Text);
			});
		}

		[Fact]
		public void RateChangeKeepsTheFourPlacesOfTheUnitPrice()
		{
			Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Type(Bill.FindControl("AccRate"), "7.5");
				Ui.Cell(Grid(Bill), 1, "Quantity", "2");
				Ui.Cell(Grid(Bill), 1, "TaxUnitPrice", "1.2345");
				// 1.2345 × 7.5 = 9.25875, rounded to four places as 9.2588.
				Assert.Equal("9.2588", Grid(Bill)[1, "TaxUnitPriceCap"]);
				Ui.Type(Bill.FindControl("AccRate"), "7.50");
				// Retyping the same rate with another scale must not change the unit price's four
				// places.
				Assert.Equal("9.2588", Grid(Bill)[1, "TaxUnitPriceCap"]);
			});
		}

		[Fact]
		public void TypedLinesFollowOneAnotherAndAreSavedInOrder()
		{
			Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Type(Bill.FindControl("CusCode"), "C002");
				Ui.Type(Bill.FindControl("ForeignCurrCode"), "EUR");
				Ui.Type(Bill.FindControl("AccRate"), "7.5");
				Ui.Cell(Grid(Bill), 1, "GoodsCode", "G1");
				Ui.Cell(Grid(Bill), 1, "Quantity", "3");
				Ui.Cell(Grid(Bill), 1, "TaxUnitPrice", "2");
				Ui.Cell(Grid(Bill), 2, "GoodsCode", "B2");
				Ui.Cell(Grid(Bill), 2, "Quantity", "4");
				Ui.Cell(Grid(Bill), 2, "TaxUnitPrice", "1.5");
				// The second line follows the first without a blank row between them, so exactly
				// two data rows are counted.
				Assert.Equal(2, Grid(Bill).AvailabilityDataRows);
				Ui.Click(Bill, "SaveButton");
			});
			// Each line is 3 × 2 = 6 and 4 × 1.5 = 6 in foreign money, both × 7.5 = 45.00, stored
			// with line numbers 1 and 2 in typed order.
			Assert.Equal("1 G1 45.00|2 B2 45.00", Value("SELECT string_agg(\"LineNo\" || ' ' || \"GoodsCode\" || ' ' || \"WholeMoneyCap\", '|' ORDER BY \"LineNo\") FROM \"ExportTaskLine\""));
		}

		[Fact]
		public void BrowsePagesThroughTheListToItsEnds()
		{
			Task(901, "T1", null);
			Task(902, "T2", null);
			Task(903, "T3", null);
			Open("BrowseButton", 2, delegate(Ft_ExportTaskBill Bill)
			{
				Assert.Equal("T2", Text(Bill, "ExportTaskCode"));
				Assert.Equal("25.00", Grid(Bill)[1, "WholeMoney"]);
				Ui.Click(Bill, "DownRowButton");
				Assert.Equal("T3", Text(Bill, "ExportTaskCode"));
				// DownPage returning false marks the end of the list. Another DownRowButton then
				// stays on the last task, as TopPage and TopRowButton stay on the first.
				Assert.False(Bill.DownPage());
				Ui.Click(Bill, "DownRowButton");
				Assert.Equal("T3", Text(Bill, "ExportTaskCode"));
				Ui.Click(Bill, "HeadRowButton");
				Assert.Equal("T1", Text(Bill, "ExportTaskCode"));
				Assert.False(Bill.TopPage());
				Ui.Click(Bill, "TopRowButton");
				Assert.Equal("T1", Text(Bill, "ExportTaskCode"));
				Ui.Click(Bill, "EndRowButton");
				Assert.Equal("T3", Text(Bill, "ExportTaskCode"));
			});
		}

		[Fact]
		public void CopyKeepsItsNewNumberAndTakesGoodsAndHeader()
		{
			Task(901, "T1", "admin");
			Open("CopyButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Assert.Equal((int)FrmBill.OperationEnumType.Insert, Bill.OperationState);
				// A copy gets the next new code rather than the source's, and its checker is left
				// empty even though the source was approved.
				Assert.Equal(DateTime.Today.ToString("yyyyMM") + "0001", Text(Bill, "ExportTaskCode"));
				Assert.Equal("ACME", Text(Bill, "CusCode"));
				Assert.Equal("", Text(Bill, "CheckerName"));
				Assert.Equal("G1", Grid(Bill)[1, "GoodsCode"]);
				Assert.Equal(1, Grid(Bill).AvailabilityDataRows);
				Ui.Cell(Grid(Bill), 2, "GoodsCode", "G2");
				Ui.Click(Bill, "SaveButton");
				// Three stored lines: the source's one, plus the copy's copied G1 and the typed
				// G2.
				Assert.Equal("3", Value("SELECT count(*) FROM \"ExportTaskLine\""));
				Assert.Equal("", Value("SELECT COALESCE(\"Checker\", '') FROM \"ExportTask\" WHERE \"ExportTaskMainID\" <> 901"));
			});
		}

		[Fact]
		public void EditIsRefusedOnApprovedAndStoresTheOperatorAndLines()
		{
			Task(901, "T1", "admin");
			Task(902, "T2", null);
			Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Key(Bill, Keys.F3);
				// F3 on the approved task is refused; the next task, being unapproved, can be
				// edited.
				Assert.Equal("当前单据已审核,不能修改！", Ui.Messages[0]);
				Ui.Click(Bill, "DownRowButton");
				Ui.Click(Bill, "UpdateButton");
				Assert.Equal((int)FrmBill.OperationEnumType.Edit, Bill.OperationState);
				Ui.Type(Bill.FindControl("CusCode"), "OTHER");
				Ui.Click(Bill, "QuitButton");
				// QuitButton throws away the typed customer and shows the stored value again.
				Assert.Equal("ACME", Text(Bill, "CusCode"));
				Ui.Click(Bill, "UpdateButton");
				Ui.Cell(Grid(Bill), 1, "Quantity", "4");
				Ui.Click(Bill, "SaveButton");
				// Quantity 4 × 2.5 = 10.00. The maker and a make date within the last hour are
				// written on save. Replace makes the boolean text comparable whichever case the
				// query returns.
				Assert.Equal("10.00|admin|True", Value("SELECT \"WholeMoney\" || '|' || \"Maker\" || '|' || (\"MakeDate\" > now() - interval '1 hour') FROM \"ExportTask\" JOIN \"ExportTaskLine\" USING (\"ExportTaskMainID\") WHERE \"ExportTaskMainID\" = 902").Replace("true", "True"));
			});
		}

		[Fact]
		public void CancelOfANewTaskGoesBackToTheSelectedOneOrAnEmptyBill()
		{
			Task(901, "T1", null);
			Open("AddButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "QuitButton");
				// Quitting a new task goes back to the task selected in the list. With an empty
				// table it goes back to a blank bill, with no message, and deleting is then
				// refused.
				Assert.Equal("T1", Text(Bill, "ExportTaskCode"));
			});
			Sql("TRUNCATE \"ExportTask\" CASCADE");
			Open("AddButton", 0, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "QuitButton");
				Assert.Equal("", Text(Bill, "ExportTaskCode"));
				Assert.Empty(Ui.Messages);
				Ui.Click(Bill, "DelButton");
				Assert.Equal("当前无可操作的单据！", Ui.Messages[0]);
			});
		}

		[Fact]
		public void DeleteIsRefusedOnApprovedAsksAndShowsTheNext()
		{
			Task(901, "T1", "admin");
			Task(902, "T2", null);
			Task(903, "T3", null);
			Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "DelButton");
				Assert.Equal("当前单据已审核,不能删除！", Ui.Messages[0]);
				Ui.Click(Bill, "DownRowButton");
				Ui.Click(Bill, "DelButton");
				// The second message is the delete question. After deleting T2 the bill shows the
				// next task, T3; deleting again moves on to the one left.
				Assert.Equal("是否删除当前单据？", Ui.Messages[1]);
				Assert.Equal("T3", Text(Bill, "ExportTaskCode"));
				Assert.Equal("2", Value("SELECT count(*) FROM \"ExportTask\""));
				Ui.Click(Bill, "DelButton");
				Assert.Equal("T1", Text(Bill, "ExportTaskCode"));
			});
		}

		[Fact]
		public void ApproveAndRevokeSwitchTheStepButtons()
		{
			Task(901, "T1", null);
			Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				// Before approval the HX step is disabled. Approval enables HX, HW and DrawBack
				// and disables CheckButton; revoking reverses that and clears Checker in the
				// table.
				Assert.False(Ui.Enabled(Bill, "HXButton"));
				Assert.True(Ui.Enabled(Bill, "YJButton"));
				Ui.Click(Bill, "CheckButton");
				Assert.Equal("系统管理员", Text(Bill, "CheckerName"));
				Assert.Equal("admin", Value("SELECT \"Checker\" FROM \"ExportTask\""));
				Assert.False(Ui.Enabled(Bill, "CheckButton"));
				Assert.True(Ui.Enabled(Bill, "HXButton") && Ui.Enabled(Bill, "HWButton") && Ui.Enabled(Bill, "DrawBackButton"));
				Ui.Click(Bill, "AbandonCheckButton");
				Assert.Equal("", Value("SELECT COALESCE(\"Checker\", '') FROM \"ExportTask\""));
				Assert.False(Ui.Enabled(Bill, "HXButton"));
				Assert.True(Ui.Enabled(Bill, "CheckButton"));
			});
		}

		[Fact]
		public void ButtonsAskTheirRights()
		{
			Task(901, "T1", "admin");
			Sql("INSERT INTO \"Operator\" VALUES ('clerk', '职员')");
			Sql("INSERT INTO \"OperatorRight\" VALUES ('clerk', 'Ft_ExportTask_Edit')");
			// The clerk holds only the edit right, so revoking approval and both step buttons are
			// refused. The checker and the Browse state are left as they were.
			ZENLEREX.Win.Common.StaticVariable.OperationUserCode = "clerk";
			Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "AbandonCheckButton");
				Ui.Click(Bill, "HXButton");
				Ui.Click(Bill, "HWButton");
				Assert.Equal(new string[] {"您没有此项操作的权限！", "您没有此项操作的权限！", "您没有此项操作的权限！"}, Ui.Messages.ToArray());
				Assert.Equal("admin", Value("SELECT \"Checker\" FROM \"ExportTask\""));
				Assert.Equal((int)FrmBill.OperationEnumType.Browse, Bill.OperationState);
				Ui.Click(Bill, "ExitButton");
				// ExitButton hides the bill; the test checks only that it is no longer visible.
				Assert.False(Bill.Visible);
			});
		}
	}
}
