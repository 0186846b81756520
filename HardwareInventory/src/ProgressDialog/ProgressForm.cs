/*
 * Shows a small top-most tool window filled by a progress bar, with its name, icon key and title
 * looked up by numeric id. The static constructor runs a one-time static setup before any instance
 * exists; each instance then runs a warmup call and a form hook before its controls are built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace ProgressDialog
{
	internal partial class ProgressForm : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components;

		public ProgressBar progressBar1;

		public ProgressForm()
		{
			// These run before InitializeComponent, so they see the form before progressBar1
			// exists.
			RunApplication();
			RunFormHook(this);
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed children are released only on an explicit Dispose, not from the finalizer
			// path.
			if (disposing && components != null)
			{
				DisposeContainer(components);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(Type.GetTypeFromHandle(global::ModuleMetadata.MetadataResolver.GetTypeHandle(33554538)));
			progressBar1 = new ProgressBar();
			SuspendLayout();
			progressBar1.Dock = DockStyle.Fill;
			progressBar1.Location = new Point(0, 0);
			progressBar1.Name = GetResourceString(13940);
			progressBar1.Size = new Size(123, 10);
			progressBar1.TabIndex = 0;
			progressBar1.Value = 65;
			AutoScaleBaseSize = new Size(5, 13);
			ClientSize = new Size(123, 10);
			Controls.Add(progressBar1);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Icon = (Icon)resources.GetObject(GetResourceString(13968));
			Name = GetResourceString(13992);
			StartPosition = FormStartPosition.CenterScreen;
			Text = GetResourceString(14018);
			TopMost = true;
			ResumeLayout(false);
		}
		static ProgressForm()
		{
			InitializeStatics();
		}
		internal static void RunApplication()
		{
			global::Bootstrap.Bootstrapper.Warmup();
		}
		internal static void InitializeStatics()
		{
			global::Monitor.Bootstrap2.kLjw4iIsCLsZtxc4lksN0j();
		}
		/// <summary>
		/// Maps a numeric id to a string; for example, 13940 supplies progressBar1.Name.
		/// </summary>
		internal static string GetResourceString(int id)
		{
			return global::Resources2.StringTable.qSF0uBhgQ(id);
		}
		internal static void DisposeContainer(object o)
		{
			((Container)o).Dispose();
		}
	}
}
