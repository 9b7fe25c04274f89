/*
 * Opens two dialogs directly and checks what they show. The property form must display a file's
 * contents as plain, read-only text under the file's name. The about form must show the assembly's
 * version and mail link and hide when its picture is clicked.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ProcessManager.Tests
{
    public class DialogTests
    {
        [Fact]
        public void FrmProperty_ShowsFileTextReadOnlyWithNameAsTitle()
        {
            string fileName = Path.GetTempFileName();
            // The content holds an RTF control group, so the equality below fails if the form
            // loads the file as RTF rather than as plain text.
            File.WriteAllText(fileName, "模块字符串 {\\rtf1 不按 RTF 解析}");
            try
            {
                using (FrmProperty form = new FrmProperty())
                {
                    form.pmFileName = fileName;
                    // The icon is taken from the temporary file itself, so the form gets a real
                    // icon for the path it shows.
                    form.pmIcon = Icon.ExtractAssociatedIcon(fileName);
                    form.Show();
                    RichTextBox text = (RichTextBox)form.Controls["rtbpmString"];
                    Assert.Equal("模块字符串 {\\rtf1 不按 RTF 解析}", text.Text.TrimEnd('\n'));
                    Assert.True(text.ReadOnly);
                    Assert.Equal(fileName, form.Text);
                }
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        [Fact]
        public void FrmAbout_ShowsVersionAndMailAndClosesOnPictureClick()
        {
            using (FrmAbout form = new FrmAbout())
            {
                form.Show();
                // 程序集的产品版本（测试中 Application.ProductVersion 读的是测试程序集）
                string version = typeof(FrmAbout).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
                Assert.Equal("版本: " + version, form.Controls["lVersion"].Text);
                LinkLabel mail = (LinkLabel)form.Controls["lMail"];
                Assert.Equal("author@mail.example", mail.Text.Substring(mail.LinkArea.Start, mail.LinkArea.Length));
                Control picture = form.Controls["pAbout"];
                // OnClick is protected, so it is reached by reflection to raise Click on the
                // picture as a user's click would.
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(picture, new object[] { EventArgs.Empty });
                Assert.False(form.Visible);
            }
        }
    }
}
