using System;
using System.IO;
using System.Linq;
using PelneTec;
using Xunit;

namespace MetaLib.Tests
{
    public class MetaStockWriteTests
    {
        static MetaLibDate Day(int day) { return new MetaLibDate(new DateTime(2024, 3, day)); }

        static PelneTec.MetaLib OpenEmpty(out string dir)
        {
            dir = MetaStockFolder.NewDirectory();
            MetaStockFolder.Write(dir);
            var lib = new PelneTec.MetaLib();
            Assert.True(lib.OpenDirectory(dir, FileAccess.ReadWrite));
            return lib;
        }

        [Fact]
        public void AppendedSecuritiesAndPricesReadBackAfterReopening()
        {
            var lib = OpenEmpty(out string dir);
            Assert.True(lib.AppendSecurity("DLY", "Daily Company", Periodicity.Daily));
            Assert.True(lib.AppendSecurity("MIN", "Minute Company", Periodicity.Intraday, Interval.Minute5));
            Assert.True(lib.AppendSecurity("TCK", "Tick Company", Periodicity.Intraday, Interval.Tick));
            Assert.False(lib.AppendSecurity("dly", "Again", Periodicity.Daily));

            Assert.True(lib.OpenSecuritySymbol("DLY"));
            Assert.True(lib.AppendPriceRecord(new PriceRecord(Day(4), 10, 11, 9, 10.5f, 100, 1)));
            Assert.True(lib.AppendPriceRecord(new PriceRecord(Day(5), 11, 12, 10, 11.5f, 200, 2)));
            Assert.False(lib.AppendPriceRecord(new PriceRecord(Day(5), 1, 1, 1, 1, 1, 1)));
            Assert.True(lib.AppendPriceRecord(new PriceRecord(Day(5), 11, 13, 10, 12.5f, 300, 3), true));
            Assert.True(lib.OpenSecuritySymbol("MIN"));
            Assert.True(lib.AppendPriceRecord(new PriceRecord(Day(4), 93000, 1, 2, 0.5f, 1.5f, 10, 0)));
            Assert.True(lib.AppendPriceRecord(new PriceRecord(Day(4), 93500, 1.5f, 2.5f, 1, 2, 20, 0)));
            Assert.True(lib.OpenSecuritySymbol("TCK"));
            Assert.True(lib.AppendPriceRecord(new PriceRecord(Day(4), 93001, 1.25f, 7)));
            Assert.True(lib.AppendPriceRecord(new PriceRecord(Day(5), 93002, 1.5f, 8)));
            lib.WriteFirstLastDateToMasterFiles();
            lib.CloseDirectory();

            byte[] master = File.ReadAllBytes(Path.Combine(dir, "MASTER"));
            Assert.Equal(new byte[] { 3, 0, 3 }, master.Take(3));
            Assert.Equal(3, File.ReadAllBytes(Path.Combine(dir, "EMASTER"))[0]);
            Assert.Equal(8, master[53 + 53 + 4]);
            Assert.Equal(4, master[53 * 3 + 4]);

            Assert.True(lib.OpenDirectory(dir, FileAccess.Read));
            Assert.Equal(new[] { "DLY", "MIN", "TCK" }, lib.Securities.Select(s => s.Symbol));
            Security daily = lib.GetSecurity(0), minute = lib.GetSecurity(1);
            Assert.Equal("Minute Company", minute.Name);
            Assert.Equal(Periodicity.Intraday, minute.Periodicity);
            Assert.Equal(5, minute.Interval);
            Assert.Equal(new DateTime(2024, 3, 4), daily.StartDate.Date);
            Assert.Equal(new DateTime(2024, 3, 5), daily.LastDate.Date);
            Assert.Equal(new[] { 10.5f, 12.5f }, daily.PriceRecords.Select(r => r.Close));
            Assert.Equal(new[] { 1f, 3f }, daily.PriceRecords.Select(r => r.OpenInterest));
            Assert.Equal(new[] { 93000, 93500 }, minute.PriceRecords.Select(r => r.Time));
            Assert.Equal(new[] { 10f, 20f }, minute.PriceRecords.Select(r => r.Volume));
            Assert.Equal(new[] { Tuple.Create(4, 93001, 1.25f, 7f), Tuple.Create(5, 93002, 1.5f, 8f) },
                lib.GetSecurity(2).PriceRecords.Select(r => Tuple.Create(r.Date.Day, r.Time, r.Close, r.Volume)));
        }

