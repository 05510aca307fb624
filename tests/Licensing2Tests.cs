using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Licensing2;
using Xunit;

namespace MetaLib.Tests
{
    public class Licensing2Tests
    {
        [Fact]
        public void Crc32OfCheckStringWithDefaultPolynomial()
        {
            CsvDocument.Crc32.ResetToDefault();
            byte[] checksum = CsvDocument.Crc32.ComputeChecksum(Encoding.ASCII.GetBytes("123456789"));
            Assert.Equal(0xCBF43926u, BitConverter.ToUInt32(checksum, 0));
        }

        [Fact]
        public void CustomRsaSignsVerifiesEncryptsAndDecryptsWithAFrameworkKey()
        {
            using (RSACryptoServiceProvider framework = new RSACryptoServiceProvider(1024))
            {
                CsvDocument.CustomRsa rsa = new CsvDocument.CustomRsa(1024);
                rsa.ImportParameters(framework.ExportParameters(true));
                byte[] data = Encoding.UTF8.GetBytes("licence data");

                foreach (HashAlgorithm hash in new HashAlgorithm[] { new MD5CryptoServiceProvider(), new SHA1CryptoServiceProvider() })
                {
                    byte[] signature = rsa.SignData(data, hash);
                    Assert.Equal(128, signature.Length);
                    Assert.True(rsa.VerifyHashSignature(data, hash, signature));
                    // The framework accepts it too, so the PKCS#1 block is the standard one.
                    Assert.True(framework.VerifyData(data, hash, signature));

                    signature[40] ^= 0x01;
                    Assert.False(rsa.VerifyHashSignature(data, hash, signature));
                }

                byte[] message = Encoding.UTF8.GetBytes("secret");
                byte[] encrypted = rsa.PadForEncryption(message, false);
                Assert.Equal(message, rsa.UnpadDecrypted(encrypted, false));
                Assert.Equal(message, framework.Decrypt(encrypted, false));
            }
        }

        [Fact]
        public void SettingsDocumentKeepsSectionsAndValuesThroughWriteAndRead()
        {
            CsvDocument.EncryptionContext context = new CsvDocument.EncryptionContext();
            CsvDocument.FieldEntry first = new CsvDocument.FieldEntry("first");
            first.AddField("user", "Jane Doe", "who");
            first.AddField("empty", "", "");
            context.GetEntries().Add(first);
            CsvDocument.FieldEntry second = new CsvDocument.FieldEntry("second");
            second.AddField("expires", "2030-01-31", "");
            context.GetEntries().Add(second);

            MemoryStream stream = new MemoryStream();
            context.WriteTo(new StreamWriter(stream));
            stream.Position = 0;
            CsvDocument.EncryptionContext read = new CsvDocument.EncryptionContext(stream);

            Assert.Equal(2, read.GetSections().Count);
            CsvDocument.FieldEntry readFirst = read.GetData().Find("first");
            Assert.Equal("Jane Doe", readFirst.GetText("user"));
            Assert.Equal("", readFirst.GetValue("empty"));
            Assert.Null(readFirst.GetText("expires"));
            Assert.Equal("2030-01-31", read.GetData().Find("second").GetText("expires"));
            Assert.Equal(stream.ToArray(), read.ToBytes());
        }

        [Fact]
        public void LineWithoutDelimiterRaisesCsvParseException_TrailingWhitespaceEndsTheCells()
        {
            MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes("[section]\nname=value\nno delimiter here\n"));
            Assert.Throws<CsvDocument.CsvParseException>(() => new CsvDocument.EncryptionContext(stream));

            // Spaces and tabs after the last cell add no cell of their own.
            Assert.Equal(CountCells("[section]\nname=value\n"), CountCells("[section]\nname=value\n \t "));
        }

        private static int CountCells(string text)
        {
            CsvDocument.CsvReader reader = new CsvDocument.CsvReader(new StringReader(text));
            int cells = 0;
            while (reader.ReadCell())
                cells++;
            Assert.Equal(CsvDocument.ParseStatus.EndOfStream, reader.Status);
            return cells;
        }

        [Fact]
        public void RestoreKeyReadsA96DigitKeyAndFallsBackToARandomKey()
        {
            byte[] expected = new byte[32];
            StringBuilder digits = new StringBuilder();
            for (int index = 0; index < 32; index++)
            {
                expected[index] = (byte)(index * 8 + 3);
                digits.Append(expected[index].ToString("000"));
            }

            CsvDocument.KeyGenerator generator = new CsvDocument.KeyGenerator();
            Assert.False(generator.GetIsInitialized());
            generator.RestoreKey(" " + digits + "\n");
            Assert.Equal(expected, generator.GetKeyBytes());
            Assert.True(generator.GetIsInitialized());

            CsvDocument.KeyGenerator fresh = new CsvDocument.KeyGenerator();
            byte[] before = fresh.GetKeyBytes();
            fresh.RestoreKey("999" + digits.ToString().Substring(3));
            Assert.Equal(32, fresh.GetKeyBytes().Length);
            Assert.NotEqual(before, fresh.GetKeyBytes());
            Assert.NotEqual(expected, fresh.GetKeyBytes());
            Assert.False(fresh.GetIsInitialized());
        }
    }
}
