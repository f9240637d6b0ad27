/*
 * Tests each step button on an export task bill by driving the real screens through Ui and then
 * reading the stored result back with SQL. Each test seeds task 901 and opens it through
 * BillTests.Open, which takes a callback that acts on the bill plus queued dialog handlers. Dialog
 * handlers run in queue order, one for each dialog of their type that comes to the top. Message
 * windows are answered automatically and their texts collected in Ui.Messages, which the asserts
 * check in order.
 */
using System;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Ft;
using ZENLEREX.Win.Frm;
using ZENLEREX.Win.UserControl;

namespace ExportTask.Tests
{
	public class StepTests : DbTest
	{
		[Theory]
		[InlineData("YFButton", "PayDate", "议付日期", "2026-12-20", "议付成功！", true)]
		[InlineData("JHButton", "OverDate", "结汇日期", "2026-12-21", "结汇成功！", true)]
		[InlineData("CdButton", "CdDate", "初定船期", "2026-12-22", "执行成功！", true)]
		[InlineData("DrawBackButton", "DrawBackCode", "退税发票号", "TS001", "执行成功！", true)]
		[InlineData("YJButton", "YJDate", "预计发货日期", "2026-12-23", "执行成功！", false)]
		[InlineData("SJButton", "SJDate", "实际发货日期", "2026-12-24", "执行成功！", false)]
		public void StepRefusesABlankEntryAndStoresItsValue(string Button, string Entry, string Caption, string Input, string Done, bool Approved)
		{
			// The last two data rows pass null instead of "admin", so those steps are also checked
			// on a task without that checker value.
			BillTests.Task(901, "T1", Approved ? "admin" : null);
			BillTests.Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				// This click's dialog gets the first handler, whose blank OK must yield the
				// not-empty message while the dialog stays open.
				Ui.Click(Bill, Button);
				Assert.Equal("\"" + Caption + "\"不能为空！", Ui.Messages[0]);
				Assert.Equal(Done, Ui.Messages[1]);
				// The second dialog is closed by the second handler without confirming, so no
				// third message may appear.
				Ui.Click(Bill, Button);
				Assert.Equal(2, Ui.Messages.Count);
				Ui.Click(Bill, "HeadRowButton");
				Assert.Equal(Input, BillTests.Text(Bill, Entry));
			}, Ui.On<FrmQueryConditionInput>(delegate(FrmQueryConditionInput Dialog)
			{
				Ui.Press(Dialog, "OkButton");
				Assert.True(Dialog.Visible);
				Ui.Type(Dialog.FindControl(Entry), Input);
				Ui.Press(Dialog, "OkButton");
			}), Ui.On<FrmQueryConditionInput>(delegate(FrmQueryConditionInput Dialog) { Dialog.Close(); }));
			// The ::text cast makes a date column compare as text, for example "2026-12-20".
			Assert.Equal(Input, Value("SELECT \"" + Entry + "\"::text FROM \"ExportTask\""));
		}

		[Fact]
		public void VerificationNeedsBothCodeAndDate()
		{
			BillTests.Task(901, "T1", "admin");
			BillTests.Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "HXButton");
				Assert.Equal(new string[] {"\"核销日期\"不能为空！", "核销成功！"}, Ui.Messages.ToArray());
				Assert.Equal("HX1", BillTests.Text(Bill, "CancelCode"));
			}, Ui.On<Ft_ExportTaskHX>(delegate(Ft_ExportTaskHX Dialog)
			{
				// Only the code is filled first, so the first OK must be refused for the missing
				// date.
				Ui.Type(Dialog.FindControl("CancelCode"), "HX1");
				Ui.Press(Dialog, "OkButton");
				Assert.True(Dialog.Visible);
				Ui.Type(Dialog.FindControl("CancelDate"), "2026-12-20");
				Ui.Press(Dialog, "OkButton");
			}));
			// Both columns are joined with a space into one string, for example "HX1 2026-12-20".
			Assert.Equal("HX1 2026-12-20", Value("SELECT \"CancelCode\" || ' ' || \"CancelDate\" FROM \"ExportTask\""));
		}

		[Fact]
		public void GoodsEditLocksTheTaskAndStoresWhatStaysOpen()
		{
			BillTests.Task(901, "T1", "admin");
			BillTests.Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "HWButton");
				// While the goods edit is open, these fields and the grid stay locked, yet
				// ContractCode and PayFeeType remain editable.
				Assert.True(((MyInputText)Bill.FindControl("CusCode")).ReadOnly);
				Assert.False(Bill.FindControl("CompanyID").Enabled);
				Assert.False(BillTests.Grid(Bill).AllowEditing);
				Assert.False(Ui.Enabled(Bill, "QuoteButton"));
				Ui.Type(Bill.FindControl("ContractCode"), "K1");
				((ComboBox)Bill.FindControl("PayFeeType")).SelectedValue = "D/P";
				Ui.Click(Bill, "SaveButton");
				Assert.Equal((int)FrmBill.OperationEnumType.Browse, Bill.OperationState);
			});
			// Expects K1, D/P, the checker still "admin" and exactly one line row.
			Assert.Equal("K1 D/P admin 1", Value("SELECT \"ContractCode\" || ' ' || \"PayFeeType\" || ' ' || \"Checker\" || ' ' || (SELECT count(*) FROM \"ExportTaskLine\") FROM \"ExportTask\""));
		}

		[Fact]
		public void CancelledGoodsEditLeavesALaterEditToTheUpdate()
		{
			BillTests.Task(901, "T1", "admin");
			BillTests.Open("BrowseButton", 1, delegate(Ft_ExportTaskBill Bill)
			{
				Ui.Click(Bill, "HWButton");
				// After quitting the goods edit and abandoning the check, an ordinary update must
				// still save its own edit.
				Ui.Click(Bill, "QuitButton");
				Ui.Click(Bill, "AbandonCheckButton");
				Ui.Click(Bill, "UpdateButton");
				Ui.Type(Bill.FindControl("CusCode"), "C009");
				Ui.Click(Bill, "SaveButton");
			});
			Assert.Equal("C009", Value("SELECT \"CusCode\" FROM \"ExportTask\""));
		}
	}
}
