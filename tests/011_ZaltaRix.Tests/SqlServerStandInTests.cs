using System;
using System.Data;
using System.Data.SqlClient;
using NUnit.Framework;

namespace ZaltaRix.Tests
{
	// The rules of the SQL Server stand-in (stubs/SqlServer) that the parts rest on, through SqlClient.
	[TestFixture]
	public class SqlServerStandInTests
	{
		SqlConnection conn;

		[OneTimeSetUp]
		public void CreateProcedure()
		{
			Open();
			Execute("DROP PROCEDURE IF EXISTS test_Double");
			Execute("CREATE PROCEDURE test_Double(IN Name VARCHAR(20), INOUT Number INT, OUT Twice INT, OUT RETURN_VALUE INT) " +
				"BEGIN SET Twice = Number * 2; SET Number = Number + 1; SET RETURN_VALUE = 3; " +
				"SELECT Name AS Name; SELECT Twice AS Twice, NULL AS Nothing; END");
			conn.Close();
		}

		[SetUp]
		public void Open()
		{
			conn = new SqlConnection(ConfigTests.ConnectionString);
			conn.Open();
		}

		[TearDown]
		public void Close()
		{
			conn.Close();
		}

		void Execute(string sql)
		{
			new SqlCommand(sql, conn).ExecuteNonQuery();
		}

		SqlCommand Double()
		{
			SqlCommand cmd = new SqlCommand("dbo.test_Double", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.Int).Direction = ParameterDirection.ReturnValue;
			cmd.Parameters.Add("@Twice", SqlDbType.Int).Direction = ParameterDirection.Output;
			cmd.Parameters.Add("@number", SqlDbType.Int).Value = 20;
			cmd.Parameters["@number"].Direction = ParameterDirection.InputOutput;
			cmd.Parameters.Add("@Name", SqlDbType.VarChar, 20).Value = "it's";
			return cmd;
		}

		[Test]
		public void OutputParametersAndReturnValueComeBack()
		{
			SqlCommand cmd = Double();
			cmd.ExecuteNonQuery();
			Assert.AreEqual(40, cmd.Parameters["@Twice"].Value);
			Assert.AreEqual(21, cmd.Parameters["@number"].Value);
			Assert.AreEqual(3, cmd.Parameters["@RETURN_VALUE"].Value);
		}

		[Test]
		public void SeveralResultSetsWithNulls()
		{
			DataSet ds = new DataSet();
			new SqlDataAdapter(Double()).Fill(ds);
			Assert.AreEqual(2, ds.Tables.Count);
			Assert.AreEqual("it's", ds.Tables[0].Rows[0]["Name"]);
			Assert.AreEqual(40, ds.Tables[1].Rows[0]["Twice"]);
			Assert.AreEqual(DBNull.Value, ds.Tables[1].Rows[0]["Nothing"]);
		}

		[Test]
		public void ExecTextCallsTheProcedureByParameterName()
		{
			using (SqlDataReader r = new SqlCommand("exec test_Double @Number = 4, @Name = 'x'", conn).ExecuteReader())
			{
				r.NextResult();
				r.Read();
				Assert.AreEqual(8, r.GetInt32(0));
				Assert.IsTrue(r.IsDBNull(1));
			}
		}

		[Test]
		public void DeriveParametersListsReturnValueThenDeclaredOrder()
		{
			SqlCommand cmd = new SqlCommand("test_Double", conn);
			cmd.CommandType = CommandType.StoredProcedure;
			SqlCommandBuilder.DeriveParameters(cmd);
			Assert.AreEqual(4, cmd.Parameters.Count);
			Assert.AreEqual(ParameterDirection.ReturnValue, cmd.Parameters[0].Direction);
			Assert.AreEqual("@Name", cmd.Parameters[1].ParameterName);
			Assert.AreEqual(ParameterDirection.InputOutput, cmd.Parameters[2].Direction);
			Assert.AreEqual(ParameterDirection.Output, cmd.Parameters[3].Direction);
		}

		[Test]
		public void MariaDbErrorsAreSqlExceptions()
		{
			SqlException e = Assert.Throws<SqlException>(delegate { Execute("SELECT * FROM NoSuchTable"); });
			StringAssert.Contains("nosuchtable", e.Message.ToLower());
			e = Assert.Throws<SqlException>(delegate { Execute("SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'raised'"); });
			Assert.AreEqual(50000, e.Number);
			Assert.AreEqual("raised", e.Errors[0].Message);
		}
	}
}
