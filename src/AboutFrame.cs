/*
 * Builds a fixed-size, non-resizable dialog: a bordered picture label loaded from the form's
 * resources above three centered text labels, opened centered over its parent and kept off the
 * taskbar.
 */
namespace StampaDesigner
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	internal class AboutFrame : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;

		private System.Windows.Forms.Label label5;
		private System.ComponentModel.Container components = null;
		
		public AboutFrame()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Only the designer container is disposed here.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutFrame));
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(130, 224);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(143, 16);
			this.label2.TabIndex = 1;
			this.label2.Text = "www.vendor-site.example";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(111, 244);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(180, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Belgrade, Serbia, December 2006";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label4
			// 
			this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label4.Image = ((System.Drawing.Image)(resources.GetObject("label4.Image")));
			this.label4.Location = new System.Drawing.Point(8, 4);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(385, 184);
			this.label4.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(113, 200);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(177, 16);
			this.label5.TabIndex = 4;
			this.label5.Text = "Stampa Designer v. 1.7";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AboutFrame
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(402, 271);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
					this.label5,
					this.label4,
					this.label3,
					this.label2});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutFrame";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About Stampa Designer";
			this.ResumeLayout(false);

		}
	}
}
