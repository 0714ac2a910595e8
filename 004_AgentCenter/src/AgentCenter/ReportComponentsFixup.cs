using System;
using System.Xml;

namespace AgentCenter
{
	/// <summary>
	/// Rewrites old definition markup with string replacements, so it works on text that an XML
	/// parser would reject.
	/// </summary>
	public class ReportComponentsFixup 
	{
		public static string Fix(string xml)
		{
			// The definition is fixed up with plain string replacements rather than
			// with an XmlDocument.

			xml = xml.Replace("&", "&amp;");

			//
			// Fix the alternative spellings and capitalizations
			// of the element names.
			//
			
			xml = xml.Replace("<Fileversion>", "<fileversion>");
			xml = xml.Replace("</Fileversion>", "</fileversion>");
			xml = xml.Replace("<FileVersion>", "<fileversion>");
			xml = xml.Replace("</FileVersion>", "</fileversion>");
			
			xml = xml.Replace("<Created>", "<created>");
			xml = xml.Replace("</Created>", "</created>");

			// These replacements have no "<", so any tag ending in "Name>" is renamed, for example
			// "<FileName>" becomes "<Filename>". The "/Name>" line has no further effect, because
			// the line before it already changed that text.
			xml = xml.Replace("Name>", "name>");
			xml = xml.Replace("/Name>", "/name>");
			xml = xml.Replace("NAME>", "name>");
			xml = xml.Replace("/NAME>", "/name>");

			xml = xml.Replace("<Path>", "<path>");
			xml = xml.Replace("</Path>", "</path>");
			xml = xml.Replace("<PATH>", "<path>");
			xml = xml.Replace("</PATH>", "</path>");

			xml = xml.Replace("<Size>", "<size>");
			xml = xml.Replace("</Size>", "</size>");

			xml = xml.Replace("<VERSION>", "<version>");
			xml = xml.Replace("</VERSION>", "</version>");
			xml = xml.Replace("<ver>", "<version>");
			xml = xml.Replace("</ver>", "</version>");

			xml = xml.Replace("<rel>", "<release>");
			xml = xml.Replace("</rel>", "</release>");

			//
			// Move the leading comparison operator of these elements
			// into an 'op' attribute.
			//

			xml = FixIt(xml, "fileversion");
			// Each call changes every matching start tag, so later tags with the same name
			// also get an 'op' attribute.
			xml = FixIt(xml, "version");
			xml = FixIt(xml, "date");
			xml = FixIt(xml, "modified");
			xml = FixIt(xml, "created");
			xml = FixIt(xml, "value");
			xml = FixIt(xml, "name");
			xml = FixIt(xml, "release");
			xml = FixIt(xml, "size");

			return xml;
		}

		private static string FixIt(string xml, string name)
		{
            // Find the element
			string start_tag = "<" + name + ">";
			// Runs after the element names are lower-cased, so only the lower-case form is
			// matched.
			int index = xml.IndexOf(start_tag);
			if (index < 0)
				return xml;

			// Copy the stuff previous to it so we can append to it
			string previous = xml.Substring(0, index);
            index += start_tag.Length;

			wsp(ref index, xml);

			// Default to skipping nothing in case we can't find a valid operator
			int x = 0;

			// Default to no operator
			bool op = false;
			// When no operator is found, the attribute defaults to "eq" and no text is skipped.
			string newStartTag = "<" + name + " op=\"";

			// Look at the next few characters 
			switch(xml[index])
			{
				// '!=' becomes 'ne'
				case '!' :
					if (xml[index + 1] == '=')
					{
						newStartTag += "ne";
						x = 2;
						op = true;
					}
					break;

				// Both '=' and '==' become 'eq'
				case '=' :
					newStartTag += "eq";

					// Example: "<version>== 2" becomes "<version op=\"eq\">2".
					x = (xml[index + 1] == '=') ? 2 : 1;
					op = true;
					break;

				// Now the smaller than signs
				case '<' :
					// A "<" followed by "/" is the start of the closing tag, as in "<size></size>",
					// and is left in place.
					if (xml[index + 1] == '/')
						break;
					if (xml[index + 1] == '>')
					{
						newStartTag += "ne";
						x = 2;
					}
					else
					if (xml[index + 1] == '=')
					{
						newStartTag += "le";
						x = 2;
					}
					else
					{
						newStartTag += "lt";
						x = 1;
					}
					op = true;
					break;

				// and on to the big than signs
				case '>' :
					if (xml[index + 1] == '=')
					{
						newStartTag += "ge";
						x = 2;
					}
					else
					{
						newStartTag += "gt";
						x = 1;
					}
					op = true;
					break;

				// '_GE_' becomes 'ge'
				case '_' :
					if (xml[index + 1] == 'G' && xml[index + 2] == 'E' && xml[index + 3] == '_')
					{
						newStartTag += "ge";
						x = 4;
						op = true;
					}
					break;
			}

			// Cap off the attribute
			if (!op)
				newStartTag += "eq";

			// Pass over the operator and any white space following it
			index += x;
			newStartTag += "\">";

			// Get past any spaces intentionally placed there for legibility
			wsp(ref index, xml);

			// Piece it together
			return (previous + newStartTag + FixIt(xml.Substring(index), name));
		}

		/// <summary>
		/// Skips only spaces and tabs; the index stops at the end of the string.
		/// </summary>
		public static void wsp(ref int index, string s)
		{
			int slen = s.Length;
			while(index < slen && (s[index] == ' ' || s[index] == '\t'))
				index++;
		}
	}
}
