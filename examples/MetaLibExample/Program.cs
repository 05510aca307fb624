using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PelneTec;
using PelneTec.UI;

namespace MetaLibExample
{
    /// <summary>
    /// Lists the securities of a MetaStock folder, prints the price records of one symbol, and
    /// with --browse lets the user pick a security in the browser dialog.
    /// Usage: MetaLibExample.exe folder [symbol] [--browse]
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            bool browse = args.Contains("--browse");
            string[] rest = args.Where(a => a != "--browse").ToArray();
            if (rest.Length < 1 || rest.Length > 2)
            {
                Console.Error.WriteLine("Usage: MetaLibExample.exe folder [symbol] [--browse]");
                return 2;
            }
            // Mono maps the library's backslash paths (MONO_IOMAP=all) only on a full path.
            string folder = Path.GetFullPath(rest[0]);

            MetaLib lib = new MetaLib();
            if (!lib.OpenDirectory(folder, FileAccess.Read))
            {
                Console.Error.WriteLine(lib.LastError.Message);
                return 1;
            }
            foreach (Security s in lib.Securities)
                Console.WriteLine("{0,-14} {1,-26} {2,-9} {3} {4}", s.Symbol, s.Name, s.Periodicity, Day(s.StartDate), Day(s.LastDate));

            if (rest.Length == 2)
            {
                if (!lib.OpenSecuritySymbol(rest[1]))
                {
                    Console.Error.WriteLine(lib.LastError.Message);
                    return 1;
                }
                bool intraday = lib.ActiveMasterRecord.Periodicity == Periodicity.Intraday;
                Console.WriteLine();
                while (lib.PriceRecordsLeft > 0)
                {
                    PriceRecord r = lib.ReadPriceRecord();
                    string time = intraday ? " " + r.Time.ToString("00:00:00", CultureInfo.InvariantCulture) : "";
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} {2} {3} {4} {5} {6} {7}",
                        Day(r.Date), time, r.Open, r.High, r.Low, r.Close, r.Volume, r.OpenInterest));
                }
            }

            if (browse)
            {
                using (frmMSBrowser dialog = new frmMSBrowser())
                {
                    // The dialog copies the registration of the MetaLib in its Tag.
                    dialog.Tag = lib;
                    dialog.PreselectedMetaStockDirectory = folder;
                    dialog.DialogTitle = "Choose a security";
                    if (dialog.ShowDialog() == DialogResult.OK)
                        Console.WriteLine("Chosen: {0} {1}", dialog.Security.Symbol, dialog.Security.Name);
                    else
                        Console.WriteLine("cancelled");
                }
            }
            return 0;
        }

        private static string Day(MetaLibDate date)
        {
            return date.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
