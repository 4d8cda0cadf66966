/*
 * Drives the real viewer form end to end. Each test points the static data folder at the sample
 * data or at a temp copy, then opens and shows the form. It then changes controls, or raises
 * protected handlers by reflection, and pumps messages so those handlers run. Results are read
 * back from the weapon list, from private fields and from the pixels of the off-screen bitmap,
 * judged by loose colour tests and by how high the first checked weapon's red reaches in a grid
 * column. The data folder is one static setting shared by every form, so the assembly turns off
 * parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Viewer = WeaponStatsViewer.WeaponStatsViewer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeaponStatsViewer.Tests
{
    public class ViewerTests
    {
        /// <summary>
        /// Climbs four folders up from the test binary's base directory to a sibling data folder.
        /// That folder holds the sample weapons.meta and the other files that MakeFolder copies.
        /// </summary>
        static readonly String SampleData = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "data"));

        /// <summary>
        /// The folder is set before the form is built, in the same order Program uses. Show
        /// followed by DoEvents lets load and paint work run before any assert reads the form.
        /// </summary>
        static Viewer Open(String folder)
        {
            Viewer.DataFolder = folder;
            Viewer form = new Viewer();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Also searches nested controls. No match throws IndexOutOfRangeException, and a control
        /// of another type throws InvalidCastException.
        /// </summary>
        static T Find<T>(Form form, String name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Reads a private instance field by name. GetField with these flags does not see private
        /// fields declared on a base class, and a missing field ends in a NullReferenceException.
        /// </summary>
        static T Field<T>(object target, String name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Picks the overload whose single parameter is exactly the argument's runtime type, so a
        /// MouseEventArgs binds to the MouseEventArgs handler. Messages are pumped afterwards so
        /// queued repaints finish.
        /// </summary>
        static void Invoke(object target, String method, EventArgs e)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(target, new object[] { e });
            Application.DoEvents();
        }

        static void Check(Viewer form, int index, bool value)
        {
            // SetItemChecked raises the list's ItemCheck event just as a click would. DoEvents
            // lets the work it queues finish before pixels are counted.
            Find<CheckedListBox>(form, "weaponListBox").SetItemChecked(index, value);
            Application.DoEvents();
        }

        static void SelectTab(Viewer form, int index)
        {
            // The tests use tab 1 for damage per shot, 2 for damage per clip, 3 for the simulation
            // and 4 for the XML values.
            Find<TabControl>(form, "tabControl1").SelectedIndex = index;
            Application.DoEvents();
        }

        static String[] Items(Viewer form)
        {
            // Item texts in display order; the tests expect this order to be sorted by name.
            return Find<CheckedListBox>(form, "weaponListBox").Items.Cast<object>().Select(o => o.ToString()).ToArray();
        }

        /// <summary>
        /// The plot area in bitmap pixels, spanning x 32 to 628 and y 22 to 218. Colour inside it
        /// counts as plotted data.
        /// </summary>
        static readonly Rectangle Grid = new Rectangle(32, 22, 596, 196);

        /// <summary>
        /// A channel must beat both of the others by more than 80 (50 for green), so greys, white
        /// and black never match. For example, (200, 90, 90) is red because 200 - 90 = 110.
        /// </summary>
        static bool Red(Color c) { return c.R - Math.Max(c.G, c.B) > 80; }
        static bool Blue(Color c) { return c.B - Math.Max(c.R, c.G) > 80; }
        static bool Green(Color c) { return c.G - Math.Max(c.R, c.B) > 50; }

        /// <summary>
        /// Counts over the half-open rectangle (Right and Bottom excluded) using GetPixel. It reads
        /// the off-screen bitmap, not the window, so a hidden or covered form still gives results.
        /// </summary>
        static int Count(Viewer form, Rectangle area, Func<Color, bool> match)
        {
            Bitmap plot = Field<Bitmap>(form, "OffScreenBitmap");
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (match(plot.GetPixel(x, y)))
                        count++;
            return count;
        }

        static int[] Pixels(Viewer form)
        {
            Bitmap plot = Field<Bitmap>(form, "OffScreenBitmap");
            // Flattens the bitmap row by row into ARGB ints, so two renders can be compared whole
            // with Assert.Equal or NotEqual.
            int[] pixels = new int[plot.Width * plot.Height];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = plot.GetPixel(i % plot.Width, i / plot.Width).ToArgb();
            return pixels;
        }

        // The highest grid row at column x that holds the first checked weapon's colour.
        static int TopRed(Viewer form, int x)
        {
            // Scans downward from the grid top, so the first hit is the highest red pixel, and -1
            // means the column holds no red. Values grow upward: 18.72 units at 2 px per unit
            // gives 220 - 37.44, about y 183.
            for (int y = Grid.Top; y < Grid.Bottom; y++)
                if (Red(Field<Bitmap>(form, "OffScreenBitmap").GetPixel(x, y)))
                    return y;
            return -1;
        }

        // Runs the action while a timer closes the dialog that it opens; returns the dialog's texts.
        static String CloseDialog(Action action)
        {
            // This is a WinForms timer, so Tick runs on the UI thread inside the modal dialog's
            // own message loop. That is what lets the test close a dialog that blocks inside
            // action. If several dialogs are found, texts keeps only the last.
            String texts = null;
            using (Timer timer = new Timer())
            {
                timer.Interval = 200;
                timer.Tick += delegate
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        if (!(open is Viewer))
                        {
                            // Joins the title with every private string field of the dialog's
                            // class, so an assert can find the message whichever field holds it.
                            // Null fields join as empty text.
                            texts = open.Text + "|" + String.Join("|", open.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(String)).Select(f => f.GetValue(open)));
                            open.Close();
                        }
                    }
                };
                timer.Start();
                // action runs synchronously. If it opens no dialog, texts stays null.
                action();
            }
            return texts;
        }

        static String MakeFolder(params String[] items)
        {
            // A fresh folder named by a GUID for each call, so tests never share or overwrite each
            // other's files.
            String folder = Path.Combine(Path.GetTempPath(), "wsv" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Only the top-level files of the sample folder are copied, not its subfolders.
            foreach (String file in Directory.GetFiles(SampleData))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            AddItems(folder, items);
            return folder;
        }

        static void AddItems(String folder, params String[] items)
        {
            String path = Path.Combine(folder, "weapons.meta");
            // Inserts the items before every closing Infos tag that has exactly two leading
            // spaces. If there is no such tag, the file is left unchanged.
            File.WriteAllText(path, File.ReadAllText(path).Replace("  </Infos>", String.Concat(items) + "  </Infos>"));
        }

        // The sample's WEAPON_PISTOL item under another name, with one piece of text replaced if given.
        static String Item(String name, String from = null, String to = null)
        {
            String sample = File.ReadAllText(Path.Combine(SampleData, "weapons.meta"));
            // Takes the first four-space-indented CWeaponInfo item. The + 8 keeps the 7-character
            // closing tag plus the one character after it.
            int start = sample.IndexOf("    <Item type=\"CWeaponInfo\">");
            String item = sample.Substring(start, sample.IndexOf("</Item>", start) + 8 - start);
            // Every occurrence of the name in the item is renamed, not just the one in its Name
            // element.
            item = item.Replace("WEAPON_PISTOL", name);
            // Replace swaps every match of from. If from does not occur in the item, the item
            // comes back unchanged.
            return from == null ? item : item.Replace(from, to);
        }

        [Fact]
        public void StartListsTheValidSampleWeaponsSorted()
        {
            using (Viewer form = Open(SampleData))
            {
                // Exactly these three names, in alphabetical order.
                Assert.Equal(new[] { "WEAPON_ASSAULTSMG", "WEAPON_PISTOL", "WEAPON_PUMPSHOTGUN" }, Items(form));
            }
        }

        [Fact]
        public void MissingWeaponDataIsReportedAndTheListIsEmpty()
        {
            String folder = MakeFolder();
            File.Delete(Path.Combine(folder, "weapons.meta"));
            Viewer form = null;
            // Open runs inside CloseDialog because the load error opens a dialog while the form is
            // being created or shown, and that dialog would otherwise wait for a user.
            String texts = CloseDialog(() => form = Open(folder));
            // Disposes whichever form the lambda assigned, once CloseDialog has returned.
            using (form)
            {
                Assert.Contains("Could not load weapon data", texts);
                Assert.Empty(Items(form));
            }
        }

        [Fact]
        public void TimeToKillPlotsACheckedWeaponInItsColourAndSmoothsItsBars()
        {
            using (Viewer form = Open(SampleData))
            {
                // Index 1 is WEAPON_PISTOL in the sorted sample list, and the first checked weapon
                // is drawn in red.
                Check(form, 1, true);
                Assert.True(Count(form, Grid, Red) > 0);
                // Snapshot of the smoothed plot. With smoothing off, red must still be drawn but
                // some pixel must change.
                int[] smooth = Pixels(form);

                Find<CheckBox>(form, "smoothCheckBox").Checked = false;
                Assert.True(Count(form, Grid, Red) > 0);
                Assert.NotEqual(smooth, Pixels(form));

                // Unchecking the only weapon must leave no red anywhere in the grid.
                Check(form, 1, false);
                Assert.Equal(0, Count(form, Grid, Red));
            }
        }

        [Fact]
        public void DamagePerShotPlotsTheDamageAtRange()
        {
            using (Viewer form = Open(SampleData))
            {
                SelectTab(form, 1);
                // The tab is selected first, so checking the pistol redraws the damage-per-shot
                // plot.
                Check(form, 1, true);
                // Multiplayer pistol: 26 * 1.0 * 0.72 = 18.72 units, at 2 px a unit above y = 220.
                Assert.InRange(TopRed(form, 90), 181, 184);
            }
        }

        [Fact]
        public void DamagePerClipPlotsDamageTimesClipSizeTimesATenth()
        {
            using (Viewer form = Open(SampleData))
            {
                SelectTab(form, 2);
                // 22.46 units at 2 px is about 45 px, putting the top near y 175.
                Check(form, 1, true);
                // 18.72 * 12 * 0.1 = 22.46 units.
                Assert.InRange(TopRed(form, 90), 174, 177);
            }
        }

        [Fact]
        public void DamageSimulationDrawsTargetSpreadAndTextForThreeWeapons()
        {
            using (Viewer form = Open(SampleData))
            {
                SelectTab(form, 3);
                // Weapons checked in list order take red, blue and green, and each gets its own
                // panel.
                Check(form, 0, true);
                Check(form, 1, true);
                Check(form, 2, true);
                Func<Color, bool>[] colours = { Red, Blue, Green };
                for (int i = 0; i < 3; i++)
                {
                    // Panel i spans x from 32 + 200i to 228 + 200i. For i = 2 that is 432 to 628,
                    // which ends exactly at Grid's right edge.
                    Rectangle panel = new Rectangle(32 + 200 * i, 22, 196, 196);
                    // More than 100 pure mid-grey (128, 128, 128) pixels are taken as the drawn
                    // target.
                    Assert.True(Count(form, panel, c => c.R == 128 && c.G == 128 && c.B == 128) > 100);
                    Assert.True(Count(form, panel, colours[i]) > 0);
                    // A 185 by 10 band at y 240 below each panel must be mostly that weapon's
                    // colour. The 70 rows beneath it must hold at least one dark-ish text pixel
                    // with red under 200.
                    Assert.True(Count(form, new Rectangle(35 + 200 * i, 240, 185, 10), colours[i]) > 100);
                    Assert.True(Count(form, new Rectangle(35 + 200 * i, 250, 185, 70), c => c.R < 200) > 0);
                }

                TrackBar distance = Find<TrackBar>(form, "accuracyDistance");
                int[] at25 = Pixels(form);
                // Setting Value alone raises no Scroll event, so OnScroll is called by reflection.
                // The handler is expected to move 42 to 45 and to update label4.
                distance.Value = 42;
                Invoke(distance, "OnScroll", EventArgs.Empty);
                Assert.Equal(45, distance.Value);
                Assert.Equal("45 m", Find<Label>(form, "label4").Text);
                // The distance change must alter the simulation drawing.
                Assert.NotEqual(at25, Pixels(form));
            }
        }

        [Fact]
        public void XmlValuesDrawsOneRowPerCheckedWeapon()
        {
            using (Viewer form = Open(SampleData))
            {
                SelectTab(form, 4);
                Check(form, 0, true);
                Check(form, 2, true);
                // Row i is underlined in its weapon's colour at y = 25 + 14 * (i + 1) + 12.
                Assert.True(Count(form, new Rectangle(40, 50, 580, 3), Red) > 500);
                // Row 1 sits at 25 + 14 × 2 + 12 = 65, so the band from 64 to 66 catches the
                // second checked weapon's blue underline. Row 0, at 51, is covered by the band
                // from 50 to 52.
                Assert.True(Count(form, new Rectangle(40, 64, 580, 3), Blue) > 500);
                // Nothing coloured may appear below the two rows, so the unchecked weapon adds no
                // row.
                Assert.Equal(0, Count(form, new Rectangle(40, 75, 580, 100), c => Red(c) || Blue(c) || Green(c)));
            }
        }

        [Fact]
        public void ModeSwitchesTheWeaponSetAndScalesMultiplayerDamage()
        {
            // An item without ReloadTimeSP and SpinUpTime has too few Single Player stats.
            String mpOnly = Item("WEAPON_MPONLY", "<SpinUpTime value=\"0\" />", "").Replace("<ReloadTimeSP value=\"1.5\" />", "");
            // A copy of the sample item with its multiplayer modifier halved. Its name sorts after
            // every sample name.
            String halfDamage = Item("WEAPON_ZHALF", "<NetworkPlayerDamageModifier value=\"1.0\" />", "<NetworkPlayerDamageModifier value=\"0.5\" />");
            using (Viewer form = Open(MakeFolder(mpOnly, halfDamage)))
            {
                SelectTab(form, 1);
                Assert.Contains("WEAPON_MPONLY", Items(form));
                // The extra items shift the list, so the index is looked up by name.
                Check(form, Array.IndexOf(Items(form), "WEAPON_ZHALF"), true);
                // 26 * 0.5 * 0.72 = 9.36 units.
                Assert.InRange(TopRed(form, 90), 200, 203);

                // Index 1 of modeSelect switches to Single Player, where the full 26 units at 2 px
                // land near y 220 - 52 = 168.
                Find<ComboBox>(form, "modeSelect").SelectedIndex = 1;
                Application.DoEvents();
                Assert.DoesNotContain("WEAPON_MPONLY", Items(form));
                Assert.False(Field<WeaponSettings>(form, "Settings").IsMultiplayer);
                // Single Player: the full 26 units, and the check is kept by name.
                Assert.InRange(TopRed(form, 90), 166, 169);
            }
        }

        [Fact]
        public void SkillLevelStanceAndRecentHitChangeTheSimulation()
        {
            using (Viewer form = Open(SampleData))
            {
                SelectTab(form, 3);
                Check(form, 0, true);
                int[] before = Pixels(form);
                // Pumps messages, checks that the settings object took the new value, and requires
                // the simulation image to differ from the previous snapshot, which it then
                // replaces. Each step below must therefore change the drawing visibly.
                Action<Func<WeaponSettings, bool>> changed = applied =>
                {
                    Application.DoEvents();
                    Assert.True(applied(Field<WeaponSettings>(form, "Settings")));
                    int[] after = Pixels(form);
                    Assert.NotEqual(before, after);
                    before = after;
                };

                Find<NumericUpDown>(form, "skillUpDown").Value = 0;
                changed(s => s.ShootingAbility == 0);
                Find<ComboBox>(form, "levelSelect").SelectedIndex = 0;
                // levelSelect index 0 is expected to set Health to 115.
                changed(s => s.Health == 115);
                // The three stance radios are expected to map to running, scoped and neither.
                Find<RadioButton>(form, "hipfireButton").Checked = true;
                changed(s => s.IsRunning && !s.IsScopedIn);
                Find<RadioButton>(form, "scopedButton").Checked = true;
                changed(s => s.IsScopedIn && !s.IsRunning);
                Find<RadioButton>(form, "aimingButton").Checked = true;
                changed(s => !s.IsScopedIn && !s.IsRunning);
                Find<CheckBox>(form, "recentlyHitBox").Checked = true;
                changed(s => s.WasRecentlyHit);
            }
        }

        [Fact]
        public void ZoomAndPanStayWithinTheirClamps()
        {
            using (Viewer form = Open(SampleData))
            {
                SelectTab(form, 1);
                Check(form, 1, true);
                NumericUpDown zoom = Find<NumericUpDown>(form, "gridZoom");
                // A zoom value of 200 is expected to store GridZoom as 0.5. The 18.72 units then
                // take about 75 px, so the top sits near y 145.
                zoom.Value = 200;
                Assert.Equal(0.5f, Field<float>(form, "GridZoom"));
                // 18.72 units at twice the scale.
                Assert.InRange(TopRed(form, 150), 143, 147);

                // A first notch steps 10; one that follows at once steps 20; the control's limits hold.
                Invoke(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
                Assert.Equal(210, zoom.Value);
                Invoke(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
                Assert.Equal(230, zoom.Value);
                // A delta of -12000 is a hundred notches down. The value stops at 80 instead of
                // going below it.
                Invoke(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120 * 100));
                Assert.Equal(80, zoom.Value);

                zoom.Value = 200;
                TabPage tab = Find<TabPage>(form, "perShotTab");
                // A left press at (300, 100) followed by a move to (250, 120) gives the move minus
                // the press, (-50, 20).
                Invoke(tab, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 300, 100, 0));
                Invoke(tab, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 250, 120, 0));
                Assert.Equal(new Point(-50, 20), Field<Point>(form, "DragOffset"));
                // The raw drag would be (-2000 - 300, 2000 - 100) = (-2300, 1900). The offset is
                // expected to be held at (-600, 300).
                Invoke(tab, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, -2000, 2000, 0));
                Invoke(tab, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, -2000, 2000, 0));
                Assert.Equal(new Point(-600, 300), Field<Point>(form, "DragOffset"));

                // Zooming back to 100 is expected to pull the offset into the narrower range,
                // giving (0, 50).
                zoom.Value = 100;
                Assert.Equal(new Point(0, 50), Field<Point>(form, "DragOffset"));
            }
        }

        [Fact]
        public void RemoveAllUnchecksEveryWeapon()
        {
            using (Viewer form = Open(SampleData))
            {
                Check(form, 0, true);
                Check(form, 2, true);
                // Unchecks both weapons, which were drawn in red and blue.
                Find<Button>(form, "weaponClearButton").PerformClick();
                Application.DoEvents();
                Assert.Empty(Find<CheckedListBox>(form, "weaponListBox").CheckedItems);
                // After clearing, no red or blue line may remain in the grid.
                Assert.Equal(0, Count(form, Grid, c => Red(c) || Blue(c)));
            }
        }

        [Fact]
        public void ReloadRereadsTheFolderAndKeepsChecksByName()
        {
            String folder = MakeFolder();
            using (Viewer form = Open(folder))
            {
                Check(form, 1, true);
                // The file changes after the form has loaded, so only the reload shows WEAPON_AAA,
                // which sorts first.
                AddItems(folder, Item("WEAPON_AAA"));
                Find<Button>(form, "reloadButton").PerformClick();
                Application.DoEvents();
                Assert.Equal(new[] { "WEAPON_AAA", "WEAPON_ASSAULTSMG", "WEAPON_PISTOL", "WEAPON_PUMPSHOTGUN" }, Items(form));
                // The pistol stays checked even though the new item moves it from index 1 to index
                // 2.
                Assert.Equal(new object[] { "WEAPON_PISTOL" }, Find<CheckedListBox>(form, "weaponListBox").CheckedItems.Cast<object>());
            }
        }

        [Fact]
        public void ExportWritesTimeToKillAndDamagePerSecondTables()
        {
            using (Viewer form = Open(SampleData))
            {
                SelectTab(form, 3);
                // Export runs inside CloseDialog because it ends with a completion dialog.
                String texts = CloseDialog(() => Find<Button>(form, "exportButton").PerformClick());
                Assert.Contains("Output complete!", texts);

                // Sorting puts the _dps_ file first, so tables[0] holds damage per second and
                // tables[1] time to kill.
                String[] files = Directory.GetFiles(Environment.CurrentDirectory, @"c:\weaponstatsviewer_*.csv").OrderBy(f => f).ToArray();
                String[][] tables = files.Select(File.ReadAllLines).ToArray();
                // The files are deleted before the asserts, so a failed check does not leave them
                // behind for the next run.
                Array.ForEach(files, File.Delete);
                Assert.Equal(2, files.Length);
                Assert.Contains("_dps_", files[0]);
                foreach (String[] lines in tables)
                {
                    // The header is an empty corner cell followed by columns 1 to 100. Each body
                    // row is a name followed by 100 values.
                    Assert.Equal("," + String.Join(",", Enumerable.Range(1, 100)), lines[0]);
                    Assert.Equal(new[] { "WEAPON_ASSAULTSMG", "WEAPON_PISTOL", "WEAPON_PUMPSHOTGUN" }, lines.Skip(1).Select(l => l.Split(',')[0]));
                    Assert.All(lines.Skip(1), l => Assert.Equal(101, l.Split(',').Length));
                }
                // Multiplayer pistol at 1 m: 18.72 * 12 damage in 12 * 0.34843206 s, and 11 shots to kill 190.
                Assert.Equal("53.7", tables[0][2].Split(',')[1]);
                // 224.64 / 4.18118 = 53.73 is written as 53.7. Eleven shots leave ten gaps of
                // 0.34843206 s, which gives 3.48432.
                Assert.Equal("3.48432", tables[1][2].Split(',')[1]);
            }
        }

        [Fact]
        public void LoaderKeepsOnlyValidNamesAndData()
        {
            // Each extra item tests one rule, going by the test name: a vehicle prefix, the
            // WEAPON_REMOTESNIPER name, zero damage, zero shot delay, and three missing stats.
            // Only WEAPON_KEPT should survive.
            String folder = MakeFolder(
                Item("VEHICLE_WEAPON_TANK"),
                Item("WEAPON_REMOTESNIPER"),
                Item("WEAPON_NODAMAGE", "<Damage value=\"26\" />", "<Damage value=\"0\" />"),
                Item("WEAPON_NODELAY", "<TimeBetweenShots value=\"0.35\" />", "<TimeBetweenShots value=\"0\" />"),
                Item("WEAPON_FEWSTATS", "<ClipSize value=\"12\" />", "").Replace("<SpinUpTime value=\"0\" />", "").Replace("<BatchSpread value=\"0.0\" />", ""),
                Item("WEAPON_KEPT"));
            using (Viewer form = Open(folder))
            {
                Assert.Equal(new[] { "WEAPON_ASSAULTSMG", "WEAPON_KEPT", "WEAPON_PISTOL", "WEAPON_PUMPSHOTGUN" }, Items(form));
            }
        }

        [Fact]
        public void LoaderReadsRepeatedModeOnlyAccuracyAndAnimationValues()
        {
            // The replacement adds a second Damage tag after ReloadTimeMP, so the item carries two
            // Damage values. The Single Player set is expected to keep 40.
            String folder = MakeFolder(Item("WEAPON_REPEATED", "<ReloadTimeMP value=\"1.5\" />", "<ReloadTimeMP value=\"2.5\" />\n      <Damage value=\"40\" />"));
            using (Viewer form = Open(folder))
            {
                // Each table maps weapon name to stat name to value, one table per mode.
                Dictionary<String, Dictionary<String, float>> sp = Field<Dictionary<String, Dictionary<String, float>>>(form, "SPWeapons");
                Dictionary<String, Dictionary<String, float>> mp = Field<Dictionary<String, Dictionary<String, float>>>(form, "MPWeapons");
                Assert.Equal(40f, sp["WEAPON_REPEATED"]["Damage"]);
                Assert.Equal(1.5f, sp["WEAPON_REPEATED"]["ReloadTime"]);
                Assert.Equal(2.5f, mp["WEAPON_REPEATED"]["ReloadTime"]);
                // DamageModifier is expected in the multiplayer set only.
                Assert.False(sp["WEAPON_REPEATED"].ContainsKey("DamageModifier"));
                Assert.Equal(1.0f, mp["WEAPON_REPEATED"]["DamageModifier"]);
                // AnimRate is expected to be the same in both modes.
                Assert.Equal(1.25f, sp["WEAPON_ASSAULTSMG"]["AnimRate"]);
                Assert.Equal(1.25f, mp["WEAPON_ASSAULTSMG"]["AnimRate"]);
                // AccuracyMods is also loaded from the data folder.
                Assert.Equal(0.5f, Field<Dictionary<String, float>>(form, "AccuracyMods")["RECOIL_MODIFIER_MIN"]);
            }
        }
    }
}
