using System;
using System.Data;

namespace Deployments
{
	/// <summary>
	/// Typed DataSet of the deployments list: one table with the columns of spTasks_GetList.
	/// </summary>
	public class dsDeployments : System.Data.DataSet
	{
		public dsDeployments()
		{
			DataTable tasks = this.Tables.Add("Tasks");
			tasks.Columns.Add("TaskID", typeof(string));
			tasks.Columns.Add("Name", typeof(string));
			tasks.Columns.Add("Package", typeof(string));
			tasks.Columns.Add("StartDate", typeof(DateTime));
			tasks.Columns.Add("Computers", typeof(int));
			tasks.Columns.Add("Completed", typeof(int));
		}
	}
}