        [Fact]
        public void ChangeSplitAndSortRewriteExactlyTheirRecords()
        {
            var lib = OpenEmpty(out string dir);
            lib.AppendSecurity("ABC", "Abc", Periodicity.Daily);
            lib.OpenSecuritySymbol("ABC");
            foreach (int day in new[] { 4, 5, 6, 7 })
                lib.AppendPriceRecord(new PriceRecord(Day(day), 40, 40, 40, 40, 100, 10));

            Assert.True(lib.ChangePriceFields(Day(5), new PriceRecord(Day(1), 50, 51, 49, 50.5f, 500, 20)));
            Assert.True(lib.Split(2, 1, true, false, Day(6), Day(7)));
            var records = lib.ActiveMasterRecord.PriceRecords;
            Assert.Equal(new[] { 4, 5, 6, 7 }, records.Select(r => r.Date.Day));
            Assert.Equal(new[] { 40f, 50.5f, 20f, 20f }, records.Select(r => r.Close));
            Assert.Equal(new[] { 100f, 500f, 200f, 200f }, records.Select(r => r.Volume));
            Assert.Equal(new[] { 10f, 20f, 10f, 10f }, records.Select(r => r.OpenInterest));
            Assert.False(lib.Split(0, 1, true, true, Day(4), Day(7)));
            Assert.Equal(Error.ML_FAILED_TO_SPLIT_PRICE_RECORDS, lib.LastError.ErrorNr);
            lib.CloseDirectory();
            lib.OpenDirectory(dir, FileAccess.ReadWrite);
            lib.OpenSecuritySymbol("ABC");
            Assert.Equal(new[] { 40f, 50.5f, 20f, 20f }, lib.ActiveMasterRecord.PriceRecords.Select(r => r.Close));
            Assert.Equal(new[] { 100f, 500f, 200f, 200f }, lib.ActiveMasterRecord.PriceRecords.Select(r => r.Volume));

            var file = lib.ActiveMasterRecord.PriceRecFile;
            file.Rewrite(new[] { new PriceRecord(Day(9), 9, 9, 9, 9, 9, 9), new PriceRecord(Day(8), 8, 8, 8, 8, 8, 8), new PriceRecord(Day(9), 7, 7, 7, 7, 7, 7) });
            lib.SortPriceRecords(false);
            Assert.Equal(new[] { 8f, 9f, 7f }, lib.ActiveMasterRecord.PriceRecords.Select(r => r.Close));
            lib.SortPriceRecords(true);
            Assert.Equal(new[] { 8f, 9f }, lib.ActiveMasterRecord.PriceRecords.Select(r => r.Close));
        }

        [Fact]
        public void DeleteSecurityAndInvalidAppendsFail()
        {
            var lib = OpenEmpty(out string dir);
            lib.AppendSecurity("ONE", "One", Periodicity.Daily);
            lib.AppendSecurity("TWO", "Two", Periodicity.Weekly);
            Assert.True(lib.DeleteSecurity("one"));
            Assert.False(lib.SymbolExists("ONE"));
            Assert.True(File.Exists(Path.Combine(dir, "F1.DAT")));
            Assert.False(lib.DeleteSecurity("ONE"));
            Assert.Equal(Error.ML_SECURITY_SYMBOL_NOT_FOUND, lib.LastError.ErrorNr);
            lib.CloseDirectory();
            lib.OpenDirectory(dir, FileAccess.ReadWrite);
            Assert.Equal(new[] { "TWO" }, lib.Securities.Select(s => s.Symbol));
            Assert.Equal(1, File.ReadAllBytes(Path.Combine(dir, "MASTER"))[0]);

            Assert.False(lib.AppendSecurity("", "Name", Periodicity.Daily));
            Assert.Equal(Error.ML_INVALID_SYMBOL, lib.LastError.ErrorNr);
            Assert.False(lib.AppendSecurity("SYM", " ", Periodicity.Daily));
            Assert.Equal(Error.ML_INVALID_SECURITY_NAME, lib.LastError.ErrorNr);
            Assert.False(lib.AppendSecurity("SYM", "Name", Periodicity.Intraday));
            Assert.Equal(Error.ML_NO_INTERVAL_SPECIFIED, lib.LastError.ErrorNr);
        }

