/*
 * Starts the client: logs in the operator named in the application settings against the ExportTask
 * database, then runs the export task list as the main window.
 */
using System;
using System.Configuration;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;

namespace ZENLEREX.Client.Ft
{
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			Login(ConfigurationManager.ConnectionStrings["ExportTask"].ConnectionString, ConfigurationManager.AppSettings["OperationUserCode"]);
			Application.Run(new Ft_ExportTaskList());
		}

		/// <summary>
		/// Sets the database and the operator, with the operator's name from the database.
		/// </summary>
		public static void Login(string ConnectionString, string UserCode)
		{
			StaticVariable.ConnectionString = ConnectionString;
			StaticVariable.OperationUserCode = UserCode;
			DataTable Operator = CommonFunction.GetDataTable("SELECT \"UserName\" FROM \"Operator\" WHERE \"UserCode\" = @p0", UserCode);
			// Rows[0] throws when no Operator row has this code, so Main stops before any window
			// opens.
			StaticVariable.OperationUserName = Operator.Rows[0]["UserName"].ToString();
		}
	}
}
