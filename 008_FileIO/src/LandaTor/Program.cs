/*
 * Runs MainForm on a single-threaded apartment until that form closes.
 */
namespace LandaTor
{
	using System;
	using System.Windows.Forms;

	public class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
