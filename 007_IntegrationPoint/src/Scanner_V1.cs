/*
 * Exposes a SOAP web service that lets scanner tools enable-check an account and post or delete
 * systems and their vulnerability records. Every public web method is a thin wrapper that forwards
 * its arguments, unchanged, to one service object created in the constructor and returns that
 * object's Boolean result. Any exception from the forwarded call is handed to PostException and
 * turned into a false return, so callers see false for both a refused operation and a failure. The
 * class does not enforce the call order given in its description (Enabled, then DeleteSystems,
 * then PostSystem and PostVulnerability); it only passes the calls on.
 */
using System;
using System.Web;
using System.Web.Services;
using System.ComponentModel;
using IntegrationPoint;
using LandaTor;

namespace IntegrationPoint
{
	/// <summary>
	/// The service Description is HTML shown on the generated help page, so its tags and escaped
	/// text are markup rather than logic. The pseudo-session it shows is guidance for clients only:
	/// no method here checks Enabled or tracks whether DeleteSystems ran before a post, and each
	/// web method can be called on its own in any order.
	/// </summary>
	[ WebService( Namespace="http://draroro.com/webservices/IntegrationPoint/Scanner_V1/", Description="\r\n" +
		"\t\t\tThe Integration Point's 'Scanner' Web Service provides a generic interface to system integrators and scanner vendors\r\n" +
		"\t\t\tfor the uploading and management of system vulnerability data. <br>\r\n" +
		"\t\t\t<br>\r\n" +
		"\t\t\tThe Web Service provides seven Web Methods for posting and deleting Systems and System Vulnerabilities.<br>\r\n" +
		"\t\t\t<br>\t\r\n" +
		"\t\t\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\tA typical Session is expected to perform the following pseudo operations while uploading system vulnerabilities.<br>\r\n" +
		"\t\t\t<br>\r\n" +
		"\t\t\t\r\n" +
		"\t\t\t\t\tIf Enabled(‘accountName’)<br>\r\n" +
		"\t\t\t\t\t{<br>\r\n" +
		"\t\t\t\t\t\t&nbsp;&nbsp;DeleteSystems(‘accountName’’)<br>\r\n" +
		"\t\t\t\t\t\t&nbsp;&nbsp;PostSystem(‘accountName’, ‘macAddress’, ‘iP’, ‘oS’ ‘systemName’)<br>\r\n" +
		"\t\t\t\t\t\t&nbsp;&nbsp;PostVulnerability(‘accountName’, ‘macOrIpAddress’, ‘vendorIdentifier’, ….)<br>\r\n" +
		"\t\t\t\t\t\t&nbsp;&nbsp;…<br>\r\n" +
		"\t\t\t\t\t}<br>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t" )]
	public class Scanner_V1 : System.Web.Services.WebService
	{		
		/////////////////////////////////////////////////////////////////
		#region Instantiation
		/////////////////////////////////////////////////////////////////

		private LandaTor.ScannerIntegrationService_V1 m_ScannerIntegrationService_V1 = null;	//service interface

		/////////////////////////////////////////////////////////////////
		
		/// <summary>
		/// Constructor
		/// </summary>
		public Scanner_V1()
		{
			// Runs before the service object is built so any designer setup is in place first; its
			// body is empty, so this call currently has no effect.
			InitializeComponent();
			
			// ASP.NET creates a new instance of an .asmx web service for each request, so this
			// construction runs once per call. The field is assigned only here, which lets every
			// web method use it without a null check: if construction fails, no instance exists to
			// handle the request.
			try
			{		
				//instantiate service requester
				m_ScannerIntegrationService_V1 = new LandaTor.ScannerIntegrationService_V1();
			}
			catch( System.Exception ex )
			{
				// The failure is passed to PostException before it leaves the constructor, because
				// once it is rethrown no web method of this instance will run to handle it.
				PostException( ex );
				// Unlike the web methods, the constructor does not convert the failure into false.
				// Rethrowing makes the whole request fail with a SOAP fault, which is the only way
				// a client can tell a setup failure apart from an ordinary false result.
				throw ex;
			}
		}

		/////////////////////////////////////////////////////////////////

