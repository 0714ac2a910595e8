/*
 * Holds, as compile-time constants in nested classes, the names used for the scan database: table
 * names built on the SCAN_ prefix, stored-procedure names built on spScan_, each procedure's
 * parameter names and sizes, and the column indexes, names, captions and sizes of the tables that
 * Read and List return. Nothing is computed at run time. A caller reaches a value by a path such
 * as StoredProcedures.Inputs.System.Read.Parameters.accountName.Name. Inputs is grouped by entity
 * (Account, System, VulnerabilityResult) and then by operation, and Outputs repeats that grouping
 * for the operations it covers. The Size given for a field is the same under the private Tables
 * class, under Inputs and under Outputs. Because every member is const, its value is compiled into
 * any assembly that reads it, so a changed name or size reaches such code only after that code is
 * rebuilt.
 */
using System;
using System.Data;
using System.Windows.Forms;
// using DataAccess_UtilityLibrary_NetV1;  (outside data-access library, not available; nothing here uses it)

namespace LandaTor
{
	/// <summary>
	/// Only a container: every value below is a const reached through nested types, so nothing
	/// needs an instance of this class. The empty constructor creates an object with no state.
	/// </summary>
	public class StoredProcedures
	{
		//#### StoredProceduresObject -------------------- ####
		#region StoredProceduresObject

		#region Constructors

		public StoredProcedures()
		{
		}
		#endregion

		/// <summary>
		/// Joined to each table name at compile time, so Tables.Account.Name is "SCAN_Account" and
		/// Tables.VulnerabilityResult.Name is "SCAN_VulnerabilityResult". It has no access
		/// modifier, so it is private and can be read only inside StoredProcedures.
		/// </summary>
		const string tb_Prefix = "SCAN_";
		/// <summary>
		/// Prefix for every procedure Name under Inputs. For example, Inputs.Account.Enabled.Name
		/// becomes "spScan_Account_Enabled" and Inputs.System.CountAll.Name becomes
		/// "spScan_System_CountAll". Editing this one constant renames all of them together.
		/// </summary>
		const string sp_Prefix = "spScan_";

		/// <summary>
		/// Private, so only code inside StoredProcedures can use it. Each table class gives the
		/// full table name, then one class per column. Each column class has an Index counting from
		/// 0 in column order, a Name, a display Caption and a Size.
		/// </summary>
		private class Tables
		{
			public Tables()
			{
			}
			#region Account
			/// <summary>
			/// Five columns, Index 0 to 4. Outputs.Account.Read.DataTable and
			/// Outputs.Account.List.DataTable repeat these five entries with equal values, but as
			/// separate classes, so an edit here does not carry over to them.
			/// </summary>
			public class Account
			{
				public const string Name = tb_Prefix + "Account";
				public class AccountID { public const int Index = 0; public const string Name = "AccountID"; public const string Caption = "Account ID"; public const int Size = 4; }
				public class UniqueID { public const int Index = 1; public const string Name = "UniqueID"; public const string Caption = "Unique ID"; public const int Size = 4; }
				public class accountName { public const int Index = 2; public const string Name = "accountName"; public const string Caption = "Account Name"; public const int Size = 255; }
				public class status { public const int Index = 3; public const string Name = "status"; public const string Caption = "Status"; public const int Size = 4; }
				public class displayName { public const int Index = 4; public const string Name = "displayName"; public const string Caption = "Display Name"; public const int Size = 255; }
			}
			#endregion

