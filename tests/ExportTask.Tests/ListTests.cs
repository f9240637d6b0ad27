/*
 * Tests of the export task list: its toolbar, queries through the condition dialog, refresh,
 * rights, help and exit. A query is sent to the list only after the condition dialog is confirmed.
 * Rows.Count includes the fixed header row, so a count of 2 means one task is shown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Ft;
using ZENLEREX.Win.UserControl;

namespace ExportTask.Tests
{
	public class ListTests : DbTest
	{
		private static GridInput Grid(Form F)
		{
			return (GridInput)Ui.Field(F, "gridQuery1");
		}

		[Fact]
		public void StartShowsToolbarAndEmptyGrid()
		{
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				string Texts = "";
				foreach(ToolBarButton Button in ((ToolBar)Ui.Field(List, "toolBarBase")).Buttons)
				{
					Texts += Button.Text;
				}
				Assert.Equal("浏览复制新增查询刷新帮助退出", Texts);
				// Row 1 is the first data row; before any query it is expected to hold no code.
				Assert.Null(Grid(List)[1, "ExportTaskCode"]);
			});
		}

		/// <summary>
		/// Two tasks of different customers, made through the insert function as a bill saves them.
		/// </summary>
		public static void TwoTasks()
		{
			Sql("INSERT INTO \"ExportTask\" (\"ExportTaskMainID\", \"ExportTaskCode\", \"BillDate\", \"CompanyID\", \"CusCode\", \"Maker\", \"AccRate\") VALUES (1, 'T1', '2026-12-01', 1, 'ACME', 'admin', 6.8), (2, 'T2', '2026-12-10', 1, 'BETA', 'admin', 7)");
			// Only T1 gets a line; T2 has a header with no lines.
			Sql("INSERT INTO \"ExportTaskLine\" VALUES (1, 1, 'G1', '货物一', 10, 2.5, 25, 17, 170)");
		}

		[Fact]
		public void QueryShowsRowsOfTheConditionAndItsTitle()
		{
			TwoTasks();
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				Ui.Click(List, "QueryButton");
				Assert.Equal("ACME", Grid(List)[1, "CusCode"]);
				Assert.Equal("T1", Grid(List)[1, "ExportTaskCode"]);
				// The customer condition AC matches one of the two customers, so one task plus the
				// header row gives 2.
				Assert.Equal(2, Grid(List).Rows.Count);
				Assert.Contains("客户：AC", List.FindControl("QueryCondition").Text);
			}, Ui.On<Ft_ExportTaskQc>(delegate(Ft_ExportTaskQc Qc)
			{
				Ui.Type(Qc.FindControl("CusCode"), "AC");
				Ui.Press(Qc, "OkButton");
			}));
		}

		[Fact]
		public void QueryRefusesBadDateResetsDefaultsAndCancelKeepsList()
		{
			TwoTasks();
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				Ui.Click(List, "QueryButton");
				// An invalid date keeps the dialog open with no condition; the list stays empty
				// and its condition caption stays blank.
				Assert.Equal(new string[] {"\"日期从\"不是正确的日期！"}, Ui.Messages.ToArray());
				Assert.Null(Grid(List)[1, "ExportTaskCode"]);
				Assert.Equal("", List.FindControl("QueryCondition").Text);
			}, Ui.On<Ft_ExportTaskQc>(delegate(Ft_ExportTaskQc Qc)
			{
				Ui.Type(Qc.FindControl("BillDateFrom"), "2026-13-45");
				Ui.Press(Qc, "OkButton");
				Assert.True(Qc.Visible);
				Assert.Null(Qc.QueryCondition);
				// DefaultButton clears the date field; closing the dialog without confirming
				// leaves the list untouched.
				Ui.Press(Qc, "DefaultButton");
				Assert.Equal("", Qc.FindControl("BillDateFrom").Text);
				Qc.Close();
			}));
		}

		[Fact]
		public void RefreshRerunsTheLastConditionOnly()
		{
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				TwoTasks();
				Ui.Click(List, "RefreshButton");
				// Refresh before any query shows nothing even though tasks exist; after a query it
				// reruns that condition, so deleting task 2 drops the count from 3 to 2.
				Assert.Null(Grid(List)[1, "ExportTaskCode"]);
				Ui.Click(List, "QueryButton");
				Assert.Equal(3, Grid(List).Rows.Count);
				Sql("DELETE FROM \"ExportTask\" WHERE \"ExportTaskMainID\" = 2");
				Ui.Click(List, "RefreshButton");
				Assert.Equal(2, Grid(List).Rows.Count);
			}, Ui.On<Ft_ExportTaskQc>(delegate(Ft_ExportTaskQc Qc) { Ui.Press(Qc, "OkButton"); }));
		}

		[Fact]
		public void AddAndCopyNeedTheEditRight()
		{
			Sql("INSERT INTO \"Operator\" VALUES ('clerk', '职员')");
			ZENLEREX.Win.Common.StaticVariable.OperationUserCode = "clerk";
			TwoTasks();
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				Ui.Click(List, "AddButton");
				Ui.Key(List, Keys.F5);
				Ui.Click(List, "CopyButton");
				// The clerk has no rights at all, so the button, F5 and copy each give one
				// refusal, and no bill form is open afterwards.
				Assert.Equal(new string[] {"您没有此项操作的权限！", "您没有此项操作的权限！", "您没有此项操作的权限！"}, Ui.Messages.ToArray());
				foreach(Form Open in Application.OpenForms)
				{
					Assert.False(Open is Ft_ExportTaskBill);
				}
			});
		}

		[Fact]
		public void HelpShowsEachButtonWithItsTip()
		{
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				Ui.Key(List, Keys.F1);
				// Help lists each button's text followed by its tooltip.
				Assert.Contains("查询    查询(Ctrl+F)", Ui.Messages[0]);
				Assert.Contains("新增    新增一张单据(F5)", Ui.Messages[0]);
			});
		}

		[Fact]
		public void ExitClosesTheList()
		{
			Ui.Run(delegate(Ft_ExportTaskList List)
			{
				Ui.Click(List, "ExitButton");
				// Exit disposes the list rather than only hiding it.
				Assert.True(List.IsDisposed);
			});
		}
	}
}