        [Fact]
        public void ChangeSecurityRenamesInEachIndexFileAndRefusesBadArguments()
        {
            string dir = MetaStockFolder.WriteSample();
            var info = new PelneTec.DirectoryInfo(dir, FileAccess.ReadWrite, FileShare.ReadWrite);
            string error = null;
            var master = new PelneTec.MasterFiles.Master(info);
            var emaster = new PelneTec.MasterFiles.EMaster(info);
            var xmaster = new PelneTec.MasterFiles.XMaster(info);
            Assert.True(master.ChangeSecurity(1, "MMM", "Master Name", ref error));
            Assert.True(emaster.ChangeSecurity(0, "EEE", "Emaster Name", ref error));
            Assert.True(xmaster.ChangeSecurity(0, "XYZ", "Xmaster Name", ref error));
            Assert.Null(error);

            byte[] before = File.ReadAllBytes(Path.Combine(dir, "EMASTER"));
            Assert.False(emaster.ChangeSecurity(0, "", "Empty Symbol", ref error));
            Assert.NotNull(error);
            error = null;
            Assert.False(emaster.ChangeSecurity(2, "PAST", "Past The End", ref error));
            Assert.NotNull(error);
            Assert.Equal(before, File.ReadAllBytes(Path.Combine(dir, "EMASTER")));
            foreach (var index in new PelneTec.MasterFiles.MasterFile[] { master, emaster, xmaster })
                index.Close();

            var lib = new PelneTec.MetaLib();
            Assert.True(lib.OpenDirectory(dir, FileAccess.Read));
            Assert.Equal(new[] { "EEE", "BBB", "XYZ" }, lib.Securities.Select(s => s.Symbol));
            Assert.Equal(new[] { "Emaster Name", "Beta Corp", "Xmaster Name" }, lib.Securities.Select(s => s.Name));
            var reopened = new PelneTec.MasterFiles.Master(info).Records[1];
            Assert.Equal("MMM", reopened.Symbol);
            Assert.Equal("Master Name", reopened.Name);
        }

        [Fact]
        public void NumbersPast255GoIntoXMaster()
        {
            string dir = MetaStockFolder.NewDirectory();
            MetaStockFolder.Write(dir, Enumerable.Range(1, 255).Select(n => new TestSecurity { FileNumber = n, Symbol = "S" + n, Name = "N" + n }).ToArray());
            var lib = new PelneTec.MetaLib();
            lib.OpenDirectory(dir, FileAccess.ReadWrite);
            Assert.True(lib.DeleteSecurity("S7"));
            Assert.True(lib.AppendSecurity("SEVEN", "Reuses seven", Periodicity.Daily));
            Assert.True(lib.AppendSecurity("BIG", "Extended ticks", Periodicity.Intraday, Interval.Tick));
            lib.CloseDirectory();

            lib.OpenDirectory(dir, FileAccess.Read);
            Assert.EndsWith("F7.DAT", lib.Securities[254].FileName);
            Assert.Equal("BIG", lib.Securities[255].Symbol);
            Assert.Equal(4, lib.Securities[255].NumberFields);
            Assert.EndsWith("F256.MWD", lib.Securities[255].FileName);
            byte[] x = File.ReadAllBytes(Path.Combine(dir, "XMASTER"));
            Assert.Equal(new byte[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 1 }, x.Skip(10).Take(10).ToArray());
            Assert.Equal(4, File.ReadAllBytes(Path.Combine(dir, "F256.MWD"))[2] + 3);
        }
    }
}