			#region System
			/// <summary>
			/// Inside Tables, the simple name System now resolves to this nested class rather than
			/// to the System namespace. Code written in Tables that needs the namespace has to
			/// write global::System. Inputs.System and Outputs.System hide the namespace in the
			/// same way inside their own parents.
			/// </summary>
			public class System
			{
				/// <summary>
				/// Resolves to "SCAN_System". Its six positional columns run from Index 0 to 5
				/// below.
				/// </summary>
				public const string Name = tb_Prefix + "System";
				public class macOrIpAddress
				{
					public const string Name = "macOrIpAddress";
					public const int Size = 50;
				}
				public class SystemID { public const int Index = 0; public const string Name = "SystemID"; public const string Caption = "System ID"; public const int Size = 4; }
				public class AccountID { public const int Index = 1; public const string Name = "AccountID"; public const string Caption = "Account ID"; public const int Size = 4; }
				/// <summary>
				/// Caption and Name differ here ("Machine Address" against "macAddress"). Code that
				/// looks a column up has to use Name. Caption is only the text given for display.
				/// </summary>
				public class macAddress { public const int Index = 2; public const string Name = "macAddress"; public const string Caption = "Machine Address"; public const int Size = 50;}
				/// <summary>
				/// The class is spelled iP, but its Name is "IP". oS below is likewise "OS".
				/// Lookups go by the Name string, not the class identifier.
				/// </summary>
				public class iP { public const int Index = 3; public const string Name = "IP"; public const string Caption = "IP" ; public const int Size = 50;}
				public class oS { public const int Index = 4; public const string Name = "OS"; public const string Caption = "Operating System"; public const int Size = 50;}
				public class systemName { public const int Index = 5; public const string Name = "systemName"; public const string Caption = "System Name"; public const int Size = 50;}
			}
			#endregion

			#region VulnerabilityResult
			/// <summary>
			/// Eighteen columns, Index 0 to 17. It is the only table here with an AgentID column.
			/// The two Outputs layouts for this table declare no AgentID entry, yet they keep the
			/// other indexes as they are here.
			/// </summary>
			public class VulnerabilityResult
			{
				/// <summary>
				/// Resolves to "SCAN_VulnerabilityResult".
				/// </summary>
				public const string Name = tb_Prefix + "VulnerabilityResult";
				public class VulnerabilityResultID { public const int Index = 0; public const string Name = "VulnerabilityResultID"; public const string Caption = "Vulnerability Result ID"; public const int Size = 4; }
				public class SystemID { public const int Index = 1; public const string Name = "SystemID"; public const string Caption = "System ID"; public const int Size = 4; }
				/// <summary>
				/// Size 36 is declared only here. No Inputs procedure takes an agent parameter, and
				/// Outputs has no entry at Index 2.
				/// </summary>
				public class AgentID { public const int Index = 2; public const string Name = "AgentID"; public const string Caption = "Agent ID"; public const int Size = 36; }
				public class vendorIdentifier { public const int Index = 3; public const string Name = "vendorIdentifier"; public const string Caption = "Vendor Identifier"; public const int Size = 50; }
				public class vulnerabilityStatus { public const int Index = 4; public const string Name = "vulnerabilityStatus"; public const string Caption = "Vulnerability Status"; public const int Size = 1; }
				public class vulnerabilityName { public const int Index = 5; public const string Name = "vulnerabilityName"; public const string Caption = "Vulnerability Name"; public const int Size = 255; }
				public class vulnerabilityCategory { public const int Index = 6; public const string Name = "vulnerabilityCategory"; public const string Caption = "Vulnerability Category"; public const int Size = 50; }
				public class vulnerabilityType { public const int Index = 7; public const string Name = "vulnerabilityType"; public const string Caption = "Vulnerability Type"; public const int Size = 50; }
				public class vulnerabilityRiskIdentifier { public const int Index = 8; public const string Name = "vulnerabilityRiskIdentifier"; public const string Caption = "Vulnerability Risk Identifier"; public const int Size = 50; }
				public class vulnerabilityInfo { public const int Index = 9; public const string Name = "vulnerabilityInfo"; public const string Caption = "Vulnerability Info"; public const int Size = 2000; }
				/// <summary>
				/// vulnerabilityDescription and vulnerabilitySolution are the largest fields, at
				/// 50000 each. vulnerabilityInfo is 2000. The parameters of the same names under
				/// Inputs use these same lengths.
				/// </summary>
				public class vulnerabilityDescription { public const int Index = 10; public const string Name = "vulnerabilityDescription"; public const string Caption = "Vulnerability Description"; public const int Size = 50000; }
				public class vulnerabilitySolution { public const int Index = 11; public const string Name = "vulnerabilitySolution"; public const string Caption = "Vulnerability Solution"; public const int Size = 50000; }
				public class vulnerabilityAdvisory { public const int Index = 12; public const string Name = "vulnerabilityAdvisory"; public const string Caption = "Vulnerability Advisory"; public const int Size = 50; }
				/// <summary>
				/// The five identifier columns from Index 13 to 17 all have Size 25, the same as
				/// their parameters under Inputs.
				/// </summary>
				public class cveID { public const int Index = 13; public const string Name = "cveID"; public const string Caption = "CVE ID"; public const int Size = 25; }
				public class iavaID { public const int Index = 14; public const string Name = "iavaID"; public const string Caption = "IAVA ID"; public const int Size = 25; }
				public class acertID { public const int Index = 15; public const string Name = "acertID"; public const string Caption = "Army Cert ID"; public const int Size = 25; }
				public class afcertID { public const int Index = 16; public const string Name = "afcertID"; public const string Caption = "Air Force Cert ID"; public const int Size = 25; }
				public class navcirtID { public const int Index = 17; public const string Name = "navcirtID"; public const string Caption = "Navy Cert ID"; public const int Size = 25; }
			}
			#endregion
		}

