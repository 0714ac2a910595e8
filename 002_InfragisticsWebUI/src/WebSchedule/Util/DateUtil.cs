/*
 * Splits a DateTime into year, month and day, returned in that order as either integers or their
 * unpadded strings.
 */
using System;

namespace Infragistics.WebUI.WebSchedule.Util
{
	public class DateUtil
	{
		public DateUtil()
		{
		}

		public static int[] ConvertDateToIntArray(DateTime date)
		{
			int[] retValue = new int[3];

			retValue[0] = date.Year;
			retValue[1] = date.Month;
			retValue[2] = date.Day;
			return retValue;
		}
		public static string[] ConvertDateToStringArray(DateTime date)
		{
			string[] retValue = new string[3];

			// Default int formatting adds no zero padding, so month 3 gives "3", not "03".
			retValue[0] = date.Year.ToString();
			retValue[1] = date.Month.ToString();
			retValue[2] = date.Day.ToString();
			return retValue;
		}

	}
}
