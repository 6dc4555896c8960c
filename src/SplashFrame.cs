using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

namespace StampaDesigner
{
	internal class SplashFrame : Form
	{
		private System.Windows.Forms.Panel mainPanel;

		static SplashFrame instance = null;
		static Thread splashThread = null;
		static System.Windows.Forms.Timer timer;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SplashFrame()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SplashFrame));
			this.mainPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			this.mainPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("mainPanel.BackgroundImage")));
			this.mainPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mainPanel.Location = new System.Drawing.Point(8, 8);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size(385, 184);
			this.mainPanel.TabIndex = 0;
			// 
			// SplashFrame
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(400, 200);
			this.Controls.Add(this.mainPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashFrame";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SplashFrame";
			this.ResumeLayout(false);

		}
		#endregion

		public static void StartSplash()
		{
			// Repeated calls while a splash is pending do nothing. The tick resets the instance so
			// a later call can show it again.
			if(null != instance)
				return;

			// A Windows Forms timer ticks on the calling thread's message loop, after 1500 ms
			// here.
			timer = new System.Windows.Forms.Timer();
			timer.Interval = 1500;
			timer.Tick += new System.EventHandler(timer_Tick);
			timer.Start();

			instance = new SplashFrame();
			instance.TopMost = false;
			splashThread = new Thread(new ThreadStart(ShowForm));
			// A background thread does not keep the process alive, and Windows Forms needs an STA
			// thread.
			splashThread.IsBackground = true;
			splashThread.ApartmentState = ApartmentState.STA;
			splashThread.Start();
		}

		static void ShowForm()
		{
			instance.ShowDialog();
		}

		static private void timer_Tick(object sender, System.EventArgs e)
		{
			timer.Enabled = false;
			// BeginInvoke ends the message loop of the splash thread that owns the form, which
			// closes it; a plain Close leaves Mono's modal loop waiting for another message.
			instance.BeginInvoke(new EmptyDelegate(Application.ExitThread));
			splashThread = null;
			instance = null;
		}
	}
}