		private void InitializeComponent()
		{
		}

		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Costume code to ensure appropriate cleanup.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing is true only when called through Dispose() and false when reached from a
			// finalizer, where other managed objects may already be gone. The null check matters
			// because the components field is declared with a null initializer and nothing shown
			// assigns it, so without the check this line would throw a NullReferenceException.
			if(disposing && components != null)
			{
				// Releases whatever the designer container holds; this runs only on the explicit
				// dispose path.
				components.Dispose();
			}
			// Always called, on both the disposing and finalizer paths, so the WebService base
			// class can release its own resources; leaving it out would skip that cleanup.
			base.Dispose(disposing);
		}

		#endregion
		
		/////////////////////////////////////////////////////////////////
		#region Public Methods
		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Web Method: Enabled( accountName );
		/// </summary>
		[WebMethod(	MessageName="Enabled", Description="\r\n" +
		"\t\t\tThis Web Method indicates an account’s {accountName} willingness to accept the posting of scanner data. " +
		"However, even if the account is not enabled the associated Web Methods will still actively accept requests. " +
		"Scanner upload utilities should respect this flag to avoid interference with internal maintenance activities " +
		"that may disrupt the management of system and vulnerability records.\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Input Parameters</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Name</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>accountName\t\t\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A Unique key used to differentiate Scanner’s.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Output Results</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px>&nbsp;</TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>&nbsp;\t\t\t\t\t\t\t</TD><TD>[Boolean(True/False)]\t\t\t\t</TD><TD>Returns 'True' on success.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t" )]
		public bool Enabled( string accountName )
		{
			// Same wrap-and-forward pattern as every other web method below: the call goes to the
			// service object, and any exception becomes false.
			try
			{
				// The account's enabled state comes entirely from the service object; the answer
				// is not cached, so each call asks again. For example, Enabled("scannerA") returns
				// whatever the service reports for "scannerA" at that moment.
				return m_ScannerIntegrationService_V1.Enabled( accountName );																												
			}
			catch( System.Exception ex )
			{
				// Hands the exception to PostException and then falls through; the exception is
				// not rethrown, so the client receives no SOAP fault.
				PostException( ex );
			}

			// Reached only after an exception. A client therefore cannot tell "account not
			// enabled" from "lookup failed", since both give false, and an upload tool that
			// respects the flag will simply not upload in either case.
			return false;
		}

		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Web Method: PostSystem( accountName, macAddress, iP, oS, systemName );
		/// </summary>		
		[WebMethod(	MessageName="PostSystem", Description="\r\n" +
		"\t\t\tPost System\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Input Parameters</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Name</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>accountName\t\t\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A Unique key used to differentiate Scanner’s.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>macAddress\t\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Media Access Control (MAC) Address: " +
		"The Globally Unique Identifier assigned to the network card of the format '00:A0:CC:A2:0C:A0'.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>iP\t\t\t\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Internet Protocal (IP) Address: " +
		"A Intranet Unique Identifier of the format 'XXX.XXX.XXX.XXX' where 'XXX' is between {000 - 255}.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>oS\t\t\t\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Operating System Designation " +
		"of the format ‘Win 3.1’ suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>systemName\t\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Unique DNS or Active Directory " +
		"system name suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Output Results</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px>&nbsp;</TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>&nbsp;\t\t\t\t\t\t\t</TD><TD>[Boolean(True/False)]\t\t\t\t</TD><TD>Returns 'True' on success.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t" )]
		public bool PostSystem( string accountName, string macAddress, string iP, string oS, string systemName )
		{
			// Posts one system record; the account, MAC address, IP, OS name and system name are
			// all forwarded as received.
			try
			{
				return m_ScannerIntegrationService_V1.PostSystem( accountName, macAddress, iP, oS, systemName );			
			}
			catch( System.Exception ex )
			{
				// Any exception from the post, including one caused by bad input, is routed here
				// instead of being returned to the caller.
				PostException( ex );
			}

			// Reached only when the forwarded call threw. A false result from the service itself
			// returns on the try line, so both cases look the same to the client.
			return false;
		}

		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Web Method: DeleteSystem( accountName, macOrIpAddress );
		/// </summary>
		[WebMethod(	MessageName="DeleteSystem", Description="\r\n" +
		"\t\t\tDeletes the given System {macOrIpAddress} and related Vulnerabilities that are associated with a given account {accountName}.\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Input Parameters</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Name</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>accountName\t\t\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A Unique key used to differentiate Scanner’s.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>macOrIpAddress\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Either the Media Access Control (MAC) Address: " +
		"The Globally Unique Identifier assigned to the network card of the format '00:A0:CC:A2:0C:A0' or the Internet Protocal (IP) Address: " +
		"A Intranet Unique Identifier of the format 'XXX.XXX.XXX.XXX' where 'XXX' is between {000 - 255}.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Output Results</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px>&nbsp;</TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>&nbsp;\t\t\t\t\t\t\t</TD><TD>[Boolean(True/False)]\t\t\t\t</TD><TD>Returns 'True' on success.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t" )]
		public bool DeleteSystem( string accountName, string macOrIpAddress )
		{
			// Deletes one system of an account, identified by either its MAC or its IP address in
			// a single string parameter.
			try
			{
				return m_ScannerIntegrationService_V1.DeleteSystem( accountName, macOrIpAddress );				
			}
			catch( System.Exception ex )
			{
				// A failed delete is handled the same way as a failed post: the exception goes to
				// PostException and is not rethrown.
				PostException( ex );
			}

			// False here means the delete threw; the client cannot learn from the result alone
			// whether anything was removed.
			return false;
		}

		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Web Method: DeleteSystems( accountName );
		/// </summary>
		[WebMethod(	MessageName="DeleteSystems", Description="\r\n" +
		"\t\t\tDeletes All Systems and Vulnerabilities that are associated with a given account {accountName}.\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Input Parameters</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Name</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>accountName\t\t\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A Unique key used to differentiate Scanner’s.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Output Results</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px>&nbsp;</TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>&nbsp;\t\t\t\t\t\t\t</TD><TD>[Boolean(True/False)]\t\t\t\t</TD><TD>Returns 'True' on success.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t" )]
		public bool DeleteSystems( string accountName )
		{
			// Removes every system of an account. In the documented session this runs before any
			// PostSystem call, which makes each upload a full replacement of that account's data.
			try
			{
				// Only the account name is sent, so the scope of the delete is decided entirely by
				// the service. No Enabled check happens first, even though the Enabled description
				// ties the flag to maintenance of these records.
				return m_ScannerIntegrationService_V1.DeleteSystems( accountName );				
			}
			catch( System.Exception ex )
			{
				// If the bulk delete throws part-way, this wrapper cannot report how much was
				// deleted; it only hands the exception to PostException.
				PostException( ex );
			}

			// A client that gets false here and goes on posting may add systems on top of records
			// that were not cleared, because nothing in this class stops the following calls.
			return false;
		}

		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Web Method: PostVulnerability( accountName, macOrIpAddress, vendorIdentifier, vulnerabilityExists, vulnerabilityName, 
		///								   vulnerabilityCategory, vulnerabilityType, vulnerabilityRiskIdentifier, vulnerabilityInfo, 
		///								   vulnerabilityDescription, vulnerabilitySolution, vulnerabilityAdvisory, cveID, iavaID, 
		///								   acertID, afcertID, navcirtID );
		/// </summary>
		[WebMethod(	MessageName="PostVulnerability", Description="\r\n" +
		"\t\t\tPosts a given vulnerability {vendorIdentifier} for a given account {accountName} and system {macOrIpAddress} with associated vulnerability data.<br>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Input Parameters</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Name</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>accountName\t\t\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A Unique key used to differentiate Scanner’s.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>macOrIpAddress\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Either the Media Access Control (MAC) Address: " +
		"The Globally Unique Identifier assigned to the network card of the format '00:A0:CC:A2:0C:A0' or the Internet Protocal (IP) Address: " +
		"A Intranet Unique Identifier of the format 'XXX.XXX.XXX.XXX' where 'XXX' is between {000 - 255}.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vendorIdentifier\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A unique vendor key used to differentiate vulnerabilities.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityExists\t\t\t\t</TD><TD>[BOOLEAN]\t\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>True if vulnerability exists. " +
		"False if the scan did not detect the vulnerability, but the record is being uploaded to facilitate the tracking of scanns that passed.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityName\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A descriptive short name that uniquely " +
		"identifies the vulnerability; suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityCategory\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>Vulnerability Category Name used by " +
		"the vendor to logically organize vulnerabilities; suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityType\t\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>Vulnerability Type Name used by " +
		"the vendor to logically organize vulnerabilities; suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityRiskIdentifier\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>Vulnerability Risk Identifier is used by " +
		"the vendor to classify risk by a limited and defined set of named identities; suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityInfo\t\t\t\t</TD><TD>[STRING(0-2000)]\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>Vulnerability Information is used by " +
		"the vendor to record specific details regarding the vulnerability; suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityDescription\t\t\t</TD><TD>[STRING(0-50000)]\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>A detailed description of " +
		"the vulnerability; suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilitySolution\t\t\t</TD><TD>[STRING(0-50000)]\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>A detailed solution to remediate " +
		"the vulnerability; suitable for human readability.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vulnerabilityAdvisory\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>A Operating System Patch Advisory " +
		"identifier that is unique to the operating system.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>cveID\t\t\t\t\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=ORANGE SIZE=1>Recomended</FONT>\t\t\t</TD><TD>Common Vulnerability and Exposure Identifier: " +
		"<A HREF='http://cve.mitre.org'>http://cve.mitre.org</A></TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>iavaID\t\t\t\t\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=ORANGE SIZE=1>Recomended</FONT>\t\t\t</TD><TD>Information Assurance Vulnerability Alert Identifier:</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>acertID\t\t\t\t\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>Army Information Assurance Vulnerability Alert Identifier:</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>afcertID\t\t\t\t\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>Air Force Information Assurance Vulnerability Alert Identifier:</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>navcirtID\t\t\t\t\t\t</TD><TD>[STRING(0-50)]\t\t<FONT COLOR=BLUE SIZE=1>Optional</FONT>\t\t\t\t</TD><TD>Navy Information Assurance Vulnerability Alert Identifier: </TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Output Results</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px>&nbsp;</TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>&nbsp;\t\t\t\t\t\t\t</TD><TD>[Boolean(True/False)]\t\t\t\t</TD><TD>Returns 'True' on success.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t" )]
		public bool PostVulnerability( string accountName, 
									   string macOrIpAddress,
									   string vendorIdentifier, 
									   bool vulnerabilityExists, 
									   string vulnerabilityName, 
									   string vulnerabilityCategory,
									   string vulnerabilityType,
									   string vulnerabilityRiskIdentifier,
									   string vulnerabilityInfo, 
									   string vulnerabilityDescription, 
									   string vulnerabilitySolution, 
									   string vulnerabilityAdvisory, 
									   string cveID, 
									   string iavaID, 
									   string acertID, 
									   string afcertID, 
									   string navcirtID )
		{
			// Posts one vulnerability finding for one system of one account. vulnerabilityExists
			// false still posts a record, which the description uses to track checks that passed.
			try
			{
				// Seventeen arguments are forwarded positionally in the same order as the method
				// signature. Sixteen of them are strings, so any reordering here would compile
				// silently and put, for example, a CVE identifier into the IAVA slot. Optional
				// fields are forwarded even when empty or null, and the documented limits, from
				// 0-50 up to 0-50000 characters, are not checked here.
				return m_ScannerIntegrationService_V1.PostVulnerability( accountName, 
					                                                     macOrIpAddress, 
																	     vendorIdentifier,
					                                                     vulnerabilityExists, 
																	     vulnerabilityName, 
																	     vulnerabilityCategory, 
																	     vulnerabilityType, 
																	     vulnerabilityRiskIdentifier,
																	     vulnerabilityInfo, 
																	     vulnerabilityDescription, 
																	     vulnerabilitySolution, 
																	     vulnerabilityAdvisory, 
																	     cveID, 
																	     iavaID, 
																	     acertID, 
																	     afcertID, 
																	     navcirtID );				
			}
			catch( System.Exception ex )
			{
				// Exceptions from a single post, such as one with an unknown system or too-long
				// text, are caught here so that the failure stays confined to this call.
				PostException( ex );
			}

			// Reached after an exception. Because each vulnerability is a separate call, a client
			// posting many findings must check each false result itself; earlier successful posts
			// stay in place.
			return false;
		}

		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Web Method: DeleteVulnerability( accountName, macOrIpAddress, vendorIdentifier );
		/// </summary>
		[WebMethod(	MessageName="DeleteVulnerability", Description="\r\n" +
		"\t\t\tDeletes the given vulnerability {vendorIdentifier} that is associated with a given account {accountName} and system {macOrIpAddress}.\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Input Parameters</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Name</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>accountName\t\t\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A Unique key used to differentiate Scanner’s.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>macOrIpAddress\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Either the Media Access Control (MAC) Address: " +
		"The Globally Unique Identifier assigned to the network card of the format '00:A0:CC:A2:0C:A0' or the Internet Protocal (IP) Address: " +
		"A Intranet Unique Identifier of the format 'XXX.XXX.XXX.XXX' where 'XXX' is between {000 - 255}.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>vendorIdentifier\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A unique vendor key used to differentiate vulnerabilities.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Output Results</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px>&nbsp;</TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>&nbsp;\t\t\t\t\t\t\t</TD><TD>[Boolean(True/False)]\t\t\t\t</TD><TD>Returns 'True' on success.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t" )]
		public bool DeleteVulnerability( string accountName, string macOrIpAddress, string vendorIdentifier )
		{
			// Deletes one vulnerability, keyed by account, system (MAC or IP), and the vendor's
			// identifier.
			try
			{
				// The three keys are forwarded in signature order. All are strings, so passing
				// vendorIdentifier in the second position would compile and target the wrong
				// system. Whether a key that matches nothing counts as success is up to the
				// service.
				return m_ScannerIntegrationService_V1.DeleteVulnerability( accountName, macOrIpAddress, vendorIdentifier );				
			}
			catch( System.Exception ex )
			{
				// As in the other wrappers, the exception is handed to PostException and the
				// method then continues to the false return.
				PostException( ex );
			}

			// False means the delete call threw; a false result from the service itself returns on
			// the try line above.
			return false;
		}

		/////////////////////////////////////////////////////////////////

		/// <summary>
		/// Web Method: DeleteVulnerabilities( accountName, macOrIpAddress );
		/// </summary>
		[WebMethod(	MessageName="DeleteVulnerabilities", Description="\r\n" +
		"\t\t\tDeletes all vulnerabilities that are associated with the given account {accountName} and system {macOrIpAddress}.\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Input Parameters</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Name</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>accountName\t\t\t\t\t\t</TD><TD>[STRING(1-255)]\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>A Unique key used to differentiate Scanner’s.</TD></TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>macOrIpAddress\t\t\t\t\t</TD><TD>[STRING(1-50)]\t\t<FONT COLOR=RED SIZE=1>Required</FONT>\t\t\t\t</TD><TD>Either the Media Access Control (MAC) Address: " +
		"The Globally Unique Identifier assigned to the network card of the format '00:A0:CC:A2:0C:A0' or the Internet Protocal (IP) Address: " +
		"A Intranet Unique Identifier of the format 'XXX.XXX.XXX.XXX' where 'XXX' is between {000 - 255}.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t\t<TABLE BORDER=0px CELLSPACING=0px CELLPADDING=3px>\r\n" +
		"\t\t\t\t<TR><TD COLSPAN=3><U><B>Output Results</B></U></TD></TR>\r\n" +
		"\t\t\t\t<TR>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px>&nbsp;</TD>\r\n" +
		"\t\t\t\t\t<TD WIDTH=200px><U><B>Type</B></U></TD>\r\n" +
		"\t\t\t\t\t<TD><U><B>Description</B></U></TD>\r\n" +
		"\t\t\t\t</TR>\r\n" +
		"\t\t\t\t<TR VALIGN=TOP><TD>&nbsp;\t\t\t\t\t\t\t</TD><TD>[Boolean(True/False)]\t\t\t\t</TD><TD>Returns 'True' on success.</TD></TR>\r\n" +
		"\t\t\t</TABLE>\r\n" +
		"\t\t\t<HR>\r\n" +
		"\t\t" )]
		public bool DeleteVulnerabilities( string accountName, string macOrIpAddress )
		{
			// Clears all vulnerabilities of one system while the system record itself is kept,
			// unlike DeleteSystem, which also removes the system.
			try
			{
				return m_ScannerIntegrationService_V1.DeleteVulnerabilities( accountName, macOrIpAddress );				
			}
			catch( System.Exception ex )
			{
				// The final wrapper keeps the same contract as the rest: the exception goes to
				// PostException and is not rethrown to the SOAP client.
				PostException( ex );
			}

			// Reached only after an exception, so for every web method a false result means either
			// a service refusal or a caught exception, and the two cannot be told apart from the
			// response.
			return false;
		}

		#endregion		
		/////////////////////////////////////////////////////////////////
		#region WebServices
		/////////////////////////////////////////////////////////////////

		private void PostException( System.Exception ex )
		{
		}
			/////////////////////////////////////////////////////////////////
			#endregion
			/////////////////////////////////////////////////////////////////
			#region Component Designer generated code
		//Required by the Web Services Designer 
		private IContainer components = null;
				
			///////////////////////////////////////////////////////////////////////////
			#endregion
			///////////////////////////////////////////////////////////////////////////

	}//end of class

}//end of namespace        
