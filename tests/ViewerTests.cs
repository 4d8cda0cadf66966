using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Viewer = WeaponStatsViewer.WeaponStatsViewer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeaponStatsViewer.Tests
{
    public class ViewerTests
    {
        static readonly String SampleData = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "data"));

        static Viewer Open(String folder)
        {
            Viewer.DataFolder = folder;
            Viewer form = new Viewer();
            form.Show();
            Application.DoEvents();
            return form;
        }

        static T Find<T>(Form form, String name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void StartListsTheValidSampleWeaponsSorted()
        {
            using (Viewer form = Open(SampleData))
            {
                CheckedListBox list = Find<CheckedListBox>(form, "weaponListBox");
                Assert.Equal(new[] { "WEAPON_ASSAULTSMG", "WEAPON_PISTOL", "WEAPON_PUMPSHOTGUN" }, list.Items.Cast<object>().Select(o => o.ToString()));
            }
        }
    }
}
