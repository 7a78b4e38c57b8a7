/*
 * Shows a borderless, centred splash window that stacks a picture, a label with the assembly's
 * product name and file version, and a progress bar. The constructor loads a JPEG named after the
 * assembly with Splash appended, then grows the form by however much the image exceeds the picture
 * area. Callers read the bar's range through the two getters and drive it with SetProgress, which
 * clamps values that are out of range.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace ZALNOVIO.CTxPlugin1
{ 
	/// <summary>
	/// Summary description for FormStart.
	/// </summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public class FormStart : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Form m_Parent;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelStart;
		private System.Windows.Forms.ProgressBar progressBarStart;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public FormStart(Form _Parent)
		{
			m_Parent = _Parent;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			string ProductName    = FileVersionInfo.GetVersionInfo(this.GetType().Assembly.Location).ProductName;
			string FileVersion = FileVersionInfo.GetVersionInfo(this.GetType().Assembly.Location).FileVersion;
			
			string versionInfo = ProductName + " " + FileVersion;
			this.labelStart.Text          = versionInfo;
			
			//load jpgImage
			string strSplashPath = Path.ChangeExtension(this.GetType().Assembly.Location,LkUiKonstanten.sSplashImageExtension);
			// For example, a path ending Plugin.dll first becomes Plugin.jpg and then
			// PluginSplash.jpg in the same folder; that file must exist or Load throws.
			strSplashPath = strSplashPath.Insert(strSplashPath.LastIndexOf('.'),LkUiKonstanten.sSplashImageNameAddition);
			
			
			pictureBox1.Load(strSplashPath);
            Size pictureBoxSizeDifference = pictureBox1.Image.Size - pictureBox1.Size;
			
			// For example, a 500x300 image in the 394x349 picture area adds (106, -49) to the form
			// size, so the window fits the image.
			this.Size += pictureBoxSizeDifference;
			
			

		}
		public int getProgressBarStartMinimum()
		{
			return this.progressBarStart.Minimum;
			
		}
		public int getProgressBarStartMaximum()
		{
			return this.progressBarStart.Maximum;
			
		}
		public void SetProgress(Int32 _nProgress)
		{
			// Clamps instead of letting ProgressBar.Value throw, so 150 with a maximum of 100
			// shows 100.
			if(_nProgress < this.progressBarStart.Minimum)_nProgress = this.progressBarStart.Minimum;
			if(_nProgress > this.progressBarStart.Maximum)_nProgress = this.progressBarStart.Maximum;
			progressBarStart.Value = _nProgress;
			
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormStart));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.progressBarStart = new System.Windows.Forms.ProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelStart = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.progressBarStart, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelStart, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 400);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // progressBarStart
            // 
            this.progressBarStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBarStart.Location = new System.Drawing.Point(3, 383);
            this.progressBarStart.Name = "progressBarStart";
            this.progressBarStart.Size = new System.Drawing.Size(394, 14);
            this.progressBarStart.TabIndex = 2;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.LawnGreen;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.ImageLocation = "";
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(394, 349);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // labelStart
            // 
            this.labelStart.BackColor = System.Drawing.SystemColors.Control;
            this.labelStart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelStart.Location = new System.Drawing.Point(3, 355);
            this.labelStart.Name = "labelStart";
            this.labelStart.Padding = new System.Windows.Forms.Padding(3);
            this.labelStart.Size = new System.Drawing.Size(394, 25);
            this.labelStart.TabIndex = 1;
            this.labelStart.Text = "labelStart";
            // 
            // FormStart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(400, 400);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormStart";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormStart";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	}
}
