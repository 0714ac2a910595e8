/*
 * Shared constants, a help key and a table name, plus process-wide mutable statics for a command
 * template, its ID and a scratch table.
 */
using System;
using System.Data;

namespace DraroRo.VELVALIO.Common
{
	public class Globals
	{
		public const string HELPTXT_KEY_DWIZARD = "DW3";
		public const string COMMANDS_TABLE = "Commands";
	}
}

namespace DraroRo.VELVALIO.Utilities
{
	public class GlobalValues
	{
		public static string COMMANDTEMPLATE = "";
		public static int COMMANDTEMPLATEID = 0;
		public static DataTable TempDataTable = null;
	}
}
