using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MetaLib.Tests
{
    /// <summary>
    /// One security of a test folder: rows hold the price file's fields in storage order.
    /// </summary>
    internal class TestSecurity
    {
        public int FileNumber;
        public string Symbol, Name;
        public char Periodicity = 'D';
        public int Interval, Fields = 7;
        public float[][] Rows = new float[0][];
    }

    /// <summary>
    /// Writes a MetaStock folder byte by byte from the facts sheet, without the library.
    /// </summary>
    internal static class MetaStockFolder
    {
        public static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "metalib-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static byte[] Mbf(float value)
        {
            uint ieee = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            uint e = (ieee >> 23) & 0xFF;
            uint word = e == 0 ? 0 : ((e + 2) << 24) | ((ieee >> 31) << 23) | (ieee & 0x7FFFFF);
            return BitConverter.GetBytes(word);
        }

        static void Put(byte[] b, int offset, byte[] value) { value.CopyTo(b, offset); }
        static void Put(byte[] b, int offset, string text) { Encoding.ASCII.GetBytes(text).CopyTo(b, offset); }

        static float Yyymmdd(int yyyymmdd) { return yyyymmdd == 0 ? 0 : yyyymmdd - 19000000; }

        /// <summary>
        /// MASTER and EMASTER hold the securities numbered up to 255, XMASTER the others; every
        /// security gets its price file.
        /// </summary>
        public static void Write(string dir, params TestSecurity[] securities)
        {
            var master = new List<byte[]>();
            var emaster = new List<byte[]>();
            var xmaster = new List<byte[]>();
            foreach (TestSecurity s in securities)
            {
                int first = s.Rows.Length > 0 ? (int)s.Rows[0][0] + 19000000 : 0;
                int last = s.Rows.Length > 0 ? (int)s.Rows[s.Rows.Length - 1][0] + 19000000 : 0;
                byte bitset = (byte)(s.Fields == 8 ? 0xFF : s.Periodicity == 'I' ? 0xBF : 0x7F);
                if (s.FileNumber <= 255)
                {
                    byte[] m = new byte[53];
                    m[0] = (byte)s.FileNumber; m[1] = 0x65; m[3] = (byte)(s.Fields * 4); m[4] = (byte)s.Fields;
                    Put(m, 7, s.Name.PadRight(16)); Put(m, 25, Mbf(Yyymmdd(first))); Put(m, 29, Mbf(Yyymmdd(last)));
                    m[33] = (byte)s.Periodicity; Put(m, 34, BitConverter.GetBytes((ushort)s.Interval)); Put(m, 36, s.Symbol.PadRight(14) + "  ");
                    master.Add(m);
                    byte[] e = new byte[192];
                    Put(e, 0, "66"); e[2] = (byte)s.FileNumber; e[6] = (byte)s.Fields; e[7] = bitset; Put(e, 11, s.Symbol); Put(e, 32, s.Name);
                    e[60] = (byte)s.Periodicity; Put(e, 62, BitConverter.GetBytes((ushort)s.Interval));
                    Put(e, 64, BitConverter.GetBytes(Yyymmdd(first))); Put(e, 72, BitConverter.GetBytes(Yyymmdd(last))); Put(e, 126, BitConverter.GetBytes(first));
                    emaster.Add(e);
                }
                else
                {
                    byte[] x = new byte[150];
                    x[0] = 1; Put(x, 1, s.Symbol); Put(x, 16, s.Name); x[62] = (byte)s.Periodicity;
                    Put(x, 63, BitConverter.GetBytes((ushort)s.Interval)); Put(x, 65, BitConverter.GetBytes((ushort)s.FileNumber)); x[70] = bitset;
                    Put(x, 104, BitConverter.GetBytes(first)); Put(x, 108, BitConverter.GetBytes(first)); Put(x, 116, BitConverter.GetBytes(last));
                    xmaster.Add(x);
                }
                byte[] data = new byte[(s.Rows.Length + 1) * s.Fields * 4];
                Put(data, 2, BitConverter.GetBytes((ushort)(s.Rows.Length + 1)));
                for (int r = 0; r < s.Rows.Length; r++)
                    for (int f = 0; f < s.Fields; f++)
                        Put(data, ((r + 1) * s.Fields + f) * 4, Mbf(s.Rows[r][f]));
                File.WriteAllBytes(Path.Combine(dir, "F" + s.FileNumber + (s.FileNumber <= 255 ? ".DAT" : ".MWD")), data);
            }
            WriteIndex(Path.Combine(dir, "MASTER"), 53, master, h => { h[0] = (byte)master.Count; h[2] = (byte)master.Count; });
            WriteIndex(Path.Combine(dir, "EMASTER"), 192, emaster, h => { h[0] = (byte)emaster.Count; h[2] = (byte)emaster.Count; });
            WriteIndex(Path.Combine(dir, "XMASTER"), 150, xmaster, h =>
            {
                Put(h, 0, new byte[] { 0x5D, 0xFE, 0x58, 0x4D });
                Put(h, 10, BitConverter.GetBytes((ushort)xmaster.Count)); Put(h, 14, BitConverter.GetBytes((ushort)xmaster.Count));
                Put(h, 18, BitConverter.GetBytes((ushort)(256 + xmaster.Count)));
            });
        }

        static void WriteIndex(string path, int size, List<byte[]> records, Action<byte[]> header)
        {
            byte[] h = new byte[size];
            header(h);
            using (var f = File.Create(path))
            {
                f.Write(h, 0, size);
                foreach (byte[] r in records)
                    f.Write(r, 0, size);
            }
        }

        /// <summary>
        /// Two daily 7-field securities in MASTER and EMASTER, one intraday 8-field in XMASTER.
        /// </summary>
        public static string WriteSample()
        {
            string dir = NewDirectory();
            Write(dir,
                new TestSecurity { FileNumber = 1, Symbol = "AAA", Name = "Alpha Inc", Rows = new[] {
                    new float[] { 1230116, 10, 11, 9, 10.5f, 1000, 5 },
                    new float[] { 1230117, 10.5f, 12, 10, 11.5f, 2000, 6 },
                    new float[] { 1230118, 11.5f, 13, 11, 12.5f, 3000, 7 } } },
                new TestSecurity { FileNumber = 2, Symbol = "BBB", Name = "Beta Corp", Rows = new[] {
                    new float[] { 1221230, 20, 21, 19, 20.25f, 100, 0 },
                    new float[] { 1230103, 20.25f, 22, 20, 21.75f, 200, 0 } } },
                new TestSecurity { FileNumber = 256, Symbol = "XXX", Name = "Extra Intraday Holdings", Periodicity = 'I', Interval = 5, Fields = 8, Rows = new[] {
                    new float[] { 1230116, 93000, 1, 2, 0.5f, 1.5f, 10, 0 },
                    new float[] { 1230116, 93500, 1.5f, 2.5f, 1, 2, 20, 0 } } });
            return dir;
        }
    }
}
