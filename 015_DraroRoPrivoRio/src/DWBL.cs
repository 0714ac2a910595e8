/*
 * Builds a table with one row per distinct license URL among the selected rows of the dataset's
 * "Packages" table. Names of packages that share a URL are joined into one comma-separated entry,
 * and the row keeps the IDs of the first package seen. Selected packages with an empty URL are
 * counted through the ref parameter instead.
 */
using System;
using System.Data;

namespace DraroRo.PrivoRio
{
	public class DWBL
	{
		public DWBL()
		{
		}
		
		#region Get License information
		
		/// <summary>
		///  Method to get license data table from dataset
		/// </summary>
		public static DataTable GetLicenseTable(ref dsDeploy dsTemp, ref int iPackagesWithoutLicense)
		{
			DataTable dt = new DataTable();
			bool bfound = false;
			DataRow newrow = null;
			string sPackageName = "";

			try
			{
				// The counter is reset on entry, so it counts only this call's selected packages
				// with no URL.
				iPackagesWithoutLicense = 0;
				
				dt.Columns.Add("PackageID", System.Type.GetType("System.String"));
				dt.Columns.Add("PackageName", System.Type.GetType("System.String"));
				dt.Columns.Add("LicenseURL", System.Type.GetType("System.String"));
				dt.Columns.Add("PackageTable_ID", System.Type.GetType("System.Int32"));

				for (int i=0; i<dsTemp.Tables["Packages"].Rows.Count; i++)
				{
					// "Selected" must hold a bool; a null or other value throws here and is
					// rewrapped below.
					if (dsTemp.Tables["Packages"].Rows[i]["LicenseURL"].ToString().Length > 0 &&
						(bool) dsTemp.Tables["Packages"].Rows[i]["Selected"])
					{
						bfound = false;
						//See if this license has already been added to the table
						for (int k=0; k<dt.Rows.Count; k++)
						{
							// Matching is an exact, case-sensitive string comparison. Because URLs
							// in dt stay unique, at most one row matches. For example, packages A
							// and B with the same URL give one row named "A, B" that carries A's
							// PackageID.
							if (dt.Rows[k]["LicenseURL"].ToString() == dsTemp.Tables["Packages"].Rows[i]["LicenseURL"].ToString())
							{
								newrow = dt.Rows[k];
								sPackageName = newrow["PackageName"].ToString();
								sPackageName = sPackageName + ", " + dsTemp.Tables["Packages"].Rows[i]["PackageName"];
                        
								//Add new name to set
								newrow.BeginEdit();
								newrow["PackageName"] = sPackageName;
								newrow.EndEdit();
								bfound = true;
							}
						}
						
						//If URL not added to table yet, add row
						if (!bfound)
						{
							newrow = dt.NewRow();
							newrow["PackageID"] = dsTemp.Tables["Packages"].Rows[i]["PackageID"];
							newrow["PackageName"] = dsTemp.Tables["Packages"].Rows[i]["PackageName"];
							newrow["LicenseURL"] = dsTemp.Tables["Packages"].Rows[i]["LicenseURL"];
							newrow["PackageTable_ID"] = dsTemp.Tables["Packages"].Rows[i]["PackageTable_ID"];
					
							dt.Rows.Add(newrow);
						}
					}
					else if ((bool) dsTemp.Tables["Packages"].Rows[i]["Selected"])
					{
						//Keep track of packages without a license URL
						iPackagesWithoutLicense = iPackagesWithoutLicense + 1;
					}
				}
			}
			catch (System.Exception err)
			{
				// Only the inner message is kept, and the counter may hold a partial count.
				throw (new System.Exception("Failed to calculated license from dataset. Internal error: " + err.Message));
			}
			
			return dt;
		}
		#endregion   	
	}

}
