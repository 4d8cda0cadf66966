/*
 * Starts the viewer form on an STA thread. An optional first argument is used as the data folder.
 */
using System;
using System.Windows.Forms;

namespace WeaponStatsViewer
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 0)
                WeaponStatsViewer.DataFolder = args[0];

            Application.EnableVisualStyles();
            Application.Run(new WeaponStatsViewer());
        }
    }
}
