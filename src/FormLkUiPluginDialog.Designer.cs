using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using EIBA.Interop.EtecDOM;

namespace ZALNOVIO.CTxPlugin1
{
	public partial class FormLkUiPluginDialog : Form
	{
		#region FormElemente
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLkUiPluginDialog));
			this.panelDebugButtons = new System.Windows.Forms.Panel();
			this.buttonReadCSV = new System.Windows.Forms.Button();
			this.buttonWriteCSV = new System.Windows.Forms.Button();
			this.buttonSplash = new System.Windows.Forms.Button();
			this.buttonClear = new System.Windows.Forms.Button();
			this.TextBoxMsg = new System.Windows.Forms.TextBox();
			this.imageListTreeView = new System.Windows.Forms.ImageList(this.components);
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.ProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonLookForServers = new System.Windows.Forms.Button();
			this.listViewServers = new System.Windows.Forms.ListView();
			this.columnHeaderIP = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderName = new System.Windows.Forms.ColumnHeader();
			this.comboBoxIPAddresses = new System.Windows.Forms.ComboBox();
			this.tableLayoutPanelProperties = new System.Windows.Forms.TableLayoutPanel();
			this.buttonSynchronizeWithSelectedServer = new System.Windows.Forms.Button();
			this.tableLayoutPanelBase = new System.Windows.Forms.TableLayoutPanel();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.flowLayoutPanelBtnCancelOK = new System.Windows.Forms.FlowLayoutPanel();
			this.flowLayoutPanelBtnSync = new System.Windows.Forms.FlowLayoutPanel();
			this.splitContainerServers = new System.Windows.Forms.SplitContainer();
			this.numericUpDownCSVColumn = new System.Windows.Forms.NumericUpDown();
			this.comboBoxEncodings = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panelDebugButtons.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.tableLayoutPanelBase.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.flowLayoutPanelBtnCancelOK.SuspendLayout();
			this.flowLayoutPanelBtnSync.SuspendLayout();
			this.splitContainerServers.Panel1.SuspendLayout();
			this.splitContainerServers.Panel2.SuspendLayout();
			this.splitContainerServers.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCSVColumn)).BeginInit();
			this.SuspendLayout();
			// 
			// panelDebugButtons
			// 
			this.panelDebugButtons.BackColor = System.Drawing.SystemColors.Control;
			this.panelDebugButtons.Controls.Add(this.label1);
			this.panelDebugButtons.Controls.Add(this.comboBoxEncodings);
			this.panelDebugButtons.Controls.Add(this.numericUpDownCSVColumn);
			this.panelDebugButtons.Controls.Add(this.buttonReadCSV);
			this.panelDebugButtons.Controls.Add(this.buttonWriteCSV);
			this.panelDebugButtons.Controls.Add(this.buttonSplash);
			this.panelDebugButtons.Controls.Add(this.buttonClear);
			this.panelDebugButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelDebugButtons.Location = new System.Drawing.Point(866, 465);
			this.panelDebugButtons.Name = "panelDebugButtons";
			this.panelDebugButtons.Size = new System.Drawing.Size(365, 94);
			this.panelDebugButtons.TabIndex = 0;
			// 
			// buttonReadCSV
			// 
			this.buttonReadCSV.Location = new System.Drawing.Point(13, 59);
			this.buttonReadCSV.Name = "buttonReadCSV";
			this.buttonReadCSV.Size = new System.Drawing.Size(94, 23);
			this.buttonReadCSV.TabIndex = 7;
			this.buttonReadCSV.Text = "buttonReadCSV";
			this.buttonReadCSV.UseVisualStyleBackColor = true;
			this.buttonReadCSV.Click += new System.EventHandler(this.buttonReadCSV_Click);
			// 
			// buttonWriteCSV
			// 
			this.buttonWriteCSV.Location = new System.Drawing.Point(13, 17);
			this.buttonWriteCSV.Name = "buttonWriteCSV";
			this.buttonWriteCSV.Size = new System.Drawing.Size(95, 23);
			this.buttonWriteCSV.TabIndex = 6;
			this.buttonWriteCSV.Text = "buttonWriteCSV";
			this.buttonWriteCSV.UseVisualStyleBackColor = true;
			this.buttonWriteCSV.Click += new System.EventHandler(this.buttonWriteCSV_Click);
			// 
			// buttonSplash
			// 
			this.buttonSplash.Location = new System.Drawing.Point(164, 3);
			this.buttonSplash.Name = "buttonSplash";
			this.buttonSplash.Size = new System.Drawing.Size(95, 23);
			this.buttonSplash.TabIndex = 5;
			this.buttonSplash.Text = "buttonSplash";
			this.buttonSplash.UseVisualStyleBackColor = true;
			this.buttonSplash.Click += new System.EventHandler(this.buttonSplash_Click);
			// 
			// buttonClear
			// 
			this.buttonClear.Location = new System.Drawing.Point(265, 3);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.Size = new System.Drawing.Size(95, 23);
			this.buttonClear.TabIndex = 4;
			this.buttonClear.Text = "buttonClear";
			this.buttonClear.UseVisualStyleBackColor = true;
			this.buttonClear.Click += new System.EventHandler(this.ButtonClear_Click);
			// 
			// TextBoxMsg
			// 
			this.TextBoxMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.TextBoxMsg.Location = new System.Drawing.Point(866, 3);
			this.TextBoxMsg.Multiline = true;
			this.TextBoxMsg.Name = "TextBoxMsg";
			this.TextBoxMsg.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.TextBoxMsg.Size = new System.Drawing.Size(365, 456);
			this.TextBoxMsg.TabIndex = 1;
			// 
			// imageListTreeView
			// 
			this.imageListTreeView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
			this.imageListTreeView.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListTreeView.Images.SetKeyName(0, "0_Icon.png");
			this.imageListTreeView.Images.SetKeyName(1, "building.png");
			this.imageListTreeView.Images.SetKeyName(2, "buildingpart.png");
			this.imageListTreeView.Images.SetKeyName(3, "Cabinet.png");
			this.imageListTreeView.Images.SetKeyName(4, "Device.png");
			this.imageListTreeView.Images.SetKeyName(5, "Function.png");
			this.imageListTreeView.Images.SetKeyName(6, "Gruppenadresse.png");
			this.imageListTreeView.Images.SetKeyName(7, "Hauptgruppe.png");
			this.imageListTreeView.Images.SetKeyName(8, "Mittelgruppe.png");
			this.imageListTreeView.Images.SetKeyName(9, "Objekt.png");
			this.imageListTreeView.Images.SetKeyName(10, "Objekt_Senden_Empfangen.png");
			this.imageListTreeView.Images.SetKeyName(11, "Objekt_Senden_Empfangen_Markiert.png");
			this.imageListTreeView.Images.SetKeyName(12, "ObjektAbfrage.png");
			this.imageListTreeView.Images.SetKeyName(13, "ObjektHinzu.png");
			this.imageListTreeView.Images.SetKeyName(14, "ObjektLoeschen.png");
			this.imageListTreeView.Images.SetKeyName(15, "Room.png");
			// 
			// statusStrip1
			// 
			this.statusStrip1.BackColor = System.Drawing.SystemColors.Control;
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProgressBar1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 72);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(857, 22);
			this.statusStrip1.SizingGrip = false;
			this.statusStrip1.TabIndex = 6;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// ProgressBar1
			// 
			this.ProgressBar1.Name = "ProgressBar1";
			this.ProgressBar1.Size = new System.Drawing.Size(200, 16);
			this.ProgressBar1.Step = 5;
			this.ProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.AutoSize = true;
			this.buttonCancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonCancel.Location = new System.Drawing.Point(104, 3);
			this.buttonCancel.MinimumSize = new System.Drawing.Size(95, 23);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(95, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.AutoSize = true;
			this.buttonOk.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonOk.Location = new System.Drawing.Point(3, 3);
			this.buttonOk.MinimumSize = new System.Drawing.Size(95, 23);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(95, 23);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "buttonOk";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonLookForServers
			// 
			this.buttonLookForServers.AutoSize = true;
			this.buttonLookForServers.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonLookForServers.Location = new System.Drawing.Point(3, 3);
			this.buttonLookForServers.MinimumSize = new System.Drawing.Size(95, 23);
			this.buttonLookForServers.Name = "buttonLookForServers";
			this.buttonLookForServers.Size = new System.Drawing.Size(122, 23);
			this.buttonLookForServers.TabIndex = 2;
			this.buttonLookForServers.Text = "buttonLookForServers";
			this.buttonLookForServers.UseVisualStyleBackColor = true;
			this.buttonLookForServers.Click += new System.EventHandler(this.buttonLookForServers_Click);
			// 
			// listViewServers
			// 
			this.listViewServers.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.listViewServers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderIP,
            this.columnHeaderName});
			this.listViewServers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewServers.HideSelection = false;
			this.listViewServers.Location = new System.Drawing.Point(0, 0);
			this.listViewServers.Name = "listViewServers";
			this.listViewServers.Size = new System.Drawing.Size(285, 456);
			this.listViewServers.TabIndex = 0;
			this.listViewServers.UseCompatibleStateImageBehavior = false;
			this.listViewServers.View = System.Windows.Forms.View.Details;
			this.listViewServers.SelectedIndexChanged += new System.EventHandler(this.listViewServers_SelectedIndexChanged);
			// 
			// columnHeaderIP
			// 
			this.columnHeaderIP.Text = "ColumnHeaderIP";
			this.columnHeaderIP.Width = 80;
			// 
			// columnHeaderName
			// 
			this.columnHeaderName.Text = "ColumnHeaderName";
			this.columnHeaderName.Width = 170;
			// 
			// comboBoxIPAddresses
			// 
			this.comboBoxIPAddresses.FormattingEnabled = true;
			this.comboBoxIPAddresses.Location = new System.Drawing.Point(8, 48);
			this.comboBoxIPAddresses.Name = "comboBoxIPAddresses";
			this.comboBoxIPAddresses.Size = new System.Drawing.Size(121, 21);
			this.comboBoxIPAddresses.TabIndex = 6;
			// 
			// tableLayoutPanelProperties
			// 
			this.tableLayoutPanelProperties.AutoScroll = true;
			this.tableLayoutPanelProperties.AutoSize = true;
			this.tableLayoutPanelProperties.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelProperties.BackColor = System.Drawing.SystemColors.Control;
			this.tableLayoutPanelProperties.ColumnCount = 3;
			this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelProperties.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelProperties.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelProperties.Name = "tableLayoutPanelProperties";
			this.tableLayoutPanelProperties.RowCount = 8;
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanelProperties.Size = new System.Drawing.Size(568, 456);
			this.tableLayoutPanelProperties.TabIndex = 0;
			// 
			// buttonSynchronizeWithSelectedServer
			// 
			this.buttonSynchronizeWithSelectedServer.AutoSize = true;
			this.buttonSynchronizeWithSelectedServer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonSynchronizeWithSelectedServer.Enabled = false;
			this.buttonSynchronizeWithSelectedServer.Location = new System.Drawing.Point(131, 3);
			this.buttonSynchronizeWithSelectedServer.Name = "buttonSynchronizeWithSelectedServer";
			this.buttonSynchronizeWithSelectedServer.Size = new System.Drawing.Size(200, 23);
			this.buttonSynchronizeWithSelectedServer.TabIndex = 3;
			this.buttonSynchronizeWithSelectedServer.Text = "buttonSynchronizeWithSelectedServer";
			this.buttonSynchronizeWithSelectedServer.UseVisualStyleBackColor = true;
			this.buttonSynchronizeWithSelectedServer.Click += new System.EventHandler(this.buttonSynchronizeWithSelectedServer_Click);
			// 
			// tableLayoutPanelBase
			// 
			this.tableLayoutPanelBase.ColumnCount = 2;
			this.tableLayoutPanelBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
			this.tableLayoutPanelBase.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this.tableLayoutPanelBase.Controls.Add(this.TextBoxMsg, 1, 0);
			this.tableLayoutPanelBase.Controls.Add(this.panelDebugButtons, 1, 1);
			this.tableLayoutPanelBase.Controls.Add(this.panelButtons, 0, 1);
			this.tableLayoutPanelBase.Controls.Add(this.splitContainerServers, 0, 0);
			this.tableLayoutPanelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelBase.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelBase.Name = "tableLayoutPanelBase";
			this.tableLayoutPanelBase.RowCount = 2;
			this.tableLayoutPanelBase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelBase.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tableLayoutPanelBase.Size = new System.Drawing.Size(1234, 562);
			this.tableLayoutPanelBase.TabIndex = 2;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.flowLayoutPanelBtnCancelOK);
			this.panelButtons.Controls.Add(this.flowLayoutPanelBtnSync);
			this.panelButtons.Controls.Add(this.comboBoxIPAddresses);
			this.panelButtons.Controls.Add(this.statusStrip1);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelButtons.Location = new System.Drawing.Point(3, 465);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(857, 94);
			this.panelButtons.TabIndex = 2;
			// 
			// flowLayoutPanelBtnCancelOK
			// 
			this.flowLayoutPanelBtnCancelOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanelBtnCancelOK.AutoSize = true;
			this.flowLayoutPanelBtnCancelOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanelBtnCancelOK.Controls.Add(this.buttonCancel);
			this.flowLayoutPanelBtnCancelOK.Controls.Add(this.buttonOk);
			this.flowLayoutPanelBtnCancelOK.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanelBtnCancelOK.Location = new System.Drawing.Point(643, 17);
			this.flowLayoutPanelBtnCancelOK.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanelBtnCancelOK.Name = "flowLayoutPanelBtnCancelOK";
			this.flowLayoutPanelBtnCancelOK.Size = new System.Drawing.Size(202, 29);
			this.flowLayoutPanelBtnCancelOK.TabIndex = 8;
			// 
			// flowLayoutPanelBtnSync
			// 
			this.flowLayoutPanelBtnSync.AutoSize = true;
			this.flowLayoutPanelBtnSync.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanelBtnSync.BackColor = System.Drawing.SystemColors.Control;
			this.flowLayoutPanelBtnSync.Controls.Add(this.buttonLookForServers);
			this.flowLayoutPanelBtnSync.Controls.Add(this.buttonSynchronizeWithSelectedServer);
			this.flowLayoutPanelBtnSync.Location = new System.Drawing.Point(5, 17);
			this.flowLayoutPanelBtnSync.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanelBtnSync.Name = "flowLayoutPanelBtnSync";
			this.flowLayoutPanelBtnSync.Size = new System.Drawing.Size(334, 29);
			this.flowLayoutPanelBtnSync.TabIndex = 7;
			// 
			// splitContainerServers
			// 
			this.splitContainerServers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerServers.Location = new System.Drawing.Point(3, 3);
			this.splitContainerServers.Name = "splitContainerServers";
			// 
			// splitContainerServers.Panel1
			// 
			this.splitContainerServers.Panel1.Controls.Add(this.listViewServers);
			// 
			// splitContainerServers.Panel2
			// 
			this.splitContainerServers.Panel2.Controls.Add(this.tableLayoutPanelProperties);
			this.splitContainerServers.Size = new System.Drawing.Size(857, 456);
			this.splitContainerServers.SplitterDistance = 285;
			this.splitContainerServers.TabIndex = 3;
			// 
			// numericUpDownCSVColumn
			// 
			this.numericUpDownCSVColumn.Location = new System.Drawing.Point(156, 59);
			this.numericUpDownCSVColumn.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.numericUpDownCSVColumn.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownCSVColumn.Name = "numericUpDownCSVColumn";
			this.numericUpDownCSVColumn.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownCSVColumn.TabIndex = 8;
			this.numericUpDownCSVColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numericUpDownCSVColumn.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
			// 
			// comboBoxEncodings
			// 
			this.comboBoxEncodings.FormattingEnabled = true;
			this.comboBoxEncodings.Location = new System.Drawing.Point(113, 35);
			this.comboBoxEncodings.Name = "comboBoxEncodings";
			this.comboBoxEncodings.Size = new System.Drawing.Size(196, 21);
			this.comboBoxEncodings.TabIndex = 9;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(113, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(37, 13);
			this.label1.TabIndex = 10;
			this.label1.Text = "Spalte";
			// 
			// FormLkUiPluginDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1234, 562);
			this.ControlBox = false;
			this.Controls.Add(this.tableLayoutPanelBase);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(440, 215);
			this.Name = "FormLkUiPluginDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "FormLkUiPluginDialog";
			this.panelDebugButtons.ResumeLayout(false);
			this.panelDebugButtons.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.tableLayoutPanelBase.ResumeLayout(false);
			this.tableLayoutPanelBase.PerformLayout();
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.flowLayoutPanelBtnCancelOK.ResumeLayout(false);
			this.flowLayoutPanelBtnCancelOK.PerformLayout();
			this.flowLayoutPanelBtnSync.ResumeLayout(false);
			this.flowLayoutPanelBtnSync.PerformLayout();
			this.splitContainerServers.Panel1.ResumeLayout(false);
			this.splitContainerServers.Panel2.ResumeLayout(false);
			this.splitContainerServers.Panel2.PerformLayout();
			this.splitContainerServers.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownCSVColumn)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region fields
		static Mutex m_WaitMutex = new Mutex();
		#endregion fields

	}
}
