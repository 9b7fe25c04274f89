/*
 * Shows a borderless about box. An image fills the form, and labels over it are filled in at load
 * time with the application version and contact text. Clicking the mail link opens the mail
 * handler, and clicking the image closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ProcessManager
{
    public class FrmAbout : System.Windows.Forms.Form
    {
        #region 设计器变量声明
        private System.Windows.Forms.PictureBox pAbout;
        private System.Windows.Forms.Label lVersion;
        private System.Windows.Forms.Label lWrite;
        private System.Windows.Forms.Label lQQ;
        private System.Windows.Forms.Label lCopyright;
        private System.Windows.Forms.LinkLabel lMail;
        #endregion

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            #region 释放设计器变量
            if (disposing && components != null)
            {
                components.Dispose();
            }
            #endregion
            base.Dispose(disposing);
        }

        #region 设计器生成代码
        /// <summary>
        /// 设计器支持所必需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAbout));
            this.pAbout = new System.Windows.Forms.PictureBox();
            this.lVersion = new System.Windows.Forms.Label();
            this.lWrite = new System.Windows.Forms.Label();
            this.lQQ = new System.Windows.Forms.Label();
            this.lCopyright = new System.Windows.Forms.Label();
            this.lMail = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pAbout)).BeginInit();
            this.SuspendLayout();
            // 
            // pAbout
            // 
            this.pAbout.Image = ((System.Drawing.Image)(resources.GetObject("pAbout.Image")));
            this.pAbout.Location = new System.Drawing.Point(1, 1);
            this.pAbout.Name = "pAbout";
            this.pAbout.Size = new System.Drawing.Size(460, 329);
            this.pAbout.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pAbout.TabIndex = 0;
            this.pAbout.TabStop = false;
            this.pAbout.Click += new System.EventHandler(this.pAbout_Click);
            // 
            // lVersion
            // 
            this.lVersion.AutoSize = true;
            this.lVersion.BackColor = System.Drawing.SystemColors.HighlightText;
            this.lVersion.Location = new System.Drawing.Point(137, 159);
            this.lVersion.Name = "lVersion";
            this.lVersion.Size = new System.Drawing.Size(29, 12);
            this.lVersion.TabIndex = 1;
            this.lVersion.Text = "版本";
            // 
            // lWrite
            // 
            this.lWrite.AutoSize = true;
            this.lWrite.BackColor = System.Drawing.SystemColors.HighlightText;
            this.lWrite.Location = new System.Drawing.Point(137, 179);
            this.lWrite.Name = "lWrite";
            this.lWrite.Size = new System.Drawing.Size(29, 12);
            this.lWrite.TabIndex = 3;
            this.lWrite.Text = "作者";
            // 
            // lQQ
            // 
            this.lQQ.AutoSize = true;
            this.lQQ.BackColor = System.Drawing.SystemColors.HighlightText;
            this.lQQ.Location = new System.Drawing.Point(137, 199);
            this.lQQ.Name = "lQQ";
            this.lQQ.Size = new System.Drawing.Size(17, 12);
            this.lQQ.TabIndex = 4;
            this.lQQ.Text = "QQ";
            // 
            // lCopyright
            // 
            this.lCopyright.AutoSize = true;
            this.lCopyright.BackColor = System.Drawing.SystemColors.HighlightText;
            this.lCopyright.Location = new System.Drawing.Point(137, 239);
            this.lCopyright.Name = "lCopyright";
            this.lCopyright.Size = new System.Drawing.Size(53, 12);
            this.lCopyright.TabIndex = 7;
            this.lCopyright.Text = "版权所有";
            // 
            // lMail
            // 
            this.lMail.AutoSize = true;
            this.lMail.BackColor = System.Drawing.SystemColors.Window;
            this.lMail.Location = new System.Drawing.Point(137, 219);
            this.lMail.Name = "lMail";
            this.lMail.Size = new System.Drawing.Size(53, 12);
            this.lMail.TabIndex = 8;
            this.lMail.TabStop = true;
            this.lMail.Text = "电子邮箱";
            this.lMail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lMail_LinkClicked);
            // 
            // FrmAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Highlight;
            this.ClientSize = new System.Drawing.Size(462, 331);
            this.Controls.Add(this.lMail);
            this.Controls.Add(this.lCopyright);
            this.Controls.Add(this.lQQ);
            this.Controls.Add(this.lWrite);
            this.Controls.Add(this.lVersion);
            this.Controls.Add(this.pAbout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmAbout";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关于";
            this.Load += new System.EventHandler(this.FrmAbout_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pAbout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmAbout()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }
        #endregion
        /// <summary>
        /// Runs on Load and replaces the placeholder texts set in InitializeComponent. The version
        /// text is read from Application.ProductVersion of the running application.
        /// </summary>
        private void FrmAbout_Load(object sender, System.EventArgs e)
        {
            this.Text = "关于超级进程管家";
            lVersion.Text = "版本: " + System.Windows.Forms.Application.ProductVersion;
            lWrite.Text = "作者: 示例作者";
            lQQ.Text = "QQ: 10000001  10000002";
            lMail.Text = "电子邮箱: author@mail.example";
            // The prefix "电子邮箱: " is six characters (four, a colon and a space), so the link
            // starts at index 6 and spans the text length minus 6. Only the address after the
            // prefix is clickable.
            lMail.LinkArea = new LinkArea(6, lMail.Text.Length - 6);
            lCopyright.Text = "版权所有 (C) 2007 示例软件。保留所有权力。";
        }
        #region 方法
        /// <summary>
        /// A mailto: URI is passed as the file name, so whatever handles that scheme opens it.
        /// Setting LinkVisited afterwards switches the link to its visited colour.
        /// </summary>
        private void lMail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            System.Diagnostics.Process p;
            p = new System.Diagnostics.Process();
            p.StartInfo.FileName = "mailto:author@mail.example";
            p.Start();
            lMail.LinkVisited = true;
        }

        /// <summary>
        /// The form has no border or title bar, so this click is the in-form way to close it.
        /// </summary>
        private void pAbout_Click(object sender, EventArgs e) {
            Close();
        }
        #endregion
    }
}
