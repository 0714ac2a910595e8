/*
 * Defines an empty 300 by 300 window. InitializeComponent creates the component container, and
 * Dispose releases it when disposing is true.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BraraNo
{
	public class MainForm : Form
	{
        private System.ComponentModel.Container components = null;

        public MainForm()
        {

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Size = new Size(300, 300);
            this.Text = "MainForm";
        }
    }
}