		/// <summary>
		/// Public catalogue of procedure calls. Each operation class gives the procedure Name and,
		/// where it takes arguments, a Parameters class whose entries hold the @-prefixed parameter
		/// name and usually a Size. Account.List and System.CountAll declare no Parameters class at
		/// all.
		/// </summary>
		public class Inputs
		{
			public class Account
			{
				#region Enabled
				public class Enabled
				{
					/// <summary>
					/// Gives "spScan_Account_Enabled". The operation classes below follow the same
					/// spScan_ plus Entity_Operation pattern.
					/// </summary>
					public const string Name = sp_Prefix + "Account_Enabled";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion

				#region Exists
				public class Exists
				{
					public const string Name = sp_Prefix + "Account_Exists";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion

				#region Create
				public class Create
				{
					public const string Name = sp_Prefix + "Account_Create";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class status { public const string Name = "@status"; }
						public class displayName { public const string Name = "@displayName"; public const int Size = 255; }
						public class UniqueIdentifier { public const string Name = "@UniqueID"; }
					}
				}
				#endregion

				#region Read
				public class Read
				{
					public const string Name = sp_Prefix + "Account_Read";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion

				#region Update
				public class Update
				{
					public const string Name = sp_Prefix + "Account_Update";
					public class Parameters
					{
						public class oldAccountName { public const string Name = "@Old_accountName"; public const int Size = 255; }
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class status { public const string Name = "@status"; }
						public class displayName { public const string Name = "@displayName"; public const int Size = 255; }
					}
				}
				#endregion

				#region Delete
				public class Delete
				{
					public const string Name = sp_Prefix + "Account_Delete";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion

				#region List
				/// <summary>
				/// Declares no Parameters class. The column layout declared for it is
				/// Outputs.Account.List.DataTable.
				/// </summary>
				public class List
				{
					public const string Name = sp_Prefix + "Account_List";
				}
				#endregion
			}

			public class System
			{
				#region Exist
				public class Exists
				{
					public const string Name = sp_Prefix + "System_Exists";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
					}
				}
				#endregion

				#region Create
				public class Create
				{
					public const string Name = sp_Prefix + "System_Create";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macAddress { public const string Name = "@macAddress"; public const int Size = 50; }
						public class iP { public const string Name = "@IP"; public const int Size = 50; }
						public class oS { public const string Name = "@OS"; public const int Size = 50;  }
						public class systemName { public const string Name = "@systemName"; public const int Size = 50; }
					}
				}
				#endregion

				#region Read
				public class Read
				{
					public const string Name = sp_Prefix + "System_Read";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
					}
				}
				#endregion

				#region Update
				/// <summary>
				/// Seven parameters: the account, an old and a new address, an old and a new IP,
				/// then OS and system name. Each address or IP parameter is 50 long.
				/// </summary>
				public class Update
				{
					public const string Name = sp_Prefix + "System_Update";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class oldMacAddress { public const string Name = "@Old_macOrIpAddress"; public const int Size = 50; }
						public class macAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
						public class oldIP { public const string Name = "@Old_IP"; public const int Size = 50; }
						public class iP { public const string Name = "@IP"; public const int Size = 50; }
						public class oS { public const string Name = "@OS"; public const int Size = 50; }
						public class systemName { public const string Name = "@systemName"; public const int Size = 50; }
					}
				}
				#endregion

