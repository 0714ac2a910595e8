/*
 * Chooses a file format from a path's extension and creates the matching importer or exporter. XML
 * is the only recognised extension; anything else maps to none, and the Create methods return null
 * for none, so callers must check for null. The typical sequence is GetExportFileType(path)
 * followed by CreateExportFile.
 */
using System;

using FileIO.FileDefinitions.TAB;
using FileIO.FileDefinitions.CSV;
using FileIO.FileDefinitions.XML;

namespace FileIO
{
	public class FileFactory
	{
		public enum ExportFileType  {none, XML}
		public enum ImportFileType  {none, XML}

		public static IExportFile CreateExportFile(ExportFileType fileType)
		{
			switch (fileType)
			{
				case ExportFileType.XML:  return new FileDefinitions.XML.ExportFile();
				default: return null;
			} // switch
		} // end CrateExportFile

		public static IImportFile CreateImportFile(ImportFileType fileType)
		{
			switch (fileType)
			{
				case ImportFileType.XML:  return new FileDefinitions.XML.ImportFile();
				default: return null;
			} // switch
		} // end CreateImportFile
 
		public static ExportFileType GetExportFileType(string filePath)
		{           
			string fileExtension;
 
			fileExtension = GetFileExtension(filePath);
			switch (fileExtension)
			{
			  case "XML":  return ExportFileType.XML;
			  default: return ExportFileType.none;
			} // switch
		}

		public static ImportFileType GetImportFileType(string filePath)
		{
			string fileExtension;
 
			fileExtension = GetFileExtension(filePath);
			switch (fileExtension)
			{
			  case "XML":  return ImportFileType.XML;
			  default: return ImportFileType.none;
			} // switch
		}
 
		/// <summary>
		/// Splits on backslashes only, takes the last segment, then the text after its last dot,
		/// trimmed and upper-cased. For example, "C:\data\scan.Xml" gives "XML". A name with no dot
		/// returns the whole name, and a null path is caught and gives "".
		/// </summary>
		private static string GetFileExtension(string filePath)
		{
			try
			{
				string[]   splitFirst = filePath.Split('\\');
				string     fileName   = splitFirst[splitFirst.Length-1];
				string[]   splitSecond = fileName.Split('.');
				string     fileExt    = splitSecond[splitSecond.Length-1];
 
				return (fileExt.Trim().ToUpper());
			}
			catch(Exception)
			{
				return ("");
			}
		}

	} // class FileFactory
} // namespace FileIO
