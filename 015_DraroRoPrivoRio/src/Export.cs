using System;
using System.Data;
using System.Web;

namespace DraroRo.PrivoRio
{
	/// <summary>
	/// Streams table data to the current HTTP response as a downloaded file. Every method needs a
	/// live HttpContext and ends the response, so nothing can be written to it afterwards.
	/// </summary>
	public class Export
	{
        #region Private Constants
        private const string HTTP_HEADER_CONTENT = "Content-Disposition";
        private const string HTTP_ATTACHMENT = "attachment;filename=";
        private const string HTTP_INLINE = "inline;filename=";
        private const string HTTP_CONTENT_TYPE_OCTET = "application/octet-stream";
        private const string HTTP_CONTENT_TYPE_EXCEL = "application/ms-excel";
        private const string HTTP_CONTENT_TYPE_FORCE = "application/force-download";
        private const string HTTP_CONTENT_TYPE_XML = "text/xml";
        private const string HTTP_CONTENT_LENGTH = "Content-Length";
        private const string ERROR_NO_RESULT = "Data not found.";
        #endregion

        public Export()
		{
		}

        #region Private Functions
        /// <summary>
        /// DataView to String
        /// Converts a DataView into a string delimited with the delimiter given.
        /// </summary>
        private string DataViewToString(DataView dv, string Seperator, string ReplaceSeperator, bool DoReplace)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int i = 0;
            string strOrg;

            // Append draroro default header names (with seperator)
            foreach (DataColumn dc in dv.Table.Columns)
            {
                i++;
                // Column names are wrapped in double quotes but not escaped, so a name that
                // contains a quote ends up with unbalanced quotes in the output.
                strOrg = '"' + dc.ColumnName + '"';
                // The quotes are added before the replacement, so a separator of '"' would also
                // remove the wrapping quotes.
                if (DoReplace && strOrg.IndexOf(Seperator) > -1)
                    strOrg = strOrg.Replace(Seperator, ReplaceSeperator);
                sb.Append(strOrg);
                // Separators go only between values, never after the last column. With 3 columns
                // the output is "a","b","c".
                if (i < dv.Table.Columns.Count)
                    sb.Append(Seperator);
            }
            // The header line is always written, even when the view has no rows, so an empty view
            // still gives a non-empty file.
            sb.Append(Environment.NewLine);
            // Append draroro data (with seperator)
            for (int j=0; j < dv.Count; j++)
            {
                i = 0;
                foreach (DataColumn dc in dv.Table.Columns)
                {
                    i++;
                    // Rows are read through the view, so its sort and row filter decide which rows
                    // are written and in what order. Null and DBNull values come out as "".
                    strOrg = '"' + dv[j][dc.ColumnName].ToString().Replace("\"", "\"\"") + '"';
                    // Only CRLF pairs are removed. A lone CR or LF stays in the value and splits
                    // the record across lines.
                    if (strOrg.IndexOf("\r\n") > -1)
                        strOrg = strOrg.Replace("\r\n", "");
                    if (DoReplace && strOrg.IndexOf(Seperator) > -1)
                        strOrg = strOrg.Replace(Seperator, ReplaceSeperator);
                    sb.Append(strOrg);
                    if (i < dv.Table.Columns.Count)
                        sb.Append(Seperator);
                }
                sb.Append(Environment.NewLine);
            }
            return sb.ToString();
        } // End of DataViewToString

        /// <summary>
        /// Create Response
        /// </summary>
        private bool CreateResponse(string FileName, string ContentType, string Content)
        {
            bool blnSuccess = true;
            try
            {
                HttpResponse objResponse = HttpContext.Current.Response;
                // Both the content and the headers are cleared, so any page output or headers set
                // earlier are dropped from the download.
                objResponse.ClearContent();
                objResponse.ClearHeaders();
                objResponse.ContentType = ContentType;
                // The file name goes into the header unquoted, so a name containing ';' or a space
                // may be cut short by the browser.
                objResponse.AppendHeader(HTTP_HEADER_CONTENT, HTTP_ATTACHMENT + FileName);

                // An empty body is replaced with a short notice, so the download is never zero
                // bytes.
                if (Content.Length <= 0)
                    Content = ERROR_NO_RESULT;
                
                // A UTF8Encoding created this way writes no byte order mark. Only the encoded
                // bytes are sent.
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                objResponse.BinaryWrite(encoding.GetBytes(Content));
                objResponse.Flush();
                // Close ends the response here, so callers must not write anything after this
                // returns true.
                objResponse.Close();
            }
            catch (Exception ex)
            {
                Publish.PublishException(ex, "Error creating export file " + FileName);
                blnSuccess = false;
            }

            return blnSuccess;
        } // End of CreateResponse
        #endregion

