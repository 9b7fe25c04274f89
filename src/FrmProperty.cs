/*
 * Shows a text file read-only in a rich text box that fills the window. The caller sets pmFileName
 * and pmIcon before the form loads, and Load uses them once for the window icon, title and
 * contents.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ProcessManager
{
    public class FrmProperty : System.Windows.Forms.Form
    {
        #region 设计器变量声明
        private System.Windows.Forms.RichTextBox rtbpmString;
        #endregion

        #region 私有变量声明
        private string hpmFileName = string.Empty;
        private System.Drawing.Icon hpmIcon = null;
        #endregion

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmProperty()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        #region 公共属性设置
        /// <summary>
        /// Path of the file to show. Load reads it only once, so a change after the form is shown
        /// does not update the title or the text.
        /// </summary>
        public string pmFileName
        {
            get { return hpmFileName; }
            set { hpmFileName = value; }
        }
        /// <summary>
        /// Icon for the window. It is copied to the form's Icon on Load and stays null unless the
        /// caller sets it.
        /// </summary>
        public System.Drawing.Icon pmIcon
        {
            get { return hpmIcon; }
            set { hpmIcon = value; }
        }
        #endregion

        private void FrmProperty_Load(object sender, EventArgs e)
        {
            Icon = hpmIcon;
            this.Text = hpmFileName;
            // PlainText loads the file as plain text instead of parsing it as RTF, so any content
            // is shown literally.
            rtbpmString.LoadFile(hpmFileName, RichTextBoxStreamType.PlainText);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 设计器生成代码
        /// <summary>
        /// 设计器支持所必需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmProperty));
            this.rtbpmString = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // rtbpmString
            // 
            this.rtbpmString.BackColor = System.Drawing.SystemColors.Window;
            this.rtbpmString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbpmString.Location = new System.Drawing.Point(0, 0);
            this.rtbpmString.Name = "rtbpmString";
            this.rtbpmString.ReadOnly = true;
            this.rtbpmString.Size = new System.Drawing.Size(642, 466);
            this.rtbpmString.TabIndex = 0;
            this.rtbpmString.Text = "";
            // 
            // FrmProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(642, 466);
            this.Controls.Add(this.rtbpmString);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(650, 500);
            this.Name = "FrmProperty";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "查看模块字符串";
            this.Load += new System.EventHandler(this.FrmProperty_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