				#region Post
				/// <summary>
				/// Declares the same five parameters, with equal names and sizes, as Create above.
				/// One set of values can therefore be bound for either procedure.
				/// </summary>
				public class Post
				{
					public const string Name = sp_Prefix + "System_Post";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macAddress { public const string Name = "@macAddress"; public const int Size = 50; }
						public class iP { public const string Name = "@IP"; public const int Size = 50; }
						public class oS { public const string Name = "@OS"; public const int Size = 50; }
						public class systemName { public const string Name = "@systemName"; public const int Size = 50; }
					}
				}
				#endregion

				#region Delete
				public class Delete
				{
					public const string Name = sp_Prefix + "System_Delete";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
					}
				}
				#endregion

				#region DeleteAll
				public class DeleteAll
				{
					public const string Name = sp_Prefix + "System_DeleteAll";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion

				#region List
				public class List
				{
					public const string Name = sp_Prefix + "System_List";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion

				#region Count
				public class Count
				{
					public const string Name = sp_Prefix + "System_Count";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion

				#region CountAll
				public class CountAll
				{
					public const string Name = sp_Prefix + "System_CountAll";
				}
				#endregion
			}

			public class VulnerabilityResult
			{
				#region Exists
				public class Exists
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_Exists";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
						public class vendorIdentifier { public const string Name = "@vendorIdentifier"; public const int Size = 50; }
					}
				}
				#endregion