        /// <summary>
        /// Create CSV Doc
        /// </summary>
        /// <param name="dv">A DataView of the data to be exported to CSV (must use double quotes around values)</param>
        /// <param name="FileName">The optional name of the file that will be exported (default = Export.csv)</param>
        /// <returns>A True value indicates success</returns>
        /// <remarks>This will allow many users (clients) to export data. Each individual will get their own export based on their own configuration 
        /// (e.g. data selected, headers used, etc.)</remarks>
        public bool CreateCSVDoc(DataView dv, string FileName)
        {
            // Only the empty string gets the default name. A null FileName is left as it is.
            if (FileName == "")
                FileName = "Export.csv";

            // Passing false means commas inside values are not replaced. Such a value stays inside
            // its surrounding quotes.
            string strResult = DataViewToString(dv, ",", "", false);
            
            return CreateResponse(FileName, HTTP_CONTENT_TYPE_OCTET, strResult);
        } // End of CreateCSVDoc

        /// <summary>
        /// Create Excel Doc
        /// </summary>
        /// <param name="dv">A DataView of the data to be exported to Excel (must NOT use double quotes around values)</param>
        /// <param name="FileName">The optional name of the file that will be exported (default = Export.xls)</param>
        /// <returns>A True value indicates success</returns>
        /// <remarks>This will allow many users (clients) to export data. Each individual will get their own export based on their own configuration 
        /// (e.g. data selected, headers used, etc.)</remarks>
        public bool CreateExcelDoc(DataView dv, string FileName)
        {
            if (FileName == "")
                FileName = "Export.xls";
            
            // Tabs inside values are turned into spaces so that the columns stay aligned.
            string strResult = DataViewToString(dv, "\t", " ", true);
            
            return CreateResponse(FileName, HTTP_CONTENT_TYPE_EXCEL, strResult);
        } // End of CreateExcelDoc

        /// <summary>
        /// Create XML Doc (DataSet)
        /// </summary>
        /// <param name="ds">A DataSet of the data to be exported to XML</param>
        /// <param name="FileName">The optional name of the file that will be exported (default = Export.xml)</param>
        /// <returns>A True value indicates success</returns>
        /// <remarks>This will allow many users (clients) to export data. Each individual will get their own export based on their own configuration 
        /// (e.g. data selected, headers used, etc.)</remarks>
		public bool CreateXMLDoc(DataSet ds, string FileName)
		{
			bool blnSuccess = true;
            string rtnXML = "";
                
			if (FileName == "")
					FileName = "Export.xml";
                
			try
			{
				// This renames the caller's DataSet itself, which becomes the root element name in
				// the XML.
				ds.DataSetName = "Export";
                rtnXML = ds.GetXml();
				blnSuccess = CreateResponse(FileName, HTTP_CONTENT_TYPE_XML, rtnXML);
			}
			catch (Exception ex)
			{
				Publish.PublishException(ex,"Reading the DataSet into XML");
				blnSuccess = false;
			}
			return blnSuccess;
		} // End of CreateXMLDoc 

        /// <summary>
        /// Create an XML doc (DataView)
        /// </summary>
        /// <param name="dv">A DataView of the data to be exported to XML</param>
        /// <param name="FileName">The optional name of the file that will be exported (default = Export.xml)</param>
        /// <returns>A True value indicates success</returns>
        /// <remarks>This will allow many users (clients) to export data. Each individual will get their own export based on their own configuration 
        /// (e.g. data selected, headers used, etc.)</remarks>
		public bool CreateXMLDoc(DataView dv, string FileName)
		{
			bool blnSuccess = true;
            string rtnXML = "";

			if (FileName == "")
				FileName = "Export.xml";

			try
			{
				//Convert the dataview to a datatable
				DataTable dt = new DataTable(dv.Table.TableName);
			
				//create the necessary table & columns
				foreach (DataColumn dc in dv.Table.Columns)
					dt.Columns.Add(dc.ColumnName);

				// append the data to the datatable
				foreach (DataRowView drv in dv)
					dt.ImportRow(drv.Row);

				// create the dataset
				DataSet ds = new DataSet("Export");
				ds.Tables.Add(dt);
                
                rtnXML = ds.GetXml();

				blnSuccess = CreateResponse(FileName, HTTP_CONTENT_TYPE_XML, rtnXML);
			}
			catch (Exception ex)
			{
				Publish.PublishException(ex,"Creating the XML Export of the DataView");
				blnSuccess = false;
			}
			return blnSuccess;
		} // End of CreateXMLDoc

		/// <summary>
		/// Create Seperated Doc
		/// </summary>
		/// <param name="dv">A DataView of the data to be exported</param>
		/// <param name="FileName">The name of the file that will be exported</param>
		/// <param name="Seperator">The character to seperate the values</param>
		/// <param name="ReplaceSeperator">This value will replace the seperator if found within any of the exported data</param>
		/// <returns>A True value indicates success</returns>
		/// <remarks>This will allow many users (clients) to export data. Each individual will get their own export based on their own configuration 
		/// (e.g. data selected, headers used, etc.)</remarks>
		public bool CreateSeperatedDoc(DataView dv, string FileName, string Seperator, string ReplaceSeperator)
		{
			// No default file name is applied here, unlike the other exporters, so the caller must
			// supply one.
			string strResult = DataViewToString(dv, Seperator, ReplaceSeperator, true);
			
			return CreateResponse(FileName, HTTP_CONTENT_TYPE_FORCE, strResult);
		} // End of CreateSeperatedDoc
	} // End of class
} // End of namespace
