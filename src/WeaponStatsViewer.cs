/*
 * A Windows Forms viewer reads three data files into per-weapon stat dictionaries, one set for
 * single player and one for multiplayer, and charts the checked weapons against range. On load the
 * form creates a Graphics for each tab and an off-screen bitmap, then parses the weapon file
 * first, because the animation pass looks weapons up in its dictionaries. Every control handler
 * updates shared state (Settings, GridZoom, DragOffset, SelectedDisplayMode, Weapons) and calls
 * PaintGraphics. PaintGraphics builds a Weapon for each checked name, sends it to the plot method
 * for the current mode, and copies the finished bitmap onto the matching tab. The export button
 * walks the same Weapon objects to write two CSV tables.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace WeaponStatsViewer
{
    public class WeaponStatsViewer : Form
    {
        #region Members

        /// <summary>
        /// Minimum count of distinct attribute keys a parsed weapon needs in ValidateWeaponData.
        /// Sixteen parsed elements go to both dictionaries. ReloadTimeSP adds a seventeenth key to
        /// the SP set only. ReloadTimeMP and NetworkPlayerDamageModifier bring the MP set to
        /// eighteen. So an SP weapon may miss one key and an MP weapon two.
        /// </summary>
        private const int NUM_WEAPON_STATS = 16;
        /// <summary>
        /// Top-left corner of the plot area in bitmap pixels. GridBorder, every plot and every
        /// label offset are measured from here.
        /// </summary>
        private const int GridXPos = 30;
        private const int GridYPos = 20;
        /// <summary>
        /// The plot is 600 by 200 pixels. GetAdjustedGridPosition maps data values onto this box.
        /// </summary>
        private const int GridWidth = 600;
        private const int GridHeight = 200;
        /// <summary>
        /// Width of each of the three side-by-side accuracy panels: 3 × 200 fills GridWidth. It is
        /// also the width of the legend text box.
        /// </summary>
        private const int GridSegmentWidth = 200;
        /// <summary>
        /// Data units spanned by the full grid width and height when GridZoom is 1. At zoom 1, a
        /// range of 50 lands halfway across the grid.
        /// </summary>
        private const int GridWidthScale = 100;
        private const int GridHeightScale = 100;
        /// <summary>
        /// Lets the view scroll 25% past the top of the data range. The drag clamp allows a
        /// vertical offset up to 250/GridZoom − 200 pixels. PaintGraphics also whites out the top
        /// 50 pixels of the grid.
        /// </summary>
        private const float GridHeightScrollMax = 1.25f;
        /// <summary>
        /// Scales seconds into plot units, so a 1 s time-to-kill plots at height 20. The TTK axis
        /// labels divide by the same factor. Penetration mode reuses it as the spacing between
        /// bars.
        /// </summary>
        private const float TTKMultiplier = 20.0f;
        private const float PerSecondMultiplier = 0.5f;
        /// <summary>
        /// Scales damage-per-clip into plot units. PaintGraphics divides the axis labels by it to
        /// show the real totals.
        /// </summary>
        private const float PerClipMultiplier = 0.1f;
        /// <summary>
        /// Penetration depth that maps to the full grid width: a depth of 5 draws a 300-pixel bar.
        /// Every grid mode except Accuracy also uses it as the data step between grid lines,
        /// multiplied by GridZoom.
        /// </summary>
        private const float PenetrationMultiplier = 10.0f;
        private const int GridXSteps = 10;
        /// <summary>
        /// Accuracy mode divides GridHeight by this to get a 20-pixel square grid.
        /// </summary>
        private const int GridYSteps = 10;
        private const int GridSegmentXSteps = 30;
        /// <summary>
        /// Length of the legend sample line plus its gap. PaintGraphics also uses it as the count
        /// of major vertical grid lines and as half the width of their label boxes.
        /// </summary>
        private const int BlockWidth = 60;
        private const int BlockHeight = 20;
        /// <summary>
        /// Legend entries wrap into a new column, 250 pixels to the right, after every five
        /// weapons.
        /// </summary>
        private const int WeaponsPerColumn = 5;
        
        private float DamageScale;
        private float MPDamageScale = 0.0f;
        private float SPDamageScale = 0.0f;
        /// <summary>
        /// Accuracy modifiers keyed by element name with the PLAYER_ text removed. The map is
        /// rebuilt on every parse and passed to each Weapon.
        /// </summary>
        private Dictionary<String, float> AccuracyMods;
        /// <summary>
        /// Points at either MPWeapons or SPWeapons, chosen by modeSelect. The list box contents and
        /// every Weapon are built from it.
        /// </summary>
        private Dictionary<String, Dictionary<String, float>> Weapons;
        private Dictionary<String, Dictionary<String, float>> MPWeapons;
        private Dictionary<String, Dictionary<String, float>> SPWeapons;
        /// <summary>
        /// Per-material string fields. PlotMaterials reads the Category and Penetration keys of
        /// each entry.
        /// </summary>
        private Dictionary<String, Dictionary<String, String>> Materials = new Dictionary<String, Dictionary<String, String>>();
        /// <summary>
        /// Starts as TTK to match the first tab, perSecondTab. SelectedIndexChanged does not fire
        /// for the tab that is initially selected.
        /// </summary>
        private DisplayMode SelectedDisplayMode = DisplayMode.TTK;
        private bool SmoothBars = true;
        /// <summary>
        /// Shared by every Weapon built in PaintGraphics and export. The skill, stance,
        /// recently-hit and level controls change its fields in place, then repaint.
        /// </summary>
        private WeaponSettings Settings = new WeaponSettings(0, true, false, false, false, false, false, 100, 190);
        private bool Dragging = false;
        /// <summary>
        /// Pixel pan offset added in GetAdjustedGridPosition. Mouse-drag and zoom keep X within
        /// [−(600/GridZoom − 600), 0] and Y within [0, 250/GridZoom − 200].
        /// </summary>
        private Point DragOffset = new Point(0, 0);
        private int PrevDragX = 0;
        private int PrevDragY = 0;
        /// <summary>
        /// Tick count of the previous mouse-wheel event. The wheel handler uses it to detect fast
        /// scrolling.
        /// </summary>
        private long PrevZoomTime = 0;

        /// <summary>
        /// Set only by the export handler. While it is null, OutputWeaponData writes nothing.
        /// </summary>
        private StreamWriter Output;

        /// <summary>
        /// Drawing surfaces taken from each tab on load. PaintGraphics composes every frame on
        /// OffScreenGraphics, then copies the bitmap to whichever of these matches the mode.
        /// </summary>
        private Graphics PerShotGraphics;
        private Graphics PerSecondGraphics;
        private Graphics PerClipGraphics;
        private Graphics AccuracyGraphics;
        private Graphics PenetrationGraphics;
        private Graphics StatsGraphics;
        private Graphics OffScreenGraphics;

        private Bitmap OffScreenBitmap;
        /// <summary>
        /// Target silhouette drawn in accuracy mode. On load its white pixels are made transparent.
        /// </summary>
        private Bitmap TargetBitmap = Properties.Resources.targetBitmap;

        /// <summary>
        /// Seven colours picked by index % 7, so the eighth checked weapon repeats red.
        /// </summary>
        private Color[] WeaponColors = new Color[]
        {
            Color.Red,
            Color.Blue,
            Color.Green,
            Color.HotPink,
            Color.YellowGreen,
            Color.Cyan,
            Color.LightSalmon
        };
        
        /// <summary>
        /// The inverse of the zoom percentage: 200% gives 0.5, which halves the data range shown
        /// across the grid.
        /// </summary>
        private float GridZoom = 1.0f;
        /// <summary>
        /// Target distance in metres for accuracy mode. It starts at 25 to match the trackbar's
        /// initial value.
        /// </summary>
        private float GridDistance = 25f;

        // The folder that weapons.meta, pedaccuracy.meta and weaponanimations.meta are read from.
        public static String DataFolder = @"x:\gta5\build\dev\common\data\ai\";

        private CheckedListBox weaponListBox;
        private Button weaponClearButton;
        private TabControl tabControl1;
        private TabPage perShotTab;
        private TabPage perSecondTab;
        private TabPage perClipTab;
        private NumericUpDown gridZoom;
        private Label label2;
        private ComboBox modeSelect;
        private Button reloadButton;
        private TabPage accuracyTab;
        private TrackBar accuracyDistance;
        private Label label3;
        private Label label4;
        private TabPage statsTab;
        private Button exportButton;
        private Label skillLabel;
        private RadioButton hipfireButton;
        private RadioButton aimingButton;
        private RadioButton scopedButton;
        private GroupBox groupBox1;
        private CheckBox recentlyHitBox;
        private NumericUpDown skillUpDown;
        private CheckBox smoothCheckBox;
        private ComboBox levelSelect;

        // To avoid reallocation every frame, members that are situationally used are grouped down here
        #region Unreferenced Allocation Checkers
        private static class Pens
        {
            /// <summary>
            /// These nested classes hide System.Drawing.Pens and Brushes inside this form.
            /// Unqualified Pens.Grid or Brushes.Text resolve to the shared instances here.
            /// </summary>
            public static Pen Outline = new Pen(Color.Black, 2);
            public static Pen Grid = new Pen(Color.DarkGray, 1);
            public static Pen GridMinor = new Pen(Color.LightGray, 1);
        }
        private static class Brushes
        {
            public static Brush Text = new SolidBrush(Color.DarkGray);
            public static Brush BlackText = new SolidBrush(Color.Black);
            public static Brush Fill = new SolidBrush(Color.White);
            /// <summary>
            /// A vertical fade from transparent to 10% black over the tab height. GridBackground
            /// does the same over the lower part of the grid.
            /// </summary>
            public static Brush Background = new LinearGradientBrush(new Point(326, 0), new Point(326, 360), Color.FromArgb(0, Color.Black), Color.FromArgb(25, Color.Black));
            public static Brush GridBackground = new LinearGradientBrush(new Point(315, 70), new Point(315, 220), Color.FromArgb(0, Color.Black), Color.FromArgb(25, Color.Black));
        }
        private Font HeaderFont = new Font("Helvetica", 8, FontStyle.Bold);
        private Font TextFont = new Font("Helvetica", 8, FontStyle.Regular);
        private Font MediumFont = new Font("Helvetica", 7, FontStyle.Regular);
        private Font SmallFont = new Font("Helvetica", 5, FontStyle.Regular);
        /// <summary>
        /// One shared format object. PaintGraphics resets it to centred on each pass, and the TTK
        /// and damage legends switch it to near-aligned. Any new user must set its alignment first.
        /// </summary>
        private StringFormat TextFormat = new StringFormat();
        private Rectangle GridBorder = new Rectangle(GridXPos, GridYPos, GridWidth, GridHeight);
        /// <summary>
        /// Scratch rectangle overwritten before each text draw. It holds no state between draws.
        /// </summary>
        private Rectangle TextContainer;
        #endregion Unreferenced Allocation Checkers

        /// <summary>
        /// PaintGraphics switches on this mode to choose grid style, plot method and destination
        /// tab. tabControl1_SelectedIndexChanged maps the Time to Kill tab to TTK.
        /// </summary>
        private enum DisplayMode
        {
            DamagePerSecond,
            DamagePerShot,
            DamagePerClip,
            Accuracy,
            Penetration,
            Stats,
            TTK
        }

        /// <summary>
        /// Chooses which figure OutputWeaponData writes for one CSV cell.
        /// </summary>
        private enum OutputMode
        {
            DamagePerSecond,
            TimeToKill
        }
        #endregion Members

        #region Methods
        public WeaponStatsViewer()
        {
            InitializeComponent();

            // The wheel handler is attached here because it drives the zoom control rather than a
            // single child control.
            this.MouseWheel += new MouseEventHandler(WeaponStatsViewer_MouseWheel);
        }

        #region Helpers

        /// <summary>
        /// Converts data coordinates to bitmap pixels. Y is flipped so larger values rise, and drag
        /// and zoom are applied. At zoom 1 with no drag, (50, 50) gives x = 30 + 600 × 0.5 = 330
        /// and y = 220 − 200 × 0.5 = 120. Halving GridZoom doubles the pixel distance for the same
        /// value.
        /// </summary>
        private Point GetAdjustedGridPosition(float x, float y)
        {
            float xpos = (GridXPos) + (GridWidth * (x / (GridWidthScale * GridZoom))) + DragOffset.X;
            float ypos = (GridYPos + GridHeight) - (GridHeight * (y / (GridHeightScale * GridZoom))) + DragOffset.Y;
            return new Point((int)Math.Round(xpos), (int)Math.Round(ypos));
        }

        /// <summary>
        /// Catmull-Rom cubic between x1 and x2, using x0 and x3 as the neighbouring control points.
        /// Expanding the terms, t = 0 returns x1 and t = 1 returns x2.
        /// </summary>
        public static float InterpolatePosition(float x0, float x1, float x2, float x3, float t)
        {
            float a = x1;
            float b = .5f * (x2 - x0);
            float c = x0 - (2.5f * x1) + (2 * x2) - (.5f * x3);
            float d = (.5f * (x3 - x0)) + (1.5f * (x1 - x2));
            return (((((d * t) + c) * t) + b) * t) + a;
        }

        #endregion Helpers

        #region I/O

        /// <summary>
        /// Rebuilds AccuracyMods from top-level elements whose names start with PLAYER_. Each value
        /// attribute is read with any "f" characters removed, using invariant culture, so
        /// value="0.5f" stores 0.5. If the file is missing the map stays empty. A repeated element
        /// name makes Add throw.
        /// </summary>
        private void ParseAccuracyXML()
        {
            AccuracyMods = new Dictionary<String, float>();

            if (File.Exists(Path.Combine(DataFolder, "pedaccuracy.meta")))
            {
                FileStream fs = new FileStream(Path.Combine(DataFolder, "pedaccuracy.meta"), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                XmlTextReader xr = new XmlTextReader(fs);
                // Clearing the resolver stops the reader from fetching any external DTD or
                // entities.
                xr.XmlResolver = null;
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.Depth == 1)
                    {
                        if (xr.Name.StartsWith("PLAYER_"))
                            AccuracyMods.Add(xr.Name.Replace("PLAYER_", ""), Convert.ToSingle(xr["value"].Replace("f", ""), CultureInfo.InvariantCulture));
                    }
                }
                xr.Close();
                fs.Dispose();
            }
        }

        /// <summary>
        /// Adds an AnimRate key from AnimFireRateModifier to weapons already parsed. It must run
        /// after ParseWeaponXML. The key is added after validation, so it never counts toward
        /// NUM_WEAPON_STATS.
        /// </summary>
        private void ParseAnimationXML()
        {
            if (File.Exists(Path.Combine(DataFolder, "weaponanimations.meta")))
            {
                FileStream fs = new FileStream(Path.Combine(DataFolder, "weaponanimations.meta"), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                XmlTextReader xr = new XmlTextReader(fs);
                xr.XmlResolver = null;
                string currentWeapon = "";
                while (xr.Read())
                {
                    // Only caring about weapon name atm
                    if (xr.NodeType == XmlNodeType.Element && xr.Depth == 4)
                    {
                        // A depth-4 element names the weapon through its key attribute. The
                        // following depth-5 children belong to it until the next depth-4 element.
                        currentWeapon = xr["key"];

                        // Only weapons that passed validation in both the SP and MP sets receive
                        // the modifier. Clearing currentWeapon skips the children of any other
                        // weapon.
                        if (!SPWeapons.ContainsKey(currentWeapon) || !MPWeapons.ContainsKey(currentWeapon))
                            currentWeapon = "";
                    }
                    else if (currentWeapon.Length > 0 && xr.NodeType == XmlNodeType.Element && xr.Depth == 5)
                    {
                        switch (xr.Name)
                        {
                            case "AnimFireRateModifier":
                                AddWeaponAttribute(SPWeapons[currentWeapon], MPWeapons[currentWeapon], "AnimRate", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                break;
                        }
                    }
                }
                xr.Close();
                fs.Dispose();
            }
        }

        /// <summary>
        /// Streams the weapon file, collecting one SP and one MP attribute map for each Item of
        /// type CWeaponInfo. Both maps are registered when the matching end tag arrives. Element
        /// names are translated to the internal keys the Weapon code reads. A missing file leaves
        /// both dictionaries empty and shows a message. A weapon name that appears twice makes Add
        /// throw.
        /// </summary>
        private void ParseWeaponXML()
        {
            Dictionary<String, float> MPWeaponAttributes = null;
            Dictionary<String, float> SPWeaponAttributes = null;
            String currentWeapon = "";
            MPWeapons = new Dictionary<String, Dictionary<String, float>>();
            SPWeapons = new Dictionary<String, Dictionary<String, float>>();

            if (File.Exists(Path.Combine(DataFolder, "weapons.meta")))
            {
                FileStream fs = new FileStream(Path.Combine(DataFolder, "weapons.meta"), System.IO.FileMode.Open, System.IO.FileAccess.Read);
                XmlTextReader xr = new XmlTextReader(fs);
                xr.XmlResolver = null;
                bool parsingWeapon = false;
                // Depth of the opening CWeaponInfo Item. Nested Item elements at other depths
                // neither start nor end a weapon.
                int startingDepth = 0;
                while (xr.Read())
                {
                    XmlNodeType nType = xr.NodeType;
                    // Matches both start and end tags named Item. The branch below tells them
                    // apart.
                    if (xr.Name == "Item")
                    {
                        if (nType != XmlNodeType.EndElement)
                        {
                            if (xr["type"] == "CWeaponInfo")
                            {
                                parsingWeapon = true;
                                startingDepth = xr.Depth;
                                currentWeapon = "";
                                MPWeaponAttributes = new Dictionary<String, float>();
                                SPWeaponAttributes = new Dictionary<String, float>();
                            }
                        }
                        else
                        {
                            // Only the end tag at the recorded depth closes the current weapon.
                            // The weapon is kept only if its name and attribute count pass the
                            // checks.
                            if (parsingWeapon && xr.Depth == startingDepth)
                            {
                                parsingWeapon = false;

                                if (ValidateWeaponName(currentWeapon))
                                {
                                    // Validation runs separately for each set, so a weapon can
                                    // appear in one set but not the other.
                                    if (ValidateWeaponData(MPWeaponAttributes))
                                        MPWeapons.Add(currentWeapon, MPWeaponAttributes);

                                    if (ValidateWeaponData(SPWeaponAttributes))
                                        SPWeapons.Add(currentWeapon, SPWeaponAttributes);
                                }
                            }
                        }
                    }
                    else if (parsingWeapon && (nType != XmlNodeType.EndElement && xr.NodeType == XmlNodeType.Element))
                    {
                        // Only the first Name element inside a weapon sets its name. Later Name
                        // elements fall through to the switch and are ignored.
                        if (xr.Name == "Name" && parsingWeapon && currentWeapon.Length == 0)
                        {
                            // Reads the element text and leaves the reader past its end tag.
                            currentWeapon = xr.ReadElementContentAsString();

                            // Prints the value from Hash.ComputeUint for the name, followed by the
                            // name, to the console as one comma-separated line.
                            Console.WriteLine(Hash.ComputeUint(currentWeapon) + "," + currentWeapon);
                        }
                        else
                        {
                            // Keys the same attribute elements at any depth inside the weapon. If
                            // an element repeats, the last value wins through AddWeaponAttribute.
                            switch (xr.Name)
                            {
                                case "ClipSize":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "ClipSize", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "AccurateModeAccuracyModifier":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "ScopedInModifier", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "RunAndGunAccuracyModifier":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "RunningModifier", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "AccuracySpread":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "Spread", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "RecoilErrorTime":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "RecoilTime", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "RecoilAccuracyMax":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "RecoilMax", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "RecoilRecoveryRate":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "RecoilRecovery", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "Damage":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "Damage", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "WeaponRange":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "MaxRange", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "DamageFallOffRangeMin":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "StartFalloffRange", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "DamageFallOffRangeMax":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "EndFalloffRange", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "DamageFallOffModifier":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "MinDamageModifier", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "TimeBetweenShots":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "ShotDelay", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "SpinUpTime":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "SpinUpTime", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "ReloadTimeSP":
                                    // Reload times are split: the SP element feeds only the SP map
                                    // and the MP element only the MP map, under the same key.
                                    AddWeaponAttribute(SPWeaponAttributes, "ReloadTime", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "ReloadTimeMP":
                                    AddWeaponAttribute(MPWeaponAttributes, "ReloadTime", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "BulletsInBatch":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "BulletCount", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "BatchSpread":
                                    AddWeaponAttribute(SPWeaponAttributes, MPWeaponAttributes, "BatchSpread", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                                case "NetworkPlayerDamageModifier":
                                    // This modifier exists only in the MP map, which is why MP
                                    // weapons can have one more key than SP ones.
                                    AddWeaponAttribute(MPWeaponAttributes, "DamageModifier", Convert.ToSingle(xr["value"], CultureInfo.InvariantCulture));
                                    break;
                            }
                        }
                    }
                }
                xr.Close();
                fs.Dispose();
            }
            else
            {
                MessageBox.Show("Could not load weapon data.\n\nPlease ensure you have latest on:\n" + Path.Combine(DataFolder, "weapons.meta"), "Error Loading Weapon Data");
            }
        }

        /// <summary>
        /// Upsert: overwrites an existing key instead of throwing as Dictionary.Add would.
        /// </summary>
        private void AddWeaponAttribute(Dictionary<String, float> weaponAttributes, String name, float value)
        {
            if (weaponAttributes.ContainsKey(name))
                weaponAttributes[name] = value;
            else
                weaponAttributes.Add(name, value);
        }

        /// <summary>
        /// Writes the same value into both the single player and multiplayer maps.
        /// </summary>
        private void AddWeaponAttribute(Dictionary<String, float> spWeaponAttributes, Dictionary<String, float> mpWeaponAttributes, String name, float value)
        {
            AddWeaponAttribute(spWeaponAttributes, name, value);
            AddWeaponAttribute(mpWeaponAttributes, name, value);
        }

        private bool ValidateWeaponName(String weaponName)
        {
            // Accepts names with the WEAPON_ prefix, except those containing either excluded
            // substring. An empty name, from a weapon with no Name element, is rejected.
            return weaponName.StartsWith("WEAPON_") && !weaponName.Contains("REMOTESNIPER") && !weaponName.Contains("STUNGUN");
        }

        /// <summary>
        /// Rejects a weapon whose map is null, whose Damage or ShotDelay is missing or not
        /// positive, or which has fewer than sixteen keys. The positive ShotDelay check matters
        /// because later code divides by firing length and time.
        /// </summary>
        private bool ValidateWeaponData(Dictionary<String, float> weaponAttributes)
        {
            if (weaponAttributes == null)
                return false;
            else if (!weaponAttributes.ContainsKey("Damage") || weaponAttributes["Damage"] <= 0)
                return false;
            else if (!weaponAttributes.ContainsKey("ShotDelay") || weaponAttributes["ShotDelay"] <= 0)
                return false;
            else if (weaponAttributes.Count < NUM_WEAPON_STATS)
                return false; /* NUM_WEAPON_STATS represents the total number of parsable fields in the weapons.meta file */
            return true;
        }

        /// <summary>
        /// Writes one CSV cell for the weapon at the given range, computing its recoil and then its
        /// patterns. DPS is total firing damage divided by firing length, rounded to one decimal.
        /// TTK is rounded to five decimals. An infinite or zero kill time leaves the cell empty.
        /// Invariant culture keeps the decimal point stable in the CSV.
        /// </summary>
        private void OutputWeaponData(Weapon weapon, float range, OutputMode outputMode)
        {
            WeaponRecoil recoil = weapon.GetRecoil(range);
            WeaponPatterns patterns = weapon.GetWeaponPatterns(recoil, range);

            if (Output != null)
            {
                if (outputMode == WeaponStatsViewer.OutputMode.DamagePerSecond)
                    Output.Write(Math.Round((patterns.Firing.Damage / patterns.Firing.Length), 1).ToString(CultureInfo.InvariantCulture));
                else if (outputMode == WeaponStatsViewer.OutputMode.TimeToKill)
                {
                    if (Single.IsInfinity(patterns.Kill.Length) || patterns.Kill.Length == 0)
                        Output.Write("");
                    else
                        Output.Write(Math.Round(patterns.Kill.Length, 5).ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        #endregion I/O

        #region Drawing

        /// <summary>
        /// Draws time-to-kill against range as a filled polygon. There are 600 samples, one per
        /// pixel column, each 100/600 ≈ 0.167 range units apart. Two extra points at (100, 0) and
        /// (0, 0) close the shape along the baseline. The weapon's name and colour go into the
        /// legend below the grid.
        /// </summary>
        private void PlotWeaponTTK(Weapon weapon, int index)
        {
            int gridSegmentCount = GridWidth;
            float unitsPerGridSegment = (float)GridWidthScale / gridSegmentCount;
            Point[] patterns = new Point[gridSegmentCount + 2];
            bool prevPointValid = false;
            bool pointsInvalid = false;
            for (int x = 0; x < gridSegmentCount; x++)
            {
                // The small offset keeps the first sample off exactly zero, which the inline note
                // ties to NaN results.
                float loc = x * unitsPerGridSegment + 0.001f; // Prevent NaN
                if (!pointsInvalid)
                {
                    WeaponRecoil ttkRecoil = weapon.GetRecoil(loc);
                    WeaponPatterns ttkPattern = weapon.GetWeaponPatterns(ttkRecoil, loc);
                    if (Single.IsInfinity(ttkPattern.Kill.Length) || Single.IsNaN(ttkPattern.Kill.Length))
                    {
                        // An infinite or NaN kill time before any valid sample is just drawn at
                        // zero. The first failure after a valid sample latches pointsInvalid. From
                        // then on every remaining sample sits on the baseline without further
                        // computation.
                        pointsInvalid = prevPointValid;
                        patterns[x] = GetAdjustedGridPosition(loc, 0);
                    }
                    else
                    {
                        prevPointValid = true;
                        patterns[x] = GetAdjustedGridPosition(loc, ttkPattern.Kill.Length * TTKMultiplier);
                        // A zero kill time is raised two pixels so it stays visible above the
                        // baseline.
                        if (ttkPattern.Kill.Length == 0)
                            patterns[x].Y -= 2;
                    }
                }
                else
                {
                    patterns[x] = GetAdjustedGridPosition(loc, 0);
                }
            }

            // Softens each step between runs of equal pixel height. Up to five points on each side
            // of the step are rewritten along MathHelper.SmoothStep between the two heights.
            // Example: heights 100 at 0–9, 80 at 10–19, and 60 from 20. At j = 20, indices 5–9
            // take t = 0.1–0.5 and indices 10–14 take t = 0.6–1.0. The first run gives at most
            // nine left points.
            if (SmoothBars)
            {
                int groupLength = 0;
                int groupLength2 = 0;
                bool lastBarMerged = false;
                // j runs to 600 inclusive, so the final run is closed as if a step followed it.
                for (int j = 1; j <= gridSegmentCount; ++j)
                {
                    if (j < gridSegmentCount && patterns[j - 1].Y == patterns[j].Y)
                    {
                        // The first run counts equal neighbour pairs into groupLength. After the
                        // first step, each run counts its points into groupLength2, which starts
                        // at 1.
                        if (lastBarMerged)
                            groupLength2++;
                        else
                            groupLength++;
                    }
                    else
                    {
                        if (lastBarMerged)
                        {
                            int stepsToLeft = Math.Min(5, groupLength);
                            int stepsToRight = Math.Min(5, groupLength2);

                            // j − groupLength2 is the first index of the run that just ended.
                            // groupEnd steps back into the previous run, and groupStart is the
                            // last point of the right-hand stretch to rewrite.
                            int groupEnd = j - groupLength2 - stepsToLeft;
                            int groupStart = j - groupLength2 + stepsToRight - 1;

                            // Both heights are read before any point is rewritten. With no left
                            // points, the height just before the run is used.
                            float startHeight = stepsToLeft > 0 ? patterns[groupEnd].Y : patterns[groupEnd - 1].Y;
                            float endHeight = patterns[groupStart].Y;
                            
                            // Smooth left steps
                            for (int k = 0; k < stepsToLeft; k++)
                            {
                                patterns[groupEnd + k].Y = (int)Math.Floor(MathHelper.SmoothStep(startHeight, endHeight, 0.5f * ((float)(k + 1) / stepsToLeft)));
                            }

                            // Smooth right steps
                            for (int k = 0; k < stepsToRight; k++)
                            {
                                patterns[groupStart - stepsToRight + k + 1].Y = (int)Math.Floor(MathHelper.SmoothStep(startHeight, endHeight, 0.5f * ((float)(k + 1) / stepsToRight) + 0.5f));
                            }

                            // The part of this run not used by the right-hand smoothing becomes
                            // the left budget for the next step. This stops a short run from being
                            // rewritten from both sides.
                            groupLength = groupLength2 - stepsToRight;
                        }
                        
                        lastBarMerged = true;
                        groupLength2 = 1;
                    }
                }
            }

            patterns[gridSegmentCount] = GetAdjustedGridPosition(100, 0);
            patterns[gridSegmentCount + 1] = GetAdjustedGridPosition(0, 0);

            // The gradient runs from the closing point at range 100 back to the origin, from 10 to
            // 25 alpha.
            Pen pen = new Pen(WeaponColors[index % WeaponColors.Length], 1);
            Brush fill = new LinearGradientBrush(patterns[gridSegmentCount], patterns[gridSegmentCount + 1], Color.FromArgb(10, WeaponColors[index % WeaponColors.Length]), Color.FromArgb(25, WeaponColors[index % WeaponColors.Length]));

            OffScreenGraphics.SetClip(GridBorder);
            OffScreenGraphics.FillPolygon(fill, patterns);
            OffScreenGraphics.DrawPolygon(pen, patterns);
            OffScreenGraphics.ResetClip();

            // Legend position: five rows of 20 pixels per column, with columns 250 pixels apart.
            // Index 7 lands in column 1, row 2, at x = 280 and y = 290.
            int x0 = GridXPos + (index / WeaponsPerColumn) * 250;
            int y0 = (GridYPos + GridHeight + BlockHeight + 10) + (index % WeaponsPerColumn) * BlockHeight;
            TextContainer = new Rectangle(x0 + BlockWidth, y0 - 15, GridSegmentWidth, BlockHeight + 10);
            TextFormat.Alignment = StringAlignment.Near;
            TextFormat.LineAlignment = StringAlignment.Center;
            OffScreenGraphics.DrawLine(pen, x0, y0, (x0 + BlockWidth - 10), y0);
            OffScreenGraphics.DrawString(weapon.Name, TextFont, Brushes.Text, TextContainer, TextFormat);
        }

        /// <summary>
        /// Draws the damage-over-range profile as a six-point polygon: flat until falloff starts, a
        /// slope to falloff end, flat to max range, then down to the baseline and back to the
        /// origin. Per-clip mode multiplies both damage levels by ClipSize × 0.1. Damage 30 with a
        /// clip of 30 plots at 90.
        /// </summary>
        private void PlotWeaponDamage(Weapon weapon, int index)
        {
            float falloffStart = weapon.GetStat("StartFalloffRange");
            float falloffEnd = weapon.GetStat("EndFalloffRange");
            float max = weapon.GetStat("MaxRange");

            float damageAtZero = weapon.GetDamage(0);
            float damageAtEnd = weapon.GetDamage(max);

            // If max range is shorter than the falloff end, the slope is cut off at max range.
            // This keeps the polygon from extending past max range.
            if (max < falloffEnd)
            {
                damageAtEnd = weapon.GetDamage(max);
                falloffEnd = max;
            }

            if (SelectedDisplayMode == WeaponStatsViewer.DisplayMode.DamagePerClip)
            {
                damageAtZero = damageAtZero * weapon.GetStat("ClipSize") * PerClipMultiplier;
                damageAtEnd = damageAtEnd * weapon.GetStat("ClipSize") * PerClipMultiplier;
            }

            Pen pen = new Pen(WeaponColors[index % WeaponColors.Length], 1);
            Point[] patterns = new Point[6];

            // Point1 -> FullDamage @ 0m
            patterns[0] = GetAdjustedGridPosition(0, damageAtZero);
            // Point2 -> FullDamage @ FalloffStart
            patterns[1] = GetAdjustedGridPosition(falloffStart, damageAtZero);
            // Point3 -> PartialDamage @ FalloffEnd
            patterns[2] = GetAdjustedGridPosition(falloffEnd, damageAtEnd);
            // Point4 -> PartialDamage @ MaxRange
            patterns[3] = GetAdjustedGridPosition(max, damageAtEnd);
            // Point5 -> No Damage @ Max Range
            patterns[4] = GetAdjustedGridPosition(max, 0);
            // Point6 -> No Damage @ 0m
            patterns[5] = GetAdjustedGridPosition(0, 0);

            Brush fill = new LinearGradientBrush(patterns[0], patterns[5], Color.FromArgb(10, WeaponColors[index % WeaponColors.Length]), Color.FromArgb(25, WeaponColors[index % WeaponColors.Length]));

            OffScreenGraphics.SetClip(GridBorder);
            OffScreenGraphics.FillPolygon(fill, patterns);
            OffScreenGraphics.DrawPolygon(pen, patterns);
            OffScreenGraphics.ResetClip();

            int x0 = GridXPos + (index / WeaponsPerColumn) * 250;
            int y0 = (GridYPos + GridHeight + BlockHeight + 10) + (index % WeaponsPerColumn) * BlockHeight;
            TextContainer = new Rectangle(x0 + BlockWidth, y0 - 15, GridSegmentWidth, BlockHeight + 10);
            TextFormat.Alignment = StringAlignment.Near;
            TextFormat.LineAlignment = StringAlignment.Center;
            OffScreenGraphics.DrawLine(pen, x0, y0, (x0 + BlockWidth - 10), y0);
            OffScreenGraphics.DrawString(weapon.Name, TextFont, Brushes.Text, TextContainer, TextFormat);
        }

        /// <summary>
        /// Draws one accuracy panel for each of the first three checked weapons; further weapons
        /// are skipped. Each panel shows a scaled target, a dashed ring for the maximum recoil
        /// spread, one ring per shot until recoil peaks or the clip runs out, and summary text.
        /// Every size is divided by √distance × zoom, so at 25 m and zoom 1 the divisor is 5.
        /// </summary>
        private void PlotWeaponAccuracy(Weapon weapon, int index)
        {
            if (index > 2)
                return;

            WeaponRecoil recoil = weapon.GetRecoil(GridDistance);
            WeaponPatterns pattern = weapon.GetWeaponPatterns(recoil, GridDistance);

            // Compute some meta-data we'll want to use later
            float maxBullets = Math.Min(recoil.ShotsToMax, weapon.GetStat("ClipSize"));
            float bulletDelay = weapon.GetStat("ShotDelay");

            // Do some math to determine some scaling factors
            float distanceScale = (float)Math.Sqrt(GridDistance) * GridZoom;

            // Figure out where to plot the gun pattern (targets for now)
            Point origin = new Point((int)(GridXPos + GridSegmentWidth * (index + 0.5f)), (GridYPos + 100));
            Rectangle panel = new Rectangle(GridXPos + (GridSegmentWidth * index), GridYPos, GridSegmentWidth, GridHeight);

            // Scale our numbers accordingly
            float baseScale = 200f * (recoil.Base / distanceScale);
            float maxScale = 200f * (recoil.Max / distanceScale);
            float offset = maxScale / 2;

            // At 25 m and zoom 1 the target is 200 × 0.55 / 5 = 22 pixels wide and 200 × 1.82 / 5
            // = 72.8 tall. Its top sits a third of its height above the centre.
            float bodyScale = 200f * (0.55f / distanceScale);
            float headScale = 200f * (1.82f / distanceScale);
            
            // Plot the target
            OffScreenGraphics.SetClip(panel);
            OffScreenGraphics.DrawImage(TargetBitmap, origin.X - bodyScale / 2, origin.Y - headScale / 3, bodyScale, headScale);

            Pen recoilPen = new Pen(WeaponColors[index % WeaponColors.Length], 1);
            recoilPen.DashStyle = DashStyle.Dash;

            // Draw our max recoil radius
            OffScreenGraphics.SetClip(panel);
            OffScreenGraphics.DrawEllipse(recoilPen, origin.X - offset, origin.Y - offset, maxScale, maxScale);

            // Plot each bullet
            for (int i = 0; i < maxBullets; i++)
            {
                // Samples accuracy at each shot's firing time, i × ShotDelay. The ring's diameter
                // grows from the base spread by the lost accuracy times the max spread, with a
                // floor of 1 pixel.
                WeaponAccuracy accuracy = weapon.GetAccuracy(i * bulletDelay);

                offset = Math.Max(1, baseScale + (1 - accuracy.AccuracyMin) * maxScale);

                // Later shots fade, from 255 opacity for the first shot toward 0. A ring narrower
                // than three quarters of the target height gains 128 opacity, capped at 255.
                int o = 255 - (int)((i / maxBullets) * 255f);
                if (offset < (headScale * 0.75f))
                {
                    o = Math.Min(255, (o + 128));
                }
                OffScreenGraphics.SetClip(panel);
                OffScreenGraphics.DrawEllipse(new Pen(Color.FromArgb(o, recoilPen.Color)), origin.X - offset / 2, origin.Y - offset / 2, offset, offset);
            }
            
            OffScreenGraphics.ResetClip();

            // Write out some text
            int x0 = GridXPos + index * GridSegmentWidth + 5;
            // The text block starts just below the grid at a fixed y, in the same column as the
            // panel. Lines are 15 pixels apart.
            int y0 = 225;
            TextContainer = new Rectangle(x0 + 5, y0 + 5, 190, 30);

            recoilPen.DashStyle = DashStyle.Solid;
            OffScreenGraphics.DrawLine(recoilPen, x0 + 5, y0 + 20, x0 + 175, y0 + 20);
            OffScreenGraphics.DrawString(weapon.Name, TextFont, Brushes.Text, x0 + 5, y0 + 5);
            OffScreenGraphics.DrawString("Accuracy: " + Math.Round(recoil.Base, 3) + "m - " + Math.Round(recoil.Max, 3) + "m", TextFont, Brushes.Text, x0 + 5, y0 + 25);
            // Shotguns show the pattern's firing damage. Other weapons show single-shot damage at
            // the current distance.
            if (weapon.IsShotgun())
                OffScreenGraphics.DrawString("Damage Per Shot: " + Math.Floor(pattern.Firing.Damage) + " @ " + Math.Round(weapon.GetStat("ShotDelay"), 2) + "s", TextFont, Brushes.Text, x0 + 5, y0 + 40);
            else
                OffScreenGraphics.DrawString("Damage Per Shot: " + Math.Floor(weapon.GetDamage(GridDistance)) + " @ " + Math.Round(weapon.GetStat("ShotDelay"), 2) + "s", TextFont, Brushes.Text, x0 + 5, y0 + 40);

            OffScreenGraphics.DrawString("Accurate Pattern: " + Math.Round(pattern.Firing.Bursts, 1) + "x" + pattern.Firing.Shots + " in " + Math.Round(pattern.Firing.Length, 2) + "s", TextFont, Brushes.Text, x0 + 5, y0 + 55);
            OffScreenGraphics.DrawString(Math.Round(pattern.Firing.Damage) + " damage total @ " + Math.Round(pattern.Firing.Damage / pattern.Firing.Length, 1) + "dps", TextFont, Brushes.Text, x0 + 5, y0 + 70);
            OffScreenGraphics.DrawString("Time to Kill: " + Math.Round(pattern.Kill.Length, 2) + "s with " + Math.Ceiling(pattern.Kill.Shots) + " shots", TextFont, Brushes.Text, x0 + 5, y0 + 85);

            // Draw shot number
            if (recoil.AccurateShots >= 10)
                OffScreenGraphics.DrawString(recoil.AccurateShots.ToString(), MediumFont, Brushes.Fill, origin.X - 7, origin.Y - 6);
            else if (recoil.AccurateShots > 0)
                OffScreenGraphics.DrawString(recoil.AccurateShots.ToString(), MediumFont, Brushes.Fill, origin.X - 4, origin.Y - 6);
        }

        /// <summary>
        /// Draws one horizontal bar per weapon for the first seven weapons, matching the seven
        /// colours. Bar length is 600 × depth / 10 pixels. Bar y is 20 + (index + 1) × 20, so index
        /// 0 is at 40. A depth of zero or less draws nothing, not even the name.
        /// </summary>
        private void PlotWeaponPenetration(Weapon weapon, int index)
        {
            if (index > 6)
                return;

            Pen pen = new Pen(WeaponColors[index % WeaponColors.Length], 5);
            float pene = weapon.GetStat("PenetrationDepth");
            float baseHeight = TTKMultiplier;
            float yLoc = ((index + 1) * baseHeight);
            float xLoc = GridWidth * (pene / PenetrationMultiplier);

            if (pene > 0)
            {
                OffScreenGraphics.SetClip(GridBorder);
                Brush fill = new LinearGradientBrush(
                    new Point(GridXPos, GridYPos),
                    new Point(GridXPos + (int)xLoc, GridYPos),
                    Color.FromArgb(150, pen.Color),
                    Color.FromArgb(255, pen.Color));
                OffScreenGraphics.DrawLine(new Pen(fill, 5), GridXPos, baseHeight + yLoc, GridXPos + xLoc, baseHeight + yLoc);
                OffScreenGraphics.DrawString(weapon.Name.Replace("_", " "), MediumFont, Brushes.Text, GridXPos + 2, baseHeight + yLoc - 12);
                OffScreenGraphics.ResetClip();
            }
        }

        private void PlotMaterials()
        {
            Dictionary<String, List<float>> list = new Dictionary<String, List<float>>();

            // Strip out list
            foreach (KeyValuePair<String, Dictionary<String, String>> material in Materials)
            {
                if (list.ContainsKey(material.Value["Category"]))
                {
                    // The penetration text is parsed with Convert.ToSingle without a culture
                    // argument, so it follows the current culture.
                    if (!list[material.Value["Category"]].Contains(Convert.ToSingle(material.Value["Penetration"])))
                    {
                        list[material.Value["Category"]].Add(Convert.ToSingle(material.Value["Penetration"]));
                    }
                }
                else
                {
                    list.Add(material.Value["Category"], new List<float>());
                    list[material.Value["Category"]].Add(Convert.ToSingle(material.Value["Penetration"]));
                }
            }
            
            bool used = false;
            int i = 0;
            int offset = -3;
            int lengthToBreak = offset;
            int maxLength = 0;
            
            OffScreenGraphics.SetClip(GridBorder);
            foreach (KeyValuePair<String, List<float>> entry in list)
            {
                used = false;
                maxLength = 0;
                lengthToBreak = offset;
                entry.Value.Sort();
                entry.Value.Reverse();
                for (int j = 0; j < entry.Value.Count; j++)
                {
                    if (entry.Value[j] > 0)
                    {
                        Color color = Color.Transparent;
                        int length = (int)(GridWidth * (entry.Value[j] / PenetrationMultiplier));

                        switch (entry.Key)
                        {
                            case "MANMADE":
                                color = Color.LightBlue;
                                break;
                            case "VEGETATION":
                                color = Color.Green;
                                break;
                            case "WOODS":
                                color = Color.BurlyWood;
                                break;
                            case "METALS":
                                color = Color.Silver;
                                break;
                            case "BODY_PARTS":
                                color = Color.Tomato;
                                break;
                        }

                        if (color != Color.Transparent)
                        {
                            Brush fill = new LinearGradientBrush(
                                new Point(GridXPos, GridYPos),
                                new Point(GridXPos + length, GridYPos),
                                Color.FromArgb(150, color),
                                Color.FromArgb(255, color));
                            Brush lineFill = new LinearGradientBrush(
                                new Point(GridXPos, GridYPos),
                                new Point(GridXPos, (GridYPos + GridHeight) + offset),
                                Color.FromArgb(50, color),
                                Color.FromArgb(150, color));

                            Pen linePen = new Pen(lineFill);
                            linePen.DashStyle = DashStyle.Dash;

                            OffScreenGraphics.DrawLine(
                                new Pen(fill),
                                GridXPos,
                                (GridYPos + GridHeight) + offset,
                                GridXPos + length,
                                (GridYPos + GridHeight) + offset);

                            OffScreenGraphics.DrawLine(
                                linePen,
                                GridXPos + length,
                                GridYPos,
                                GridXPos + length,
                                (GridYPos + GridHeight) + offset);

                            if (length > maxLength)
                                maxLength = length;

                            offset -= 2;

                            // Adds one legend entry per category, on its first drawn value,
                            // stacked 10 pixels apart right of centre below the grid. The clip is
                            // lifted for the legend because it lies outside GridBorder, then
                            // restored.
                            if (!used)
                            {
                                int x = GridXPos + GridWidth - 50;
                                int y = GridYPos + GridHeight + 20 + (i * 10);

                                OffScreenGraphics.ResetClip();
                                OffScreenGraphics.DrawString(entry.Key, SmallFont, Brushes.Text, x, y);
                                OffScreenGraphics.DrawLine(new Pen(color), x - 2, y + 3, x - 50, y + 3);
                                OffScreenGraphics.SetClip(GridBorder);
                                used = true;
                                i++;
                            }
                        }
                    }
                }
            }
            OffScreenGraphics.ResetClip();
        }

        /// <summary>
        /// Draws one table row of raw stats per weapon, 14 pixels apart, with the first row at y =
        /// 39. Header labels are drawn only with the first weapon. Column rectangles start at x =
        /// 150 and chain left to right using the widths from the switch. Twelve are built, but only
        /// the first eight are used.
        /// </summary>
        private void PlotWeaponStats(Weapon weapon, int index)
        {
            Pen pen = new Pen(WeaponColors[index % WeaponColors.Length], 1);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            
            int yLbl = 25 + (14 * (index + 1));
            int yHead = 25;
            Rectangle[] rows = new Rectangle[12];
            Rectangle[] headers = new Rectangle[12];

            for (int i = 0; i < 12; i++)
            {
                if (i == 0)
                    rows[i].X = 150;
                else
                    rows[i].X = rows[i - 1].X + rows[i - 1].Width;

                switch (i)
                {
                    case 0:
                        rows[i].Width = 110;
                        break;
                    case 1:
                        rows[i].Width = 30;
                        break;
                    case 2:
                        rows[i].Width = 50;
                        break;
                    case 3:
                        rows[i].Width = 70;
                        break;
                    case 5:
                        rows[i].Width = 50;
                        break;
                    case 6:
                        rows[i].Width = 90;
                        break;
                    default:
                        rows[i].Width = 40;
                        break;
                }

                rows[i].Y = yLbl;
                rows[i].Height = 14;
                // Headers reuse each column's x and width, moved up to the header line.
                headers[i] = rows[i];
                headers[i].Y = yHead;
            }

            if (index == 0)
            {
                OffScreenGraphics.DrawString("Name", HeaderFont, Brushes.BlackText, 35, yHead);
                OffScreenGraphics.DrawString("Delay", HeaderFont, Brushes.BlackText, headers[0], format);
                OffScreenGraphics.DrawString("Clip", HeaderFont, Brushes.BlackText, headers[1], format);
                OffScreenGraphics.DrawString("Damage", HeaderFont, Brushes.BlackText, headers[2], format);
                OffScreenGraphics.DrawString("Recoil", HeaderFont, Brushes.BlackText, headers[3], format);
                OffScreenGraphics.DrawString("Time", HeaderFont, Brushes.BlackText, headers[4], format);
                OffScreenGraphics.DrawString("Spread", HeaderFont, Brushes.BlackText, headers[5], format);
                OffScreenGraphics.DrawString("Falloff", HeaderFont, Brushes.BlackText, headers[6], format);
                OffScreenGraphics.DrawString("Bullets", HeaderFont, Brushes.BlackText, headers[7], format);
            }

            OffScreenGraphics.DrawLine(pen, 35, yLbl + 12, (GridXPos + GridWidth) - 5, yLbl + 12);
            // Strips everything up to and including the first underscore, so WEAPON_PISTOL shows
            // as PISTOL. A name with no underscore is shown whole, because IndexOf returns −1.
            OffScreenGraphics.DrawString(weapon.Name.Substring(weapon.Name.IndexOf("_") + 1), TextFont, Brushes.BlackText, 35, yLbl);
            // Shows the current shot delay, the GetBaseStat value for ShotDelay, and the AnimRate
            // stat.
            OffScreenGraphics.DrawString(String.Format("{0:0.000} ({1:0.00}/{2:0.00})", weapon.GetStat("ShotDelay"), weapon.GetBaseStat("ShotDelay"), weapon.GetStat("AnimRate")), TextFont, Brushes.BlackText, rows[0], format);
            OffScreenGraphics.DrawString(weapon.GetStat("ClipSize").ToString(), TextFont, Brushes.BlackText, rows[1], format);
            OffScreenGraphics.DrawString(weapon.GetStat("Damage").ToString(), TextFont, Brushes.BlackText, rows[2], format);
            // The recoil values are formatted as percentages, so 0.5 shows as 50%.
            OffScreenGraphics.DrawString(String.Format("{0:0%} - {1:0%}", weapon.GetStat("RecoilMax"), weapon.GetStat("RecoilMin")), TextFont, Brushes.BlackText, rows[3], format);
            OffScreenGraphics.DrawString(String.Format("{0:0.00}", weapon.GetStat("RecoilTime")), TextFont, Brushes.BlackText, rows[4], format);
            OffScreenGraphics.DrawString(String.Format("{0:0.00}", weapon.GetStat("Spread")), TextFont, Brushes.BlackText, rows[5], format);
            OffScreenGraphics.DrawString(String.Format("{0:0.00}m - {1:0.00}m", weapon.GetStat("StartFalloffRange"), weapon.GetStat("EndFalloffRange")), TextFont, Brushes.BlackText, rows[6], format);
            OffScreenGraphics.DrawString(String.Format("{0:0}", weapon.GetStat("BulletCount")), TextFont, Brushes.BlackText, rows[7], format);
        }

        /// <summary>
        /// Redraws the whole chart for the current mode on the off-screen bitmap, then copies it to
        /// the active tab. The order is: background and grid fill, mode-specific grid lines and
        /// labels, the material overlay, one plot per checked weapon, the outline drawn last so
        /// plots stay under it, and finally the blit.
        /// </summary>
        private void PaintGraphics()
        {
            OffScreenGraphics.Clear(Color.White);
            OffScreenGraphics.FillRectangle(Brushes.Background, 0, 0, OffScreenBitmap.Width, OffScreenBitmap.Height);
            OffScreenGraphics.FillRectangle(Brushes.Fill, GridBorder);
            OffScreenGraphics.FillRectangle(Brushes.GridBackground, GridBorder);
            // Whitens the top 50 pixels of the grid (200 × 0.25).
            OffScreenGraphics.FillRectangle(Brushes.Fill, GridBorder.X, GridBorder.Y, GridBorder.Width, (int)(GridBorder.Height * (GridHeightScrollMax - 1)));
            
            TextFormat.Alignment = StringAlignment.Center;
            TextFormat.LineAlignment = StringAlignment.Center;
            switch (SelectedDisplayMode)
            {
                case DisplayMode.Stats:
                    break;
                case DisplayMode.Accuracy:
                    int spreadingGridHeight = GridHeight / GridYSteps;

                    // Vertical grid lines
                    for (int i = 0; (i * spreadingGridHeight) <= GridWidth; i++)
                    {
                        OffScreenGraphics.DrawLine(Pens.Grid, GridXPos + spreadingGridHeight * i, GridYPos, GridXPos + spreadingGridHeight * i, GridYPos + GridHeight);
                    }
                    break;
                default:
                    // The major line step in data units grows with GridZoom, so lines stay 60
                    // pixels apart on screen and only the labels change. At zoom 0.5 the labels
                    // read 0, 5, 10. Lines that land outside the grid after dragging are skipped.
                    float lengthOfSegment = PenetrationMultiplier * GridZoom;
                    // Vertical grid MAJOR
                    for (int i = 0; i <= BlockWidth; i++)
                    {
                        Point p = GetAdjustedGridPosition(i * lengthOfSegment, 0);

                        if (p.X >= GridXPos && p.X <= GridXPos + GridWidth)
                        {
                            if (SelectedDisplayMode != DisplayMode.Penetration)
                                OffScreenGraphics.DrawLine(Pens.Grid, p.X, GridYPos, p.X, GridYPos + GridHeight);

                            TextContainer = new Rectangle(p.X - BlockWidth, GridYPos + GridHeight, BlockWidth * 2, BlockHeight);

                            OffScreenGraphics.DrawString(Math.Round(i * lengthOfSegment).ToString(), TextFont, Brushes.Text, TextContainer, TextFormat);
                        }

                        // Vertical grid minor lines
                        if (SelectedDisplayMode != DisplayMode.Penetration)
                            if (p.X - GridXPos >= GridXPos && p.X - GridXPos <= GridXPos + GridWidth)
                                OffScreenGraphics.DrawLine(Pens.GridMinor, p.X - GridXPos, GridYPos, p.X - GridXPos, GridYPos + GridHeight);
                    }
                    break;
            }
            
            if (SelectedDisplayMode != DisplayMode.Penetration && SelectedDisplayMode != DisplayMode.Stats)
            {
                switch (SelectedDisplayMode)
                {
                    case DisplayMode.Accuracy:
                        int spreadingGridHeight = GridHeight / GridYSteps;

                        // Horizontal grid lines
                        for (int i = 0; (i * spreadingGridHeight) <= GridHeight; i++)
                        {
                            OffScreenGraphics.DrawLine(Pens.Grid, GridXPos, GridYPos + spreadingGridHeight * i, GridXPos + GridWidth, GridYPos + spreadingGridHeight * i);
                        }
                        break;
                    default:
                        float lengthOfSegment = PenetrationMultiplier * GridZoom;
                        float lengthofLabel = 1f;

                        // Horizontal grid label
                        for (int i = 0; i <= GridHeightScale * (GridHeightScrollMax - 1); i++)
                        {
                            Point p = GetAdjustedGridPosition(0, i * lengthOfSegment);

                            if (p.Y >= GridYPos && p.Y <= GridYPos + GridHeight)
                            {
                                OffScreenGraphics.DrawLine(Pens.Grid, GridXPos, p.Y, GridXPos + GridWidth, p.Y);

                                // Converts plot units back to real values for the label. In TTK
                                // mode the first line reads 10 / 20 = 0.5 s. In per-clip mode it
                                // reads 10 / 0.1 = 100 damage.
                                switch (SelectedDisplayMode)
                                {
                                    case DisplayMode.DamagePerClip:
                                        lengthofLabel = PerClipMultiplier;
                                        break;
                                    case DisplayMode.TTK:
                                        lengthofLabel = TTKMultiplier;
                                        break;
                                    default:
                                        break;
                                }

                                String label = "";
                                // TTK labels keep two decimals below 10 s and one decimal from 10
                                // s up. Other modes round to whole numbers.
                                if (SelectedDisplayMode == DisplayMode.TTK)
                                    if ((i * lengthOfSegment) / lengthofLabel >= PenetrationMultiplier)
                                        label = Math.Round((i * lengthOfSegment) / lengthofLabel, 1).ToString();
                                    else
                                        label = Math.Round((i * lengthOfSegment) / lengthofLabel, 2).ToString();
                                else
                                    label = Math.Round((i * lengthOfSegment) / lengthofLabel).ToString();

                                TextContainer = new Rectangle(0, p.Y - BlockHeight, GridXPos, BlockHeight * 2);
                                OffScreenGraphics.DrawString(label, TextFont, Brushes.Text, TextContainer, TextFormat);
                            }
                        }
                        break;
                }
            }

            if (SelectedDisplayMode == WeaponStatsViewer.DisplayMode.Penetration)
                PlotMaterials();

            if (weaponListBox.CheckedItems.Count > 0)
            {
                // Plot the samples
                for (int i = 0; i <= (weaponListBox.CheckedItems.Count - 1); i++)
                {
                    // A fresh Weapon is built for every checked name on each repaint. It reads the
                    // active weapon set, AccuracyMods and the current Settings.
                    Weapon weapon = new Weapon(weaponListBox.CheckedItems[i].ToString(), Weapons, AccuracyMods, Settings);

                    switch (SelectedDisplayMode)
                    {
                        case DisplayMode.Accuracy:
                            PlotWeaponAccuracy(weapon, i);
                            break;
                        case DisplayMode.Penetration:
                            PlotWeaponPenetration(weapon, i);
                            break;
                        case DisplayMode.Stats:
                            PlotWeaponStats(weapon, i);
                            break;
                        case DisplayMode.TTK:
                            PlotWeaponTTK(weapon, i);
                            break;
                        default:
                            PlotWeaponDamage(weapon, i);
                            break;
                    }
                }
            }

            OffScreenGraphics.DrawRectangle(Pens.Outline, GridBorder);
            
            // Draw some perfect dividers in accuracy mode
            if (SelectedDisplayMode == DisplayMode.Accuracy)
            {
                // Black dividers at x = 230 and 430 split the three accuracy panels.
                OffScreenGraphics.DrawLine(Pens.Outline, GridXPos + GridSegmentWidth, GridYPos, GridXPos + GridSegmentWidth, GridYPos + GridHeight);
                OffScreenGraphics.DrawLine(Pens.Outline, GridXPos + 2 * GridSegmentWidth, GridYPos, GridXPos + 2 * GridSegmentWidth, GridYPos + GridHeight);
            }

            // The bitmap is copied straight onto the tab's Graphics, without going through the
            // tab's own paint buffer.
            switch (SelectedDisplayMode)
            {
                case DisplayMode.TTK:
                    PerSecondGraphics.DrawImage(OffScreenBitmap, 0, 0);
                    break;
                case DisplayMode.DamagePerClip:
                    PerClipGraphics.DrawImage(OffScreenBitmap, 0, 0);
                    break;
                case DisplayMode.Accuracy:
                    AccuracyGraphics.DrawImage(OffScreenBitmap, 0, 0);
                    break;
                case DisplayMode.Penetration:
                    PenetrationGraphics.DrawImage(OffScreenBitmap, 0, 0);
                    break;
                case DisplayMode.Stats:
                    StatsGraphics.DrawImage(OffScreenBitmap, 0, 0);
                    break;
                default:
                    PerShotGraphics.DrawImage(OffScreenBitmap, 0, 0);
                    break;
            }
        }

        /// <summary>
        /// Rebinds the list to the sorted names of the active weapon set and re-checks names that
        /// were checked before and still exist. Rebinding the DataSource clears the check marks,
        /// which is why the names are saved first. Each re-check raises ItemCheck, which queues a
        /// repaint.
        /// </summary>
        private void PopulateWeaponList()
        {
            List<String> weaponNames = new List<String>();
            List<String> selectedNames = new List<String>();
            foreach (object o in weaponListBox.CheckedItems)
            {
                selectedNames.Add(o.ToString());
            }
            weaponNames.AddRange(Weapons.Keys);
            weaponNames.Sort();
            weaponListBox.DataSource = weaponNames;

            // Now check all the boxes
            for (int i = 0; i < weaponListBox.Items.Count; i++)
            {
                weaponListBox.SetItemChecked(i, selectedNames.Contains(weaponListBox.Items[i].ToString()));
            }
        }
        #endregion Drawing
        #region Event Handlers
        /// <summary>
        /// Order matters here. The surfaces and the bitmap must exist before anything paints. The
        /// weapon file must be parsed before the animation pass. Setting modeSelect last raises its
        /// handler, which picks the weapon set and paints the first chart. The bitmap takes the
        /// designed tab size, 652 × 353.
        /// </summary>
        private void WeaponStatsViewer_Load(object sender, EventArgs e)
        {
            PerShotGraphics = perShotTab.CreateGraphics();
            PerSecondGraphics = perSecondTab.CreateGraphics();
            PerClipGraphics = perClipTab.CreateGraphics();
            AccuracyGraphics = accuracyTab.CreateGraphics();
            StatsGraphics = statsTab.CreateGraphics();

            OffScreenBitmap = new Bitmap(perShotTab.Width, perShotTab.Height);
            OffScreenGraphics = Graphics.FromImage(OffScreenBitmap);
            OffScreenGraphics.CompositingQuality = CompositingQuality.HighQuality;
            OffScreenGraphics.SmoothingMode = SmoothingMode.HighQuality;

            TargetBitmap.MakeTransparent(Color.White);

            ParseWeaponXML();
            ParseAccuracyXML();
            ParseAnimationXML();
            
            modeSelect.SelectedIndex = 0;
            // The last entry sets Settings.Health to 115 + 5 × 15 = 190 through its handler.
            levelSelect.SelectedIndex = 5;
        }

        /// <summary>
        /// Each wheel notch changes the zoom percentage by 10. Notches less than 0.2 s apart (ticks
        /// are 100 ns, so 1e7 per second) change it by 20. e.Delta / 120 is integer division, so a
        /// partial notch below 120 changes nothing. The result is clamped to the control's 80–500
        /// range. Changing gridZoom.Value raises gridZoom_ValueChanged, which repaints.
        /// </summary>
        private void WeaponStatsViewer_MouseWheel(object sender, MouseEventArgs e)
        {
            int increment = 10;
            double diff = -((PrevZoomTime - DateTime.Now.Ticks) / 1e7);

            if (diff < 0.2)
                increment = GridWidthScale / 5;

            gridZoom.Value = Math.Max(gridZoom.Minimum, Math.Min(gridZoom.Maximum, (gridZoom.Value + (increment * (e.Delta / 120)))));
            
            PrevZoomTime = DateTime.Now.Ticks;
        }

        private void Tab_Paint(object sender, PaintEventArgs e)
        {
            PaintGraphics();
        }

        /// <summary>
        /// Moves focus to the tab control when the pointer enters a tab, unless it already has
        /// focus.
        /// </summary>
        private void Tab_MouseEnter(object sender, EventArgs e)
        {
            if (!tabControl1.Focused)
                tabControl1.Focus();
        }

        /// <summary>
        /// Maps the selected tab's Name to a display mode. Renaming a tab silently falls back to
        /// DamagePerShot. It then shows only the controls that mode uses: distance for Accuracy,
        /// smoothing for TTK, and the simulation settings and export for both. No paint call is
        /// needed because switching tabs paints the new tab.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (tabControl1.SelectedTab.Name)
            {
                case "perSecondTab":
                    SelectedDisplayMode = DisplayMode.TTK;
                    break;
                case "perClipTab":
                    SelectedDisplayMode = DisplayMode.DamagePerClip;
                    break;
                case "accuracyTab":
                    SelectedDisplayMode = DisplayMode.Accuracy;
                    break;
                case "penetrationTab":
                    SelectedDisplayMode = DisplayMode.Penetration;
                    break;
                case "statsTab":
                    SelectedDisplayMode = DisplayMode.Stats;
                    break;
                default:
                    SelectedDisplayMode = DisplayMode.DamagePerShot;
                    break;
            }

            label3.Visible = (SelectedDisplayMode == DisplayMode.Accuracy);
            label4.Visible = (SelectedDisplayMode == DisplayMode.Accuracy);
            accuracyDistance.Visible = (SelectedDisplayMode == DisplayMode.Accuracy);
            smoothCheckBox.Visible = (SelectedDisplayMode == DisplayMode.TTK);

            bool shouldBeVisible = (SelectedDisplayMode == DisplayMode.Accuracy || SelectedDisplayMode == DisplayMode.TTK);
            groupBox1.Visible = shouldBeVisible;
            recentlyHitBox.Visible = shouldBeVisible;
            exportButton.Visible = shouldBeVisible;
            skillLabel.Visible = shouldBeVisible;
            skillUpDown.Visible = shouldBeVisible;
            levelSelect.Visible = shouldBeVisible;
        }

        private void Tab_MouseDown(object sender, MouseEventArgs e)
        {
            Dragging = true;
            this.Cursor = Cursors.NoMove2D;

            PrevDragX = e.X;
            PrevDragY = e.Y;
        }

        private void Tab_MouseUp(object sender, MouseEventArgs e)
        {
            Dragging = false;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Panning moves the offset by the mouse delta since the last move, then clamps it as
        /// gridZoom_ValueChanged does. At zoom 1 X stays 0 and Y ranges over 0–50. Dragging left
        /// shows higher range values, and dragging down shows higher plot values.
        /// </summary>
        private void Tab_MouseMove(object sender, MouseEventArgs e)
        {
            if (Dragging)
            {
                DragOffset.X = Math.Min(Math.Max(DragOffset.X - (PrevDragX - e.X), -(int)((GridWidth / GridZoom) - GridWidth)), 0);
                DragOffset.Y = Math.Max(Math.Min(DragOffset.Y - (PrevDragY - e.Y), (int)(((GridHeight * GridHeightScrollMax) / GridZoom) - GridHeight)), 0);

                PrevDragX = e.X;
                PrevDragY = e.Y;

                PaintGraphics();
            }
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so CheckedItems still holds the old set.
        /// BeginInvoke delays the paint until after the change is applied.
        /// </summary>
        private void weaponListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Redraw the graphics once all the presets have been updated
            this.BeginInvoke(new MethodInvoker(delegate()
                {
                    PaintGraphics();
                }));
        }

        private void weaponListBox_MouseEnter(object sender, EventArgs e)
        {
            if (!weaponListBox.Focused)
                weaponListBox.Focus();
        }

        /// <summary>
        /// Each uncheck queues a deferred repaint through ItemCheck. The direct call draws the
        /// cleared chart at once.
        /// </summary>
        private void weaponClearButton_Click(object sender, EventArgs e)
        {
            // Loop through all the boxes
            for (int i = 0; i <= (weaponListBox.Items.Count - 1); i++)
            {
                // Uncheck all the boxes
                weaponListBox.SetItemChecked(i, false);
            }

            // Draw the graphics
            PaintGraphics();
        }

        private void gridZoom_ValueChanged(object sender, EventArgs e)
        {
            // Converts the percentage to GridZoom: 200% gives 0.5 and 80% gives 1.25. Below 100%
            // the horizontal clamp forces X to 0. The pan offset is re-clamped to the new limits
            // before the repaint, so the view cannot sit outside the scrollable area.
            GridZoom = 1f / ((float)gridZoom.Value / 100);
            DragOffset.X = Math.Min(Math.Max(DragOffset.X, -(int)((GridWidth / GridZoom) - GridWidth)), 0);
            DragOffset.Y = Math.Max(Math.Min(DragOffset.Y, (int)(((GridHeight * GridHeightScrollMax) / GridZoom) - GridHeight)), 0);
            PaintGraphics();
        }

        private void modeSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Chooses the weapon set by the selected item's text. Any item other than
            // "Multiplayer" selects the single player set.
            Settings.IsMultiplayer = modeSelect.SelectedItem.ToString() == "Multiplayer";

            if (Settings.IsMultiplayer)
            {
                Weapons = MPWeapons;
                DamageScale = MPDamageScale;
            }
            else
            {
                Weapons = SPWeapons;
                DamageScale = SPDamageScale;
            }

            PopulateWeaponList();
            PaintGraphics();
        }

        /// <summary>
        /// Re-reads all three files in the same order as on load, rebinds the active set and keeps
        /// the existing check marks.
        /// </summary>
        private void reloadButton_Click(object sender, EventArgs e)
        {
            ParseWeaponXML();
            ParseAccuracyXML();
            ParseAnimationXML();

            if (Settings.IsMultiplayer)
            {
                Weapons = MPWeapons;
                DamageScale = MPDamageScale;
            }
            else
            {
                Weapons = SPWeapons;
                DamageScale = SPDamageScale;
            }

            PopulateWeaponList();
            PaintGraphics();
        }

        private void accuracyDistance_Scroll(object sender, EventArgs e)
        {
            // Snaps the trackbar up to a multiple of 5: 23 becomes 25 and 26 becomes 30. The
            // handler also runs on MouseLeave. It repaints only when the distance actually changed
            // and accuracy mode is showing.
            accuracyDistance.Value = (int)Math.Ceiling(accuracyDistance.Value / 5.0) * 5;
            if (GridDistance != accuracyDistance.Value)
            {
                GridDistance = accuracyDistance.Value;

                label4.Text = accuracyDistance.Value.ToString() + " m";

                if (SelectedDisplayMode == DisplayMode.Accuracy)
                    PaintGraphics();
            }
        }

        private void skillUpDown_ValueChanged(object sender, EventArgs e)
        {
            Settings.ShootingAbility = (int)skillUpDown.Value;

            PaintGraphics();
        }

        /// <summary>
        /// Shared by all three stance buttons. Hip fire sets IsRunning, Scoped sets IsScopedIn, and
        /// Aiming clears both. CheckedChanged fires for both the old and the new button, so each
        /// switch repaints twice.
        /// </summary>
        private void hipfireButton_CheckedChanged(object sender, EventArgs e)
        {
            Settings.IsScopedIn = scopedButton.Checked;
            Settings.IsRunning = hipfireButton.Checked;

            PaintGraphics();
        }

        private void recentlyHitBox_CheckedChanged(object sender, EventArgs e)
        {
            Settings.WasRecentlyHit = recentlyHitBox.Checked;

            PaintGraphics();
        }

        private void smoothCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            SmoothBars = smoothCheckBox.Checked;

            PaintGraphics();
        }

        private void levelSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Maps the level bracket to health: index 0 gives 115 and index 5 gives 190.
            Settings.Health = 115 + levelSelect.SelectedIndex * 15;

            PaintGraphics();
        }

        /// <summary>
        /// Writes two CSV tables stamped with the same file-time value: TTK and then DPS. Each has
        /// a header of ranges 1–100 and one row per weapon in the list, checked or not. Output is
        /// assigned so OutputWeaponData writes into the open file. Each writer is closed before the
        /// next is opened.
        /// </summary>
        private void exportButton_Click(object sender, EventArgs e)
        {
            String date = DateTime.Now.ToFileTime().ToString();
            Output = new StreamWriter(@"c:\weaponstatsviewer_ttk_" + date + ".csv");
            for (int i = 1; i <= 100; i++)
            {
                Output.Write("," + i);
            }
            Output.WriteLine();
            for (int i = 0; i <= weaponListBox.Items.Count - 1; i++)
            {
                Weapon weapon = new Weapon(weaponListBox.Items[i].ToString(), Weapons, AccuracyMods, Settings);
                Output.Write(weapon.Name);
                for (int j = 1; j <= 100; j++)
                {
                    Output.Write(",");
                    OutputWeaponData(weapon, j, OutputMode.TimeToKill);
                }
                Output.WriteLine();
            }
            Output.Close();
            Output.Dispose();

            Output = new StreamWriter(@"c:\weaponstatsviewer_dps_" + date + ".csv");
            for (int i = 1; i <= 100; i++)
            {
                Output.Write("," + i);
            }
            Output.WriteLine();
            for (int i = 0; i <= weaponListBox.Items.Count - 1; i++)
            {
                Weapon weapon = new Weapon(weaponListBox.Items[i].ToString(), Weapons, AccuracyMods, Settings);
                Output.Write(weapon.Name);
                for (int j = 1; j <= 100; j++)
                {
                    Output.Write(",");
                    OutputWeaponData(weapon, j, OutputMode.DamagePerSecond);
                }
                Output.WriteLine();
            }
            Output.Close();
            Output.Dispose();

            MessageBox.Show("Output complete!");
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls. The Time to Kill tab is added first, so it is the
        /// initial tab. The zoom control runs 80–500 in steps of 10 from 100. The distance trackbar
        /// runs 5–100 from 25, and its MouseLeave also calls the scroll handler. The three stance
        /// buttons share one handler, with Aiming checked at start.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WeaponStatsViewer));
            this.weaponListBox = new System.Windows.Forms.CheckedListBox();
            this.weaponClearButton = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.perSecondTab = new System.Windows.Forms.TabPage();
            this.perShotTab = new System.Windows.Forms.TabPage();
            this.perClipTab = new System.Windows.Forms.TabPage();
            this.accuracyTab = new System.Windows.Forms.TabPage();
            this.exportButton = new System.Windows.Forms.Button();
            this.statsTab = new System.Windows.Forms.TabPage();
            this.gridZoom = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.modeSelect = new System.Windows.Forms.ComboBox();
            this.reloadButton = new System.Windows.Forms.Button();
            this.accuracyDistance = new System.Windows.Forms.TrackBar();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.skillLabel = new System.Windows.Forms.Label();
            this.hipfireButton = new System.Windows.Forms.RadioButton();
            this.aimingButton = new System.Windows.Forms.RadioButton();
            this.scopedButton = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.recentlyHitBox = new System.Windows.Forms.CheckBox();
            this.skillUpDown = new System.Windows.Forms.NumericUpDown();
            this.smoothCheckBox = new System.Windows.Forms.CheckBox();
            this.levelSelect = new System.Windows.Forms.ComboBox();
            this.tabControl1.SuspendLayout();
            this.accuracyTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.accuracyDistance)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skillUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // weaponListBox
            // 
            this.weaponListBox.CheckOnClick = true;
            this.weaponListBox.FormattingEnabled = true;
            this.weaponListBox.Location = new System.Drawing.Point(12, 12);
            this.weaponListBox.Name = "weaponListBox";
            this.weaponListBox.Size = new System.Drawing.Size(260, 379);
            this.weaponListBox.TabIndex = 1;
            this.weaponListBox.ThreeDCheckBoxes = true;
            this.weaponListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.weaponListBox_ItemCheck);
            this.weaponListBox.MouseEnter += new System.EventHandler(this.weaponListBox_MouseEnter);
            // 
            // weaponClearButton
            // 
            this.weaponClearButton.Location = new System.Drawing.Point(11, 395);
            this.weaponClearButton.Name = "weaponClearButton";
            this.weaponClearButton.Size = new System.Drawing.Size(82, 23);
            this.weaponClearButton.TabIndex = 2;
            this.weaponClearButton.Text = "Remove All";
            this.weaponClearButton.UseVisualStyleBackColor = true;
            this.weaponClearButton.Click += new System.EventHandler(this.weaponClearButton_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.perSecondTab);
            this.tabControl1.Controls.Add(this.perShotTab);
            this.tabControl1.Controls.Add(this.perClipTab);
            this.tabControl1.Controls.Add(this.accuracyTab);
            this.tabControl1.Controls.Add(this.statsTab);
            this.tabControl1.Location = new System.Drawing.Point(279, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(660, 379);
            this.tabControl1.TabIndex = 3;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // perSecondTab
            // 
            this.perSecondTab.Location = new System.Drawing.Point(4, 22);
            this.perSecondTab.Name = "perSecondTab";
            this.perSecondTab.Padding = new System.Windows.Forms.Padding(3);
            this.perSecondTab.Size = new System.Drawing.Size(652, 353);
            this.perSecondTab.TabIndex = 1;
            this.perSecondTab.Text = "Time to Kill";
            this.perSecondTab.UseVisualStyleBackColor = true;
            this.perSecondTab.Paint += new System.Windows.Forms.PaintEventHandler(this.Tab_Paint);
            this.perSecondTab.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseDown);
            this.perSecondTab.MouseEnter += new System.EventHandler(this.Tab_MouseEnter);
            this.perSecondTab.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseMove);
            this.perSecondTab.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseUp);
            // 
            // perShotTab
            // 
            this.perShotTab.Location = new System.Drawing.Point(4, 22);
            this.perShotTab.Name = "perShotTab";
            this.perShotTab.Padding = new System.Windows.Forms.Padding(3);
            this.perShotTab.Size = new System.Drawing.Size(652, 353);
            this.perShotTab.TabIndex = 0;
            this.perShotTab.Text = "Damage Per Shot";
            this.perShotTab.UseVisualStyleBackColor = true;
            this.perShotTab.Paint += new System.Windows.Forms.PaintEventHandler(this.Tab_Paint);
            this.perShotTab.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseDown);
            this.perShotTab.MouseEnter += new System.EventHandler(this.Tab_MouseEnter);
            this.perShotTab.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseMove);
            this.perShotTab.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseUp);
            // 
            // perClipTab
            // 
            this.perClipTab.Location = new System.Drawing.Point(4, 22);
            this.perClipTab.Name = "perClipTab";
            this.perClipTab.Size = new System.Drawing.Size(652, 353);
            this.perClipTab.TabIndex = 2;
            this.perClipTab.Text = "Damage Per Clip";
            this.perClipTab.UseVisualStyleBackColor = true;
            this.perClipTab.Paint += new System.Windows.Forms.PaintEventHandler(this.Tab_Paint);
            this.perClipTab.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseDown);
            this.perClipTab.MouseEnter += new System.EventHandler(this.Tab_MouseEnter);
            this.perClipTab.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseMove);
            this.perClipTab.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Tab_MouseUp);
            // 
            // accuracyTab
            // 
            this.accuracyTab.Controls.Add(this.exportButton);
            this.accuracyTab.Location = new System.Drawing.Point(4, 22);
            this.accuracyTab.Name = "accuracyTab";
            this.accuracyTab.Size = new System.Drawing.Size(652, 353);
            this.accuracyTab.TabIndex = 3;
            this.accuracyTab.Text = "Damage Simulation";
            this.accuracyTab.UseVisualStyleBackColor = true;
            this.accuracyTab.Paint += new System.Windows.Forms.PaintEventHandler(this.Tab_Paint);
            this.accuracyTab.MouseEnter += new System.EventHandler(this.Tab_MouseEnter);
            // 
            // exportButton
            // 
            this.exportButton.Location = new System.Drawing.Point(552, 327);
            this.exportButton.Name = "exportButton";
            this.exportButton.Size = new System.Drawing.Size(97, 23);
            this.exportButton.TabIndex = 0;
            this.exportButton.Text = "Export Simulation";
            this.exportButton.UseVisualStyleBackColor = true;
            this.exportButton.Visible = false;
            this.exportButton.Click += new System.EventHandler(this.exportButton_Click);
            // 
            // statsTab
            // 
            this.statsTab.Location = new System.Drawing.Point(4, 22);
            this.statsTab.Name = "statsTab";
            this.statsTab.Size = new System.Drawing.Size(652, 353);
            this.statsTab.TabIndex = 5;
            this.statsTab.Text = "XML Values";
            this.statsTab.UseVisualStyleBackColor = true;
            this.statsTab.Paint += new System.Windows.Forms.PaintEventHandler(this.Tab_Paint);
            this.statsTab.MouseEnter += new System.EventHandler(this.Tab_MouseEnter);
            // 
            // gridZoom
            // 
            this.gridZoom.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.gridZoom.Location = new System.Drawing.Point(896, 10);
            this.gridZoom.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.gridZoom.Minimum = new decimal(new int[] {
            80,
            0,
            0,
            0});
            this.gridZoom.Name = "gridZoom";
            this.gridZoom.Size = new System.Drawing.Size(41, 20);
            this.gridZoom.TabIndex = 6;
            this.gridZoom.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.gridZoom.ValueChanged += new System.EventHandler(this.gridZoom_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(859, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Zoom:";
            // 
            // modeSelect
            // 
            this.modeSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modeSelect.FormattingEnabled = true;
            this.modeSelect.Items.AddRange(new object[] {
            "Multiplayer",
            "Single Player"});
            this.modeSelect.Location = new System.Drawing.Point(96, 396);
            this.modeSelect.MaxDropDownItems = 2;
            this.modeSelect.Name = "modeSelect";
            this.modeSelect.Size = new System.Drawing.Size(88, 21);
            this.modeSelect.TabIndex = 8;
            this.modeSelect.SelectedIndexChanged += new System.EventHandler(this.modeSelect_SelectedIndexChanged);
            // 
            // reloadButton
            // 
            this.reloadButton.Location = new System.Drawing.Point(188, 395);
            this.reloadButton.Name = "reloadButton";
            this.reloadButton.Size = new System.Drawing.Size(84, 23);
            this.reloadButton.TabIndex = 9;
            this.reloadButton.Text = "Reload XML";
            this.reloadButton.UseVisualStyleBackColor = true;
            this.reloadButton.Click += new System.EventHandler(this.reloadButton_Click);
            // 
            // accuracyDistance
            // 
            this.accuracyDistance.LargeChange = 10;
            this.accuracyDistance.Location = new System.Drawing.Point(791, 391);
            this.accuracyDistance.Maximum = 100;
            this.accuracyDistance.Minimum = 5;
            this.accuracyDistance.Name = "accuracyDistance";
            this.accuracyDistance.Size = new System.Drawing.Size(122, 45);
            this.accuracyDistance.SmallChange = 5;
            this.accuracyDistance.TabIndex = 1;
            this.accuracyDistance.TickFrequency = 10;
            this.accuracyDistance.Value = 25;
            this.accuracyDistance.Visible = false;
            this.accuracyDistance.Scroll += new System.EventHandler(this.accuracyDistance_Scroll);
            this.accuracyDistance.MouseLeave += new System.EventHandler(this.accuracyDistance_Scroll);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(745, 400);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Distance:";
            this.label3.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(909, 399);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "25 m";
            this.label4.Visible = false;
            // 
            // skillLabel
            // 
            this.skillLabel.AutoSize = true;
            this.skillLabel.Location = new System.Drawing.Point(322, 400);
            this.skillLabel.Name = "skillLabel";
            this.skillLabel.Size = new System.Drawing.Size(26, 13);
            this.skillLabel.TabIndex = 14;
            this.skillLabel.Text = "Skill";
            // 
            // hipfireButton
            // 
            this.hipfireButton.AutoSize = true;
            this.hipfireButton.Location = new System.Drawing.Point(6, 8);
            this.hipfireButton.Name = "hipfireButton";
            this.hipfireButton.Size = new System.Drawing.Size(61, 17);
            this.hipfireButton.TabIndex = 16;
            this.hipfireButton.Text = "Hip Fire";
            this.hipfireButton.UseVisualStyleBackColor = true;
            this.hipfireButton.CheckedChanged += new System.EventHandler(this.hipfireButton_CheckedChanged);
            // 
            // aimingButton
            // 
            this.aimingButton.AutoSize = true;
            this.aimingButton.Checked = true;
            this.aimingButton.Location = new System.Drawing.Point(73, 8);
            this.aimingButton.Name = "aimingButton";
            this.aimingButton.Size = new System.Drawing.Size(56, 17);
            this.aimingButton.TabIndex = 17;
            this.aimingButton.TabStop = true;
            this.aimingButton.Text = "Aiming";
            this.aimingButton.UseVisualStyleBackColor = true;
            this.aimingButton.CheckedChanged += new System.EventHandler(this.hipfireButton_CheckedChanged);
            // 
            // scopedButton
            // 
            this.scopedButton.AutoSize = true;
            this.scopedButton.Location = new System.Drawing.Point(135, 8);
            this.scopedButton.Name = "scopedButton";
            this.scopedButton.Size = new System.Drawing.Size(62, 17);
            this.scopedButton.TabIndex = 18;
            this.scopedButton.Text = "Scoped";
            this.scopedButton.UseVisualStyleBackColor = true;
            this.scopedButton.CheckedChanged += new System.EventHandler(this.hipfireButton_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.hipfireButton);
            this.groupBox1.Controls.Add(this.scopedButton);
            this.groupBox1.Controls.Add(this.aimingButton);
            this.groupBox1.Location = new System.Drawing.Point(443, 390);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 28);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            // 
            // recentlyHitBox
            // 
            this.recentlyHitBox.AutoSize = true;
            this.recentlyHitBox.Location = new System.Drawing.Point(649, 399);
            this.recentlyHitBox.Name = "recentlyHitBox";
            this.recentlyHitBox.Size = new System.Drawing.Size(90, 17);
            this.recentlyHitBox.TabIndex = 20;
            this.recentlyHitBox.Text = "Recently Hit?";
            this.recentlyHitBox.UseVisualStyleBackColor = true;
            this.recentlyHitBox.CheckedChanged += new System.EventHandler(this.recentlyHitBox_CheckedChanged);
            // 
            // skillUpDown
            // 
            this.skillUpDown.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.skillUpDown.Location = new System.Drawing.Point(279, 396);
            this.skillUpDown.Name = "skillUpDown";
            this.skillUpDown.Size = new System.Drawing.Size(44, 20);
            this.skillUpDown.TabIndex = 22;
            this.skillUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.skillUpDown.ValueChanged += new System.EventHandler(this.skillUpDown_ValueChanged);
            // 
            // smoothCheckBox
            // 
            this.smoothCheckBox.AutoSize = true;
            this.smoothCheckBox.Checked = true;
            this.smoothCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.smoothCheckBox.Location = new System.Drawing.Point(745, 399);
            this.smoothCheckBox.Name = "smoothCheckBox";
            this.smoothCheckBox.Size = new System.Drawing.Size(92, 17);
            this.smoothCheckBox.TabIndex = 23;
            this.smoothCheckBox.Text = "Smooth Bars?";
            this.smoothCheckBox.UseVisualStyleBackColor = true;
            this.smoothCheckBox.CheckedChanged += new System.EventHandler(this.smoothCheckBox_CheckedChanged);
            // 
            // levelSelect
            // 
            this.levelSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.levelSelect.FormattingEnabled = true;
            this.levelSelect.Items.AddRange(new object[] {
            "Level 1-18",
            "Level 19-38",
            "Level 39-58",
            "Level 59-78",
            "Level 79-98",
            "Level 99+"});
            this.levelSelect.Location = new System.Drawing.Point(354, 396);
            this.levelSelect.Name = "levelSelect";
            this.levelSelect.Size = new System.Drawing.Size(83, 21);
            this.levelSelect.TabIndex = 26;
            this.levelSelect.SelectedIndexChanged += new System.EventHandler(this.levelSelect_SelectedIndexChanged);
            // 
            // WeaponStatsViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(951, 426);
            this.Controls.Add(this.smoothCheckBox);
            this.Controls.Add(this.levelSelect);
            this.Controls.Add(this.skillUpDown);
            this.Controls.Add(this.recentlyHitBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.skillLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.accuracyDistance);
            this.Controls.Add(this.reloadButton);
            this.Controls.Add(this.modeSelect);
            this.Controls.Add(this.gridZoom);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.weaponClearButton);
            this.Controls.Add(this.weaponListBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "WeaponStatsViewer";
            this.Text = "Weapon Stat Viewer";
            this.Load += new System.EventHandler(this.WeaponStatsViewer_Load);
            this.tabControl1.ResumeLayout(false);
            this.accuracyTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.accuracyDistance)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.skillUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Event Handlers
        #endregion Methods
    }
}
