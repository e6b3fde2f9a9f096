/*
 * A fixed-size About dialog that shows the product version, with an OK button that Enter also
 * presses and that sets DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EdgeWrite.FourSensor {
	public class AboutForm : Form {
		private System.Windows.Forms.Label Info;
		private System.Windows.Forms.Button OK;

		public AboutForm() {
			InitializeComponent();
			Info.Text = "EdgeWrite Four-Sensor\nVersion " + Application.ProductVersion +
			            "\nwww.unistroke-input.example";
		}

		private void InitializeComponent() {
			this.Info = new System.Windows.Forms.Label();
			this.OK = new System.Windows.Forms.Button();
			// 
			// Info
			// 
			this.Info.Location = new System.Drawing.Point(12, 12);
			this.Info.Size = new System.Drawing.Size(216, 56);
			// 
			// OK
			// 
			this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OK.Location = new System.Drawing.Point(153, 76);
			this.OK.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.OK;
			this.ClientSize = new System.Drawing.Size(240, 110);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.Info, this.OK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About EdgeWrite";
		}
	}
}
