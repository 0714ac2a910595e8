/*
 * Shows status messages in the first panel of a Windows Forms StatusBar; the constructor posts a
 * start message, and IStatus is implemented explicitly.
 */
using System.Windows.Forms;

namespace LandaTor
{
#region Logging Interface
	public interface IStatus
	{
		void StatusMessage(string message);
	}
#endregion

	public class Status : IStatus
	{
		private StatusBar m_StatusBar;

		public Status(StatusBar statusBar)
		{
			m_StatusBar = statusBar;
			Message("Started Application...");
		}
		private void Message(string message)
		{
			m_StatusBar.Panels[0].Text = message;
			m_StatusBar.Refresh();
		}

		#region IStatus Members
		void IStatus.StatusMessage(string message)
		{
			Message(message);
		}
		#endregion
	}
}
