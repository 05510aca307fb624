using System;
using System.IO;
using System.Linq;
using PelneTec;
using Xunit;

namespace MetaLib.Tests
{
    public class MetaStockReadTests
    {
        [Fact]
        public void OpenDirectoryListsEachSecurityAndReadsItsPrices()
        {
            var lib = new PelneTec.MetaLib();
            Assert.True(lib.OpenDirectory(MetaStockFolder.WriteSample(), FileAccess.Read));

            Assert.Equal(new[] { "AAA", "BBB", "XXX" }, lib.Securities.Select(s => s.Symbol));
            Assert.Equal(new[] { "Alpha Inc", "Beta Corp", "Extra Intraday Holdings" }, lib.Securities.Select(s => s.Name));
            Assert.Equal(new[] { Periodicity.Daily, Periodicity.Daily, Periodicity.Intraday }, lib.Securities.Select(s => s.Periodicity).ToArray());
            Assert.Equal(new DateTime(2022, 12, 30), lib.GetSecurity(1).StartDate.Date);
            Assert.Equal(new DateTime(2023, 1, 3), lib.GetSecurity(1).LastDate.Date);
            Assert.Equal(new DateTime(2023, 1, 16), lib.GetSecurity(2).StartDate.Date);
            Assert.Equal(5, lib.GetSecurity(2).Interval);

            var alpha = lib.GetSecurity(0).PriceRecords;
            Assert.Equal(new[] { 10.5f, 11.5f, 12.5f }, alpha.Select(r => r.Close));
            Assert.Equal(new[] { 5f, 6f, 7f }, alpha.Select(r => r.OpenInterest));
            var intraday = lib.GetSecurity(2).GetPriceRecords(new DateTime(2023, 1, 16));
            Assert.Equal(new[] { 93000, 93500 }, intraday.Select(r => r.Time));
            Assert.Equal(new[] { 1.5f, 2f }, intraday.Select(r => r.Close));
            Assert.Equal(new[] { 10f, 20f }, intraday.Select(r => r.Volume));
        }

        [Fact]
        public void SeekForDateAndSeekForLastRecordLandOnTheirRecords()
        {
            var lib = new PelneTec.MetaLib();
            lib.OpenDirectory(MetaStockFolder.WriteSample(), FileAccess.Read);
            Assert.True(lib.OpenSecuritySymbol("aaa"));

            Assert.True(lib.SeekForDate(new MetaLibDate(new DateTime(2023, 1, 17))));
            Assert.Equal(2, lib.PriceRecordsLeft);
            Assert.Equal(11.5f, lib.ReadPriceRecord().Close);
            Assert.False(lib.SeekForDate(new MetaLibDate(new DateTime(2023, 1, 20))));
            Assert.Equal(1, lib.PriceRecordsLeft);

            lib.SeekForLastRecord();
            Assert.Equal(12.5f, lib.ReadPriceRecord().Close);
            Assert.Equal(0, lib.PriceRecordsLeft);
            lib.Seek(-2);
            Assert.Equal(20230117, lib.ReadPriceRecord().Date.MLDateInt);
        }

        [Fact]
        public void FailuresSetTheirErrorCodes()
        {
            var lib = new PelneTec.MetaLib();
            Assert.False(lib.OpenSecuritySymbol("AAA"));
            Assert.Equal(Error.ML_NO_DIRECTORY_OPENED, lib.LastError.ErrorNr);

            Assert.False(lib.OpenDirectory(MetaStockFolder.NewDirectory(), FileAccess.Read));
            Assert.Equal(Error.ML_INVALID_METASTOCK_DIRECTORY, lib.LastError.ErrorNr);

            string dir = MetaStockFolder.WriteSample();
            Assert.True(lib.OpenDirectory(dir, FileAccess.Read));
            Assert.False(lib.OpenSecuritySymbol("ZZZ"));
            Assert.Equal(Error.ML_SECURITY_SYMBOL_NOT_FOUND, lib.LastError.ErrorNr);

            File.Delete(Path.Combine(dir, "F2.DAT"));
            Assert.False(lib.OpenSecurity("f2.dat", FileAccess.Read));
            Assert.Equal(Error.ML_FILE_NAME_NOT_FOUND, lib.LastError.ErrorNr);
        }

        [Fact]
        public void SearchForSecurityLooksInSubDirectoriesWhenAsked()
        {
            string root = MetaStockFolder.NewDirectory();
            string nested = Path.Combine(root, "one", "two");
            Directory.CreateDirectory(nested);
            MetaStockFolder.Write(nested, new TestSecurity { FileNumber = 1, Symbol = "DEEP", Name = "Deep Down Ltd" });
            var lib = new PelneTec.MetaLib();

            Assert.Empty(lib.SearchForSecurity("deep", root, false));
            Assert.Equal("Deep Down Ltd", lib.SearchForSecurity("deep", root, true).Single().Name);
            Assert.Equal("DEEP", lib.SearchForSecurity("DEEP DOWN LTD", root, true).Single().Symbol);
        }

        [Fact]
        public void MbfFloatsFollowTheFormat()
        {
            Assert.Equal(1230115f, PriceRecordFile.FromMbf(new byte[] { 0x18, 0x29, 0x16, 0x95 }, 0));
            Assert.Equal(-1f, PriceRecordFile.FromMbf(new byte[] { 0x00, 0x00, 0x80, 0x81 }, 0));
            Assert.Equal(0f, PriceRecordFile.FromMbf(new byte[] { 0x12, 0x34, 0x56, 0x00 }, 0));
            var bytes = new byte[4];
            PriceRecordFile.ToMbf(100f, bytes, 0);
            Assert.Equal(new byte[] { 0x00, 0x00, 0x48, 0x87 }, bytes);
        }
    }
}
