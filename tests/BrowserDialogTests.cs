using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PelneTec;
using PelneTec.UI;
using Xunit;

namespace MetaLib.Tests
{
    public class BrowserDialogTests
    {
        static T Field<T>(frmMSBrowser form, string name)
        {
            return (T)typeof(frmMSBrowser).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void ListsTheFolderAndReturnsTheSecurityChosenOnOk()
        {
            // WinForms gets a thread of its own; needs a display (xvfb-run -a).
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { ShowAndChoose(); }
                catch (Exception e) { failure = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the dialog did not finish");
            if (failure != null)
                throw new Exception("dialog test failed", failure);
        }

        static void ShowAndChoose()
        {
            using (var form = new frmMSBrowser())
            {
                form.Tag = new PelneTec.MetaLib();
                form.PreselectedMetaStockDirectory = MetaStockFolder.WriteSample();
                form.DialogTitle = "Pick one";
                form.Show();
                Application.DoEvents();
                Assert.Equal("Pick one", form.Text);

                var list = Field<ListView>(form, "lvSecurities");
                var rows = list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray();
                Assert.Equal(new[] {
                    "Alpha Inc|AAA|Daily|" + Day(2023, 1, 16) + "|" + Day(2023, 1, 18),
                    "Beta Corp|BBB|Daily|" + Day(2022, 12, 30) + "|" + Day(2023, 1, 3),
                    "Extra Intraday Holdings|XXX|Intraday|" + Day(2023, 1, 16) + "|" + Day(2023, 1, 16) }, rows);

                list.Items[1].Selected = true;
                Application.DoEvents();
                var chosen = (Security)list.Items[1].Tag;
                Assert.Equal("BBB", chosen.Symbol);
                Assert.EndsWith("F2.DAT", chosen.FileName);
                Assert.EndsWith(chosen.FileName, Field<Label>(form, "lblStatus").Text);

                Field<Button>(form, "btnOk").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Same(chosen, form.Security);
                form.Close();
            }
        }

        static string Day(int y, int m, int d)
        {
            return new DateTime(y, m, d).ToShortDateString();
        }
    }
}
