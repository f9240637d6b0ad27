using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// Rights, rounding and the calls to the database. A server operation object is a database
	/// function of the same name that takes the input DataSet as jsonb and returns the result
	/// DataSet as jsonb: one property a table, one array element a row.
	/// </summary>
	public class CommonFunction
	{
		public static bool Security(string RightCode)
		{
			DataTable Right = GetDataTable("SELECT 1 FROM \"OperatorRight\" WHERE \"UserCode\" = @p0 AND \"RightCode\" = @p1", StaticVariable.OperationUserCode, RightCode);
			if(Right.Rows.Count > 0)
			{
				return true;
			}
			MessageWindow.Show("您没有此项操作的权限！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			return false;
		}

		public static decimal MoneyDeci(decimal Value)
		{
			return Math.Round(Value, 2, MidpointRounding.AwayFromZero);
		}

		public static decimal NumberDeci(decimal Value)
		{
			return Math.Round(Value, 2, MidpointRounding.AwayFromZero);
		}

		public static decimal UnitPriceDeci(decimal Value)
		{
			return Math.Round(Value, 4, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Runs a query whose values travel as the parameters @p0, @p1, ...
		/// </summary>
		public static DataTable GetDataTable(string Sql, params object[] Values)
		{
			DataTable Result = new DataTable();
			using(NpgsqlConnection Connection = new NpgsqlConnection(StaticVariable.ConnectionString))
			{
				NpgsqlCommand Command = new NpgsqlCommand(Sql, Connection);
				for(int i = 0; i < Values.Length; i++)
				{
					Command.Parameters.AddWithValue("p" + i.ToString(), Values[i]);
				}
				new NpgsqlDataAdapter(Command).Fill(Result);
			}
			return Result;
		}

		/// <summary>
		/// Runs the server operation object ObjectCode. When the database refuses, ResultData holds
		/// only the table "Exception" with its "Message", and the call gives false.
		/// </summary>
		public static bool ServerOperation(string ObjectCode, DataSet InputData, out DataSet ResultData)
		{
			ResultData = new DataSet();
			string ResultJson;
			try
			{
				using(NpgsqlConnection Connection = new NpgsqlConnection(StaticVariable.ConnectionString))
				{
					Connection.Open();
					NpgsqlCommand Command = new NpgsqlCommand("SELECT " + new NpgsqlCommandBuilder().QuoteIdentifier(ObjectCode) + "(@Data::jsonb)::text", Connection);
					Command.Parameters.AddWithValue("Data", JsonConvert.SerializeObject(InputData));
					ResultJson = Command.ExecuteScalar() as string;
				}
			}
			catch(NpgsqlException Ex)
			{
				DataTable ExceptionTable = ResultData.Tables.Add("Exception");
				ExceptionTable.Columns.Add("Message");
				PostgresException ServerEx = Ex as PostgresException;
				ExceptionTable.Rows.Add(ServerEx != null ? ServerEx.MessageText : Ex.Message);
				return false;
			}
			if(ResultJson == null)
			{
				return true;
			}
			JsonTextReader Reader = new JsonTextReader(new StringReader(ResultJson));
			Reader.DateParseHandling = DateParseHandling.None;
			Reader.FloatParseHandling = FloatParseHandling.Decimal;
			foreach(JProperty TableJson in JObject.Load(Reader).Properties())
			{
				DataTable Table = ResultData.Tables.Add(TableJson.Name);
				foreach(JObject RowJson in TableJson.Value)
				{
					DataRow Row = Table.NewRow();
					foreach(JProperty Cell in RowJson.Properties())
					{
						if(!Table.Columns.Contains(Cell.Name))
						{
							Table.Columns.Add(Cell.Name);
						}
						JValue Value = (JValue)Cell.Value;
						Row[Cell.Name] = Value.Value == null ? (object)DBNull.Value : Convert.ToString(Value.Value, CultureInfo.InvariantCulture);
					}
					Table.Rows.Add(Row);
				}
			}
			return true;
		}
	}
}