				#region Create
				/// <summary>
				/// Seventeen parameters: the two system keys plus the fifteen fields that
				/// Tables.VulnerabilityResult holds from vendorIdentifier (Index 3) to navcirtID
				/// (Index 17). Sizes agree field by field with that table. No parameter is declared
				/// for VulnerabilityResultID, SystemID or AgentID.
				/// </summary>
				public class Create
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_Create";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
						public class vendorIdentifier { public const string Name = "@vendorIdentifier"; public const int Size = 50; }
						public class vulnerabilityStatus { public const string Name = "@vulnerabilityStatus"; public const int Size = 1; }
						public class vulnerabilityName { public const string Name = "@vulnerabilityName"; public const int Size = 255; }
						public class vulnerabilityCategory { public const string Name = "@vulnerabilityCategory"; public const int Size = 50; }
						public class vulnerabilityType { public const string Name = "@vulnerabilityType"; public const int Size = 50; }
						public class vulnerabilityRiskIdentifier { public const string Name = "@vulnerabilityRiskIdentifier"; public const int Size = 50; }
						public class vulnerabilityInfo { public const string Name = "@vulnerabilityInfo"; public const int Size = 2000; }
						public class vulnerabilityDescription { public const string Name = "@vulnerabilityDescription"; public const int Size = 50000; }
						public class vulnerabilitySolution { public const string Name = "@vulnerabilitySolution"; public const int Size = 50000; }
						public class vulnerabilityAdvisory { public const string Name = "@vulnerabilityAdvisory"; public const int Size = 50; }
						public class cveID { public const string Name = "@cveID"; public const int Size = 25; }
						public class iavaID { public const string Name = "@iavaID"; public const int Size = 25; }
						public class acertID { public const string Name = "@acertID"; public const int Size = 25; }
						public class afcertID { public const string Name = "@afcertID"; public const int Size = 25; }
						public class navcirtID { public const string Name = "@navcirtID"; public const int Size = 25; }
					}
				}
				#endregion

				#region Read
				public class Read
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_Read";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
						public class vendorIdentifier { public const string Name = "@vendorIdentifier"; public const int Size = 50; }
					}
				}
				#endregion

				#region Update
				public class Update
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_Update";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
						public class oldVendorIdentifier { public const string Name = "@Old_vendorIdentifier"; public const int Size = 50; }
						public class vendorIdentifier { public const string Name = "@vendorIdentifier"; public const int Size = 50; }
						public class vulnerabilityStatus { public const string Name = "@vulnerabilityStatus"; public const int Size = 1; }
						public class vulnerabilityName { public const string Name = "@vulnerabilityName"; public const int Size = 255; }
						public class vulnerabilityCategory { public const string Name = "@vulnerabilityCategory"; public const int Size = 50; }
						public class vulnerabilityType { public const string Name = "@vulnerabilityType"; public const int Size = 50; }
						public class vulnerabilityRiskIdentifier { public const string Name = "@vulnerabilityRiskIdentifier"; public const int Size = 50; }
						public class vulnerabilityInfo { public const string Name = "@vulnerabilityInfo"; public const int Size = 2000; }
						public class vulnerabilityDescription { public const string Name = "@vulnerabilityDescription"; public const int Size = 50000; }
						public class vulnerabilitySolution { public const string Name = "@vulnerabilitySolution"; public const int Size = 50000; }
						public class vulnerabilityAdvisory { public const string Name = "@vulnerabilityAdvisory"; public const int Size = 50; }
						public class cveID { public const string Name = "@cveID"; public const int Size = 25; }
						public class iavaID { public const string Name = "@iavaID"; public const int Size = 25; }
						public class acertID { public const string Name = "@acertID"; public const int Size = 25; }
						public class afcertID { public const string Name = "@afcertID"; public const int Size = 25; }
						public class navcirtID { public const string Name = "@navcirtID"; public const int Size = 25; }
					}
				}
				#endregion

				#region Post
				/// <summary>
				/// Declares the same seventeen parameters as Create, with equal names and sizes.
				/// </summary>
				public class Post
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_Post";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
						public class vendorIdentifier { public const string Name = "@vendorIdentifier"; public const int Size = 50; }
						public class vulnerabilityStatus { public const string Name = "@vulnerabilityStatus"; public const int Size = 1; }
						public class vulnerabilityName { public const string Name = "@vulnerabilityName"; public const int Size = 255; }
						public class vulnerabilityCategory { public const string Name = "@vulnerabilityCategory"; public const int Size = 50; }
						public class vulnerabilityType { public const string Name = "@vulnerabilityType"; public const int Size = 50; }
						public class vulnerabilityRiskIdentifier { public const string Name = "@vulnerabilityRiskIdentifier"; public const int Size = 50; }
						public class vulnerabilityInfo { public const string Name = "@vulnerabilityInfo"; public const int Size = 2000; }
						public class vulnerabilityDescription { public const string Name = "@vulnerabilityDescription"; public const int Size = 50000; }
						public class vulnerabilitySolution { public const string Name = "@vulnerabilitySolution"; public const int Size = 50000; }
						public class vulnerabilityAdvisory { public const string Name = "@vulnerabilityAdvisory"; public const int Size = 50; }
						public class cveID { public const string Name = "@cveID"; public const int Size = 25; }
						public class iavaID { public const string Name = "@iavaID"; public const int Size = 25; }
						public class acertID { public const string Name = "@acertID"; public const int Size = 25; }
						public class afcertID { public const string Name = "@afcertID"; public const int Size = 25; }
						public class navcirtID { public const string Name = "@navcirtID"; public const int Size = 25; }
					}
				}
				#endregion

				#region Delete
				public class Delete
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_Delete";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
						public class vendorIdentifier { public const string Name = "@vendorIdentifier"; public const int Size = 50; }
					}
				}
				#endregion

				#region DeleteAll
				public class DeleteAll
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_DeleteAll";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
					}
				}
				#endregion

				#region List
				public class List
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_List";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
					}
				}
				#endregion

				#region Count
				public class Count
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_Count";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
						public class macOrIpAddress { public const string Name = "@macOrIpAddress"; public const int Size = 50; }
					}
				}
				#endregion

				#region CountAll
				public class CountAll
				{
					public const string Name = sp_Prefix + "VulnerabilityResult_CountAll";
					public class Parameters
					{
						public class accountName { public const string Name = "@accountName"; public const int Size = 255; }
					}
				}
				#endregion
			}

			/// <summary>
			/// Declared on Inputs itself rather than under any one procedure. Because it is a
			/// public const, the 0 is compiled into each caller that uses it.
			/// </summary>
			public const int Default_ResultCode = 0;
			public const string Default_ResultText = "";
		}

		/// <summary>
		/// Follows the Inputs grouping for the operations it covers. Post, DeleteAll, Count and
		/// CountAll have no entry here. Read and List describe a result table through a nested
		/// DataTable class, and each remaining operation has a Results class that declares no
		/// members.
		/// </summary>
		public class Outputs
		{
			public class Account
			{
				#region Enabled
				public class Enabled
				{
					public class Results
					{
					}
				}
				#endregion

				#region Exists
				public class Exists
				{
					public class Results
					{
					}
				}
				#endregion

				#region Create
				public class Create
				{
					public class Results
					{
					}
				}
				#endregion

				#region Read
				public class Read
				{
					/// <summary>
					/// Within Read, the simple name DataTable resolves to this nested class and
					/// hides System.Data.DataTable. Code in this scope that needs the ADO.NET type
					/// has to qualify it with its namespace.
					/// </summary>
					public class DataTable
					{
						/// <summary>
						/// Every DataTable layout in Outputs uses the name "Results", so Name alone
						/// does not tell them apart. Caption differs by entity, and for Account and
						/// System it is the same for Read and List.
						/// </summary>
						public const string Name = "Results";
						public const string Caption = "Accounts";
						/// <summary>
						/// The five entries equal those of Tables.Account in Index, Name, Caption
						/// and Size.
						/// </summary>
						public class AccountID { public const int Index = 0; public const string Name = "AccountID"; public const string Caption = "Account ID"; public const int Size = 4; }
						public class UniqueID { public const int Index = 1; public const string Name = "UniqueID"; public const string Caption = "Unique ID"; public const int Size = 4; }
						public class accountName { public const int Index = 2; public const string Name = "accountName"; public const string Caption = "Account Name"; public const int Size = 255; }
						public class status { public const int Index = 3; public const string Name = "status"; public const string Caption = "Status"; public const int Size = 4; }
						public class displayName { public const int Index = 4; public const string Name = "displayName"; public const string Caption = "Display Name"; public const int Size = 255; }
					}
				}
				#endregion

				#region Update
				public class Update
				{
					public class Results
					{
					}
				}
				#endregion		
		
				#region Delete
				public class Delete
				{
					public class Results
					{
					}
				}
				#endregion

				#region List
				public class List
				{
					/// <summary>
					/// Same entries as Read.DataTable above. The two are separate classes, so an
					/// edit to one does not reach the other.
					/// </summary>
					public class DataTable
					{
						public const string Name = "Results";
						public const string Caption = "Accounts";
						public class AccountID { public const int Index = 0; public const string Name = "AccountID"; public const string Caption = "Account ID"; public const int Size = 4; }
						public class UniqueID { public const int Index = 1; public const string Name = "UniqueID"; public const string Caption = "Unique ID"; public const int Size = 4; }
						public class accountName { public const int Index = 2; public const string Name = "accountName"; public const string Caption = "Account Name"; public const int Size = 255; }
						public class status { public const int Index = 3; public const string Name = "status"; public const string Caption = "Status"; public const int Size = 4; }
						public class displayName { public const int Index = 4; public const string Name = "displayName"; public const string Caption = "Display Name"; public const int Size = 255; }
					}
				}
				#endregion
			}

			/// <summary>
			/// Hides the System namespace inside Outputs, just as Inputs.System does inside Inputs.
			/// </summary>
			public class System
			{
				#region Exist
				public class Exists
				{
					public class Results
					{
					}
				}
				#endregion

				#region Create
				public class Create
				{
					public class Results
					{
					}
				}
				#endregion

				#region Read
				public class Read
				{
					public class DataTable
					{
						public const string Name = "Results";
						public const string Caption = "Systems";
						/// <summary>
						/// Six entries, Index 0 to 5, equal to the positional columns of
						/// Tables.System. The macOrIpAddress entry of that table has no counterpart
						/// here.
						/// </summary>
						public class SystemID { public const int Index = 0; public const string Name = "SystemID"; public const string Caption = "System ID"; public const int Size = 4; }
						public class AccountID { public const int Index = 1; public const string Name = "AccountID"; public const string Caption = "Account ID"; public const int Size = 4; }
						public class macAddress { public const int Index = 2; public const string Name = "macAddress"; public const string Caption = "Machine Address"; public const int Size = 50; }
						public class iP { public const int Index = 3; public const string Name = "IP"; public const string Caption = "IP"; public const int Size = 50; }
						public class oS { public const int Index = 4; public const string Name = "OS"; public const string Caption = "Operating System"; public const int Size = 50; }
						public class systemName { public const int Index = 5; public const string Name = "systemName"; public const string Caption = "System Name"; public const int Size = 50; }
					}
				}
				#endregion

				#region Update
				public class Update
				{
					public class Results
					{
					}
				}
				#endregion

				#region Delete
				public class Delete
				{
					public class Results
					{
					}
				}
				#endregion

				#region List
				public class List
				{
					public class DataTable
					{
						public const string Name = "Results";
						public const string Caption = "Systems";
						public class SystemID { public const int Index = 0; public const string Name = "SystemID"; public const string Caption = "System ID"; public const int Size = 4; }
						public class AccountID { public const int Index = 1; public const string Name = "AccountID"; public const string Caption = "Account ID"; public const int Size = 4; }
						public class macAddress { public const int Index = 2; public const string Name = "macAddress"; public const string Caption = "Machine Address"; public const int Size = 50; }
						public class iP { public const int Index = 3; public const string Name = "IP"; public const string Caption = "IP"; public const int Size = 50; }
						public class oS { public const int Index = 4; public const string Name = "OS"; public const string Caption = "Operating System"; public const int Size = 50; }
						public class systemName { public const int Index = 5; public const string Name = "systemName"; public const string Caption = "System Name"; public const int Size = 50; }
					}
				}
				#endregion
			}

			/// <summary>
			/// Describes results only for Exists, Create, Read, Update, Delete and List. Read and
			/// List each have a DataTable layout, and the other four have empty Results classes.
			/// </summary>
			public class VulnerabilityResult
			{
				#region Exists
				public class Exists
				{
					public class Results
					{
					}
				}
				#endregion

				#region Create
				public class Create
				{
					public class Results
					{
					}
				}
				#endregion

				#region Read
				public class Read
				{
					public class DataTable
					{
						public const string Name = "Results";
						/// <summary>
						/// Caption is "Vulnerability Result" here but "Vulnerability" in
						/// List.DataTable below, although both tables are named "Results".
						/// </summary>
						public const string Caption = "Vulnerability Result";
						public class VulnerabilityResultID { public const int Index = 0; public const string Name = "VulnerabilityResultID"; public const string Caption = "Vulnerability Result ID"; public const int Size = 4; }
						public class SystemID { public const int Index = 1; public const string Name = "SystemID"; public const string Caption = "System ID"; public const int Size = 4; }
						/// <summary>
						/// Index 2 is skipped: Tables.VulnerabilityResult puts AgentID there, and
						/// this layout declares no AgentID entry. That leaves seventeen entries
						/// with indexes 0, 1 and 3 to 17, so code mapping entries to positions has
						/// to use Index rather than declaration order.
						/// </summary>
						public class vendorIdentifier { public const int Index = 3; public const string Name = "vendorIdentifier"; public const string Caption = "Vendor Identifier"; public const int Size = 50; }
						public class vulnerabilityStatus { public const int Index = 4; public const string Name = "vulnerabilityStatus"; public const string Caption = "Vulnerability Status"; public const int Size = 1; }
						public class vulnerabilityName { public const int Index = 5; public const string Name = "vulnerabilityName"; public const string Caption = "Vulnerability Name"; public const int Size = 255; }
						public class vulnerabilityCategory { public const int Index = 6; public const string Name = "vulnerabilityCategory"; public const string Caption = "Vulnerability Category"; public const int Size = 50; }
						public class vulnerabilityType { public const int Index = 7; public const string Name = "vulnerabilityType"; public const string Caption = "Vulnerability Type"; public const int Size = 50; }
						public class vulnerabilityRiskIdentifier { public const int Index = 8; public const string Name = "vulnerabilityRiskIdentifier"; public const string Caption = "Vulnerability Risk Identifier"; public const int Size = 50; }
						public class vulnerabilityInfo { public const int Index = 9; public const string Name = "vulnerabilityInfo"; public const string Caption = "Vulnerability Info"; public const int Size = 2000; }
						public class vulnerabilityDescription { public const int Index = 10; public const string Name = "vulnerabilityDescription"; public const string Caption = "Vulnerability Description"; public const int Size = 50000; }
						public class vulnerabilitySolution { public const int Index = 11; public const string Name = "vulnerabilitySolution"; public const string Caption = "Vulnerability Solution"; public const int Size = 50000; }
						public class vulnerabilityAdvisory { public const int Index = 12; public const string Name = "vulnerabilityAdvisory"; public const string Caption = "Vulnerability Advisory"; public const int Size = 50; }
						public class cveID { public const int Index = 13; public const string Name = "cveID"; public const string Caption = "CVE ID"; public const int Size = 25; }
						public class iavaID { public const int Index = 14; public const string Name = "iavaID"; public const string Caption = "IAVA ID"; public const int Size = 25; }
						public class acertID { public const int Index = 15; public const string Name = "acertID"; public const string Caption = "Army Cert ID"; public const int Size = 25; }
						public class afcertID { public const int Index = 16; public const string Name = "afcertID"; public const string Caption = "Air Force Cert ID"; public const int Size = 25; }
						public class navcirtID { public const int Index = 17; public const string Name = "navcirtID"; public const string Caption = "Navy Cert ID"; public const int Size = 25; }
					}
				}
				#endregion

				#region Update
				public class Update
				{
					public class Results
					{
					}
				}
				#endregion

				#region Delete
				public class Delete
				{
					public class Results
					{
					}
				}
				#endregion

				#region List
				public class List
				{
					public class DataTable
					{
						public const string Name = "Results";
						/// <summary>
						/// Caption "Vulnerability", where Read.DataTable uses "Vulnerability
						/// Result".
						/// </summary>
						public const string Caption = "Vulnerability";
						public class VulnerabilityResultID { public const int Index = 0; public const string Name = "VulnerabilityResultID"; public const string Caption = "Vulnerability Result ID"; public const int Size = 4; }
						public class SystemID { public const int Index = 1; public const string Name = "SystemID"; public const string Caption = "System ID"; public const int Size = 4; }
						/// <summary>
						/// As in Read.DataTable, the indexes jump from 1 to 3 with no entry at 2.
						/// Every other index, name, caption and size matches
						/// Tables.VulnerabilityResult.
						/// </summary>
						public class vendorIdentifier { public const int Index = 3; public const string Name = "vendorIdentifier"; public const string Caption = "Vendor Identifier"; public const int Size = 50; }
						public class vulnerabilityStatus { public const int Index = 4; public const string Name = "vulnerabilityStatus"; public const string Caption = "Vulnerability Status"; public const int Size = 1; }
						public class vulnerabilityName { public const int Index = 5; public const string Name = "vulnerabilityName"; public const string Caption = "Vulnerability Name"; public const int Size = 255; }
						public class vulnerabilityCategory { public const int Index = 6; public const string Name = "vulnerabilityCategory"; public const string Caption = "Vulnerability Category"; public const int Size = 50; }
						public class vulnerabilityType { public const int Index = 7; public const string Name = "vulnerabilityType"; public const string Caption = "Vulnerability Type"; public const int Size = 50; }
						public class vulnerabilityRiskIdentifier { public const int Index = 8; public const string Name = "vulnerabilityRiskIdentifier"; public const string Caption = "Vulnerability Risk Identifier"; public const int Size = 50; }
						public class vulnerabilityInfo { public const int Index = 9; public const string Name = "vulnerabilityInfo"; public const string Caption = "Vulnerability Info"; public const int Size = 2000; }
						public class vulnerabilityDescription { public const int Index = 10; public const string Name = "vulnerabilityDescription"; public const string Caption = "Vulnerability Description"; public const int Size = 50000; }
						public class vulnerabilitySolution { public const int Index = 11; public const string Name = "vulnerabilitySolution"; public const string Caption = "Vulnerability Solution"; public const int Size = 50000; }
						public class vulnerabilityAdvisory { public const int Index = 12; public const string Name = "vulnerabilityAdvisory"; public const string Caption = "Vulnerability Advisory"; public const int Size = 50; }
						public class cveID { public const int Index = 13; public const string Name = "cveID"; public const string Caption = "CVE ID"; public const int Size = 25; }
						public class iavaID { public const int Index = 14; public const string Name = "iavaID"; public const string Caption = "IAVA ID"; public const int Size = 25; }
						public class acertID { public const int Index = 15; public const string Name = "acertID"; public const string Caption = "Army Cert ID"; public const int Size = 25; }
						public class afcertID { public const int Index = 16; public const string Name = "afcertID"; public const string Caption = "Air Force Cert ID"; public const int Size = 25; }
						public class navcirtID { public const int Index = 17; public const string Name = "navcirtID"; public const string Caption = "Navy Cert ID"; public const int Size = 25; }
					}
				}
				#endregion
			}
		}

		#endregion
	}
}
