/*
 * Tests the system-wide and per-contact settings classes against the PLUS database. Each test
 * opens its own connection in SetUp, hands it to the classes and closes it in TearDown. The cases
 * are: overwriting a value through the setter and the indexer, falling back to the default for a
 * NULL or unknown name, and keeping values apart per contact.
 */
using System;
using System.Data.SqlClient;
using NUnit.Framework;

namespace ZaltaRix.Tests
{
	// 011's settings through the SQL Server stand-in (test.sh starts it with a fresh PLUS database).
	[TestFixture]
	public class ConfigTests
	{
		public const string ConnectionString = "Data Source=127.0.0.1;Initial Catalog=PLUS;User ID=plus;Password=plus";
		SqlConnection conn;

		[SetUp]
		public void Open()
		{
			conn = new SqlConnection(ConnectionString);
			conn.Open();
		}

		[TearDown]
		public void Close()
		{
			conn.Close();
		}

		[Test]
		public void SystemConfigReturnsTheValueSet()
		{
			SystemConfig config = new SystemConfig(conn);
			config.SetValue("TestItem", "first");
			config["TestItem"] = "second";
			Assert.AreEqual("second", config.GetValue("TestItem", "default"));
			// A row stored with a NULL value must yield the default, just as a missing row does,
			// and must not disturb other names.
			new SqlCommand("REPLACE INTO SystemConfig (SystemConfig_Name, SystemConfig_Value) VALUES ('TestNullItem', NULL)", conn).ExecuteNonQuery();
			Assert.AreEqual("default", config.GetValue("TestNullItem", "default"));
			Assert.AreEqual("second", config.GetValue("TestItem", "default"));
		}

		[Test]
		public void SystemConfigReturnsTheDefaultForAnUnknownName()
		{
			Assert.AreEqual("default", new SystemConfig(conn).GetValue("NoSuchItem " + Guid.NewGuid(), "default"));
		}

		[Test]
		public void UserConfigKeepsAValuePerContact()
		{
			string contact = Guid.NewGuid().ToString(), other = Guid.NewGuid().ToString();
			// The non-ASCII character checks that the text survives storage, and a new UserConfig
			// instance does the read.
			new UserConfig(conn, contact).SetValue("PageSize", "25 ü");
			Assert.AreEqual("25 ü", new UserConfig(conn, contact).GetValue("PageSize", "10"));
			// A different contact sees none of the first contact's values and gets the default.
			Assert.AreEqual("10", new UserConfig(conn, other).GetValue("PageSize", "10"));
		}
	}
}
