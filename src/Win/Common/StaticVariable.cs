using System;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// Values shared by every form of the client: the operator, the database and the message title.
	/// Program fills them at start.
	/// </summary>
	public class StaticVariable
	{
		public static string MessageBoxTitle = "系统提示";
		public static string ConnectionString;
		public static string OperationUserCode;
		public static string OperationUserName;

		public static DateTime NewDateTime
		{
			get
			{
				return DateTime.Now;
			}
		}
	}
}
