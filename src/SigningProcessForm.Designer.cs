using RtgsFileProcessor.Properties;

namespace RtgsFileProcessor
{
    partial class SigningProcessForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SigningProcessForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageSigner = new System.Windows.Forms.TabPage();
            this.textBoxSignerLog = new System.Windows.Forms.TextBox();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.textBoxDownloadLog = new System.Windows.Forms.TextBox();
            this.tabPageSms = new System.Windows.Forms.TabPage();
            this.textBoxSmsLog = new System.Windows.Forms.TextBox();
            this.buttonClearLog = new System.Windows.Forms.Button();
            this.buttonSigner = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.buttonDownloader = new System.Windows.Forms.Button();
            this.buttonSms = new System.Windows.Forms.Button();
            this.notifyIcon2 = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnLogParse = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPageSigner.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPageSms.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabPageSigner);
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPageSms);
            this.tabControl1.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabControl1.Location = new System.Drawing.Point(176, 8);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Padding = new System.Drawing.Point(6, 12);
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(876, 594);
            this.tabControl1.TabIndex = 0;
            // 
            // tabPageSigner
            // 
            this.tabPageSigner.BackColor = System.Drawing.Color.White;
            this.tabPageSigner.Controls.Add(this.textBoxSignerLog);
            this.tabPageSigner.Font = new System.Drawing.Font("Segoe UI Light", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabPageSigner.Location = new System.Drawing.Point(4, 55);
            this.tabPageSigner.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPageSigner.Name = "tabPageSigner";
            this.tabPageSigner.Padding = new System.Windows.Forms.Padding(3, 14, 3, 14);
            this.tabPageSigner.Size = new System.Drawing.Size(868, 535);
            this.tabPageSigner.TabIndex = 0;
            this.tabPageSigner.Text = "   File Processing Log  ";
            // 
            // textBoxSignerLog
            // 
            this.textBoxSignerLog.BackColor = System.Drawing.Color.White;
            this.textBoxSignerLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSignerLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSignerLog.Location = new System.Drawing.Point(0, 0);
            this.textBoxSignerLog.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBoxSignerLog.Multiline = true;
            this.textBoxSignerLog.Name = "textBoxSignerLog";
            this.textBoxSignerLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSignerLog.Size = new System.Drawing.Size(868, 560);
            this.textBoxSignerLog.TabIndex = 0;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.textBoxDownloadLog);
            this.tabPage1.Location = new System.Drawing.Point(4, 55);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(868, 535);
            this.tabPage1.TabIndex = 1;
            this.tabPage1.Text = "File Download";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // textBoxDownloadLog
            // 
            this.textBoxDownloadLog.BackColor = System.Drawing.Color.White;
            this.textBoxDownloadLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxDownloadLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxDownloadLog.Location = new System.Drawing.Point(0, 0);
            this.textBoxDownloadLog.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBoxDownloadLog.Multiline = true;
            this.textBoxDownloadLog.Name = "textBoxDownloadLog";
            this.textBoxDownloadLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxDownloadLog.Size = new System.Drawing.Size(868, 539);
            this.textBoxDownloadLog.TabIndex = 1;
            // 
            // tabPageSms
            // 
            this.tabPageSms.Controls.Add(this.textBoxSmsLog);
            this.tabPageSms.Location = new System.Drawing.Point(4, 55);
            this.tabPageSms.Name = "tabPageSms";
            this.tabPageSms.Size = new System.Drawing.Size(868, 535);
            this.tabPageSms.TabIndex = 2;
            this.tabPageSms.Text = "      SMS      ";
            this.tabPageSms.UseVisualStyleBackColor = true;
            // 
            // textBoxSmsLog
            // 
            this.textBoxSmsLog.BackColor = System.Drawing.Color.White;
            this.textBoxSmsLog.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxSmsLog.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxSmsLog.Location = new System.Drawing.Point(0, -2);
            this.textBoxSmsLog.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBoxSmsLog.Multiline = true;
            this.textBoxSmsLog.Name = "textBoxSmsLog";
            this.textBoxSmsLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxSmsLog.Size = new System.Drawing.Size(868, 539);
            this.textBoxSmsLog.TabIndex = 2;
            // 
            // buttonClearLog
            // 
            this.buttonClearLog.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonClearLog.FlatAppearance.BorderColor = System.Drawing.Color.SlateGray;
            this.buttonClearLog.FlatAppearance.BorderSize = 0;
            this.buttonClearLog.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonClearLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClearLog.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClearLog.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.buttonClearLog.Image = global::RtgsFileProcessor.Properties.Resources.stop;
            this.buttonClearLog.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonClearLog.Location = new System.Drawing.Point(2, 287);
            this.buttonClearLog.Name = "buttonClearLog";
            this.buttonClearLog.Size = new System.Drawing.Size(172, 46);
            this.buttonClearLog.TabIndex = 2;
            this.buttonClearLog.Text = "Clear Log";
            this.buttonClearLog.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonClearLog.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonClearLog.UseVisualStyleBackColor = true;
            this.buttonClearLog.Click += new System.EventHandler(this.buttonClearLog_Click);
            // 
            // buttonSigner
            // 
            this.buttonSigner.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonSigner.FlatAppearance.BorderColor = System.Drawing.Color.SlateGray;
            this.buttonSigner.FlatAppearance.BorderSize = 0;
            this.buttonSigner.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonSigner.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSigner.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSigner.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.buttonSigner.Image = global::RtgsFileProcessor.Properties.Resources.start;
            this.buttonSigner.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSigner.Location = new System.Drawing.Point(2, 40);
            this.buttonSigner.Name = "buttonSigner";
            this.buttonSigner.Size = new System.Drawing.Size(172, 49);
            this.buttonSigner.TabIndex = 1;
            this.buttonSigner.Text = "Start Process";
            this.buttonSigner.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSigner.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonSigner.UseVisualStyleBackColor = true;
            this.buttonSigner.Click += new System.EventHandler(this.buttonSigner_Click);
            // 
            // buttonDownloader
            // 
            this.buttonDownloader.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonDownloader.FlatAppearance.BorderColor = System.Drawing.Color.SlateGray;
            this.buttonDownloader.FlatAppearance.BorderSize = 0;
            this.buttonDownloader.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonDownloader.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDownloader.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonDownloader.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.buttonDownloader.Image = global::RtgsFileProcessor.Properties.Resources.start;
            this.buttonDownloader.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloader.Location = new System.Drawing.Point(2, 107);
            this.buttonDownloader.Name = "buttonDownloader";
            this.buttonDownloader.Size = new System.Drawing.Size(172, 49);
            this.buttonDownloader.TabIndex = 3;
            this.buttonDownloader.Text = "Start Download";
            this.buttonDownloader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonDownloader.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonDownloader.UseVisualStyleBackColor = true;
            this.buttonDownloader.Click += new System.EventHandler(this.buttonDownloader_Click);
            // 
            // buttonSms
            // 
            this.buttonSms.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonSms.FlatAppearance.BorderColor = System.Drawing.Color.SlateGray;
            this.buttonSms.FlatAppearance.BorderSize = 0;
            this.buttonSms.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.buttonSms.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSms.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSms.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.buttonSms.Image = global::RtgsFileProcessor.Properties.Resources.start;
            this.buttonSms.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSms.Location = new System.Drawing.Point(2, 170);
            this.buttonSms.Name = "buttonSms";
            this.buttonSms.Size = new System.Drawing.Size(172, 49);
            this.buttonSms.TabIndex = 4;
            this.buttonSms.Text = "Start SMS";
            this.buttonSms.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonSms.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonSms.UseVisualStyleBackColor = true;
            this.buttonSms.Click += new System.EventHandler(this.buttonSms_Click);
            // 
            // notifyIcon2
            // 
            this.notifyIcon2.BalloonTipText = "RTGS File Processor is running";
            this.notifyIcon2.BalloonTipTitle = "RTGS File Processor";
            this.notifyIcon2.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon2.Icon")));
            this.notifyIcon2.Text = "RTGS File Processor";
            this.notifyIcon2.Visible = true;
            this.notifyIcon2.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon2_MouseDoubleClick);
            // 
            // btnLogParse
            // 
            this.btnLogParse.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLogParse.FlatAppearance.BorderColor = System.Drawing.Color.SlateGray;
            this.btnLogParse.FlatAppearance.BorderSize = 0;
            this.btnLogParse.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.btnLogParse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLogParse.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLogParse.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.btnLogParse.Image = global::RtgsFileProcessor.Properties.Resources.start;
            this.btnLogParse.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLogParse.Location = new System.Drawing.Point(2, 228);
            this.btnLogParse.Name = "btnLogParse";
            this.btnLogParse.Size = new System.Drawing.Size(172, 49);
            this.btnLogParse.TabIndex = 5;
            this.btnLogParse.Text = "Start Monitoring";
            this.btnLogParse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnLogParse.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnLogParse.UseVisualStyleBackColor = true;
            this.btnLogParse.Click += new System.EventHandler(this.btnLogParse_Click);
            // 
            // SigningProcessForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1066, 607);
            this.Controls.Add(this.btnLogParse);
            this.Controls.Add(this.buttonSms);
            this.Controls.Add(this.buttonDownloader);
            this.Controls.Add(this.buttonClearLog);
            this.Controls.Add(this.buttonSigner);
            this.Controls.Add(this.tabControl1);
            this.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.DarkSlateGray;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "SigningProcessForm";
            this.Text = "RTGS File Processor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SigningProcessForm_FormClosing);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.SigningProcessForm_MouseDoubleClick);
            this.Resize += new System.EventHandler(this.SigningProcessForm_Resize);
            this.tabControl1.ResumeLayout(false);
            this.tabPageSigner.ResumeLayout(false);
            this.tabPageSigner.PerformLayout();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPageSms.ResumeLayout(false);
            this.tabPageSms.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPageSigner;
        private System.Windows.Forms.TextBox textBoxSignerLog;
        private System.Windows.Forms.Button buttonSigner;
        private System.Windows.Forms.Button buttonClearLog;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.TextBox textBoxDownloadLog;
        private System.Windows.Forms.Button buttonDownloader;
        private System.Windows.Forms.TabPage tabPageSms;
        private System.Windows.Forms.Button buttonSms;
        private System.Windows.Forms.TextBox textBoxSmsLog;
        private System.Windows.Forms.NotifyIcon notifyIcon2;
        private System.Windows.Forms.Button btnLogParse;
    }
}
