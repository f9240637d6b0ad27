using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Ft;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExportTask.Tests
{
	/// <summary>
	/// Drives the screens as a user would. Run starts the list as Program does and calls Start on
	/// the UI thread; each step then acts once a form of its type is on top. A message window that
	/// no step waits for is answered with its first button, and its text kept in Messages.
	/// </summary>
	public static class Ui
	{
		public static List<string> Messages = new List<string>();
		private static Queue<KeyValuePair<Type, Action<Form>>> Steps;
		private static List<Form> Handled;
		private static Exception StepFailure;
		private static Form Waiting;
		private static DateTime WaitingSince;

		public static KeyValuePair<Type, Action<Form>> On<T>(Action<T> Step) where T : Form
		{
			return new KeyValuePair<Type, Action<Form>>(typeof(T), delegate(Form F) { Step((T)F); });
		}

		public static void Run(Action<Ft_ExportTaskList> Start, params KeyValuePair<Type, Action<Form>>[] StepList)
		{
			Exception Failure = null;
			Thread UiThread = new Thread(delegate()
			{
				try
				{
					Steps = new Queue<KeyValuePair<Type, Action<Form>>>(StepList);
					Handled = new List<Form>();
					Messages.Clear();
					StepFailure = null;
					System.Windows.Forms.Timer Tick = new System.Windows.Forms.Timer();
					Tick.Interval = 30;
					Tick.Tick += delegate { Next(); };
					Tick.Start();
					Ft_ExportTaskList List = new Ft_ExportTaskList();
					List.Show();
					Application.DoEvents();
					Start(List);
					Tick.Stop();
					if(StepFailure != null)
					{
						throw new Exception("step failed; messages: " + string.Join(" | ", Messages.ToArray()), StepFailure);
					}
					if(!List.IsDisposed)
					{
						List.Close();
					}
					Assert.True(Steps.Count == 0, Steps.Count + " steps not reached; messages: " + string.Join(" | ", Messages.ToArray()));
				}
				catch(Exception Ex)
				{
					Failure = StepFailure == null ? Ex : new Exception("step failed; messages: " + string.Join(" | ", Messages.ToArray()), StepFailure);
				}
			});
			UiThread.SetApartmentState(ApartmentState.STA);
			UiThread.Start();
			Assert.True(UiThread.Join(60000), "UI thread hung");
			if(Failure != null)
			{
				throw new Exception(Failure.Message + (Failure.InnerException == null ? "" : ": " + Failure.InnerException.Message), Failure);
			}
		}

		private static void Next()
		{
			Form Top = null;
			foreach(Form Open in Application.OpenForms)
			{
				if(Open.Visible)
				{
					Top = Open;
				}
			}
			if(Top == null || Handled.Contains(Top) || !Top.IsHandleCreated)
			{
				return;
			}
			if(Steps.Count > 0 && Steps.Peek().Key.IsInstanceOfType(Top))
			{
				Handled.Add(Top);
				Action<Form> Step = Steps.Dequeue().Value;
				Form Target = Top;
				Top.BeginInvoke(new MethodInvoker(delegate
				{
					try
					{
						Step(Target);
					}
					catch(Exception Ex)
					{
						StepFailure = StepFailure ?? Ex;
						Target.Close();
					}
				}));
			}
			else if(Top is MessageWindow)
			{
				Handled.Add(Top);
				Messages.Add(Top.Controls["MessageText"].Text);
				Top.DialogResult = ((Button)Top.AcceptButton).DialogResult;
			}
			else if(Top.Modal && Top != Waiting)
			{
				Waiting = Top;
				WaitingSince = DateTime.Now;
			}
			else if(Top.Modal && DateTime.Now - WaitingSince > TimeSpan.FromSeconds(5))
			{
				Messages.Add("unexpected " + Top.GetType().Name);
				Handled.Add(Top);
				Top.Close();
			}
		}

		/// <summary>
		/// Clicks the toolbar button with this Tag.
		/// </summary>
		public static void Click(Form Target, string Tag)
		{
			ToolBar Bar = (ToolBar)Field(Target, "toolBarBase");
			foreach(ToolBarButton Button in Bar.Buttons)
			{
				if(Tag.Equals(Button.Tag))
				{
					typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Bar, new object[] {new ToolBarButtonClickEventArgs(Button)});
					return;
				}
			}
			throw new ArgumentException(Tag);
		}

		public static bool Enabled(Form Target, string Tag)
		{
			foreach(ToolBarButton Button in ((ToolBar)Field(Target, "toolBarBase")).Buttons)
			{
				if(Tag.Equals(Button.Tag))
				{
					return Button.Enabled;
				}
			}
			throw new ArgumentException(Tag);
		}

		public static void Key(Form Target, Keys Key)
		{
			typeof(Form).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Target, new object[] {new KeyEventArgs(Key)});
		}

		public static void Press(Form Target, string ButtonName)
		{
			((Button)Field(Target, ButtonName)).PerformClick();
		}

		public static object Field(object Target, string Name)
		{
			for(Type T = Target.GetType(); T != null; T = T.BaseType)
			{
				FieldInfo Info = T.GetField(Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if(Info != null)
				{
					return Info.GetValue(Target);
				}
			}
			throw new ArgumentException(Name);
		}

		/// <summary>
		/// Types Text into an input and leaves it.
		/// </summary>
		public static void Type(Control Input, string Text)
		{
			Input.Focus();
			Input.Text = Text;
			Input.Parent.Focus();
			Application.DoEvents();
		}

		/// <summary>
		/// Types Text into a grid cell as the user does: the cell becomes current, its editing
		/// control takes the text, and the cell is left. Row counts the fixed row; the row after the
		/// last is the new line.
		/// </summary>
		public static void Cell(GridInput Grid, int Row, string Column, string Text)
		{
			DataGridView View = (DataGridView)Field(Grid, "Grid");
			View.Focus();
			View.CurrentCell = View.Rows[Row - Grid.Rows.Fixed].Cells[Column];
			Assert.True(View.BeginEdit(true));
			View.EditingControl.Text = Text;
			Assert.True(View.EndEdit());
			Application.DoEvents();
		}
	}

	/// <summary>
	/// Each test starts from the seed rows of db/setup.sh, logged in as Program does.
	/// </summary>
	public class DbTest
	{
		public DbTest()
		{
			Configuration Config = ConfigurationManager.OpenExeConfiguration(typeof(Program).Assembly.Location);
			Program.Login(Config.ConnectionStrings.ConnectionStrings["ExportTask"].ConnectionString, Config.AppSettings.Settings["OperationUserCode"].Value);
			CommonFunction.GetDataTable("TRUNCATE \"ExportTask\", \"BillNumber\", \"ExportContract\", \"ExportCredit\" CASCADE; DELETE FROM \"Operator\" WHERE \"UserCode\" <> 'admin'");
		}

		public static void Sql(string Sql, params object[] Values)
		{
			CommonFunction.GetDataTable(Sql, Values);
		}

		public static string Value(string Sql, params object[] Values)
		{
			DataTable Result = CommonFunction.GetDataTable(Sql, Values);
			return Result.Rows.Count == 0 ? null : Result.Rows[0][0].ToString();
		}
	}
}
