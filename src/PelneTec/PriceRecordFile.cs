using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace PelneTec
{
	/// <summary>
	/// One security's price file (F&lt;n&gt;.DAT or F&lt;n&gt;.MWD): a header record, then one record of
	/// NumberFields MBF floats per bar. The file is opened on first use and again after Close.
	/// Positions count data records from 0; the header is not counted.
	/// </summary>
	[LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
	public class PriceRecordFile
	{
		private Security security;
		private FileAccess fileAccess;
		private FileShare fileShare;
		private FileStream stream;
		private long count;
		private long position;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PriceRecordFile()
		{
			LicenseManager.Validate(typeof(PriceRecordFile));
		}

		/// <summary>
		/// The file is the security's FileName, laid out by its NumberFields and Periodicity.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PriceRecordFile(Security security, FileAccess fileAccess, FileShare fileShare)
		{
			LicenseManager.Validate(typeof(PriceRecordFile));
			this.security = security;
			this.fileAccess = fileAccess;
			this.fileShare = fileShare;
		}

		private int RecordLength { get { return security.NumberFields * 4; } }

		/// <summary>
		/// The number of records from the current position to the end of the file.
		/// </summary>
		public long PriceRecordsLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { EnsureOpen(); return count - position; }
		}

		/// <summary>
		/// (Re)opens the file with the given access. A missing file throws FileNotFoundException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Open(FileAccess access)
		{
			Close();
			fileAccess = access;
			stream = File.Open(security.FileName, FileMode.Open, access, fileShare);
			byte[] header = new byte[4];
			count = stream.Read(header, 0, 4) == 4 ? Math.Max(0, BitConverter.ToUInt16(header, 2) - 1) : 0;
			// A file shorter than its count holds only the records that are there.
			count = Math.Min(count, Math.Max(0, stream.Length / RecordLength - 1));
			position = 0;
		}

		private void EnsureOpen()
		{
			if (stream == null)
				Open(fileAccess);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SeekToBegin()
		{
			Seek(0, SeekOrigin.Begin);
		}

		/// <summary>
		/// Moves to a record, as Stream.Seek does with bytes, and returns the new position. A
		/// position before the first record or past the end throws ArgumentOutOfRangeException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public long Seek(long offset, SeekOrigin origin)
		{
			EnsureOpen();
			long target = offset + (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? position : count);
			if (target < 0 || target > count)
				throw new ArgumentOutOfRangeException("offset");
			position = target;
			return position;
		}

		/// <summary>
		/// Reads the record at the current position and moves past it. Reading at the end throws
		/// EndOfStreamException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PriceRecord ReadRecord()
		{
			EnsureOpen();
			if (position >= count)
				throw new EndOfStreamException();
			byte[] bytes = new byte[RecordLength];
			stream.Position = (position + 1) * RecordLength;
			stream.Read(bytes, 0, bytes.Length);
			position++;
			float[] values = new float[security.NumberFields];
			for (int i = 0; i < values.Length; i++)
				values[i] = FromMbf(bytes, i * 4);
			MetaLibDate date = new MetaLibDate(values[0]);
			switch (values.Length)
			{
				case 4:
					return new PriceRecord(date, (int)values[1], values[2], values[3]);
				case 5:
					return new PriceRecord(date, 0, 0f, values[1], values[2], values[3], values[4], 0f);
				case 6:
					return new PriceRecord(date, 0, values[1], values[2], values[3], values[4], values[5], 0f);
				case 7:
					if (security.Periodicity == Periodicity.Intraday)
						return new PriceRecord(date, (int)values[1], values[2], values[3], values[4], values[5], values[6], 0f);
					return new PriceRecord(date, 0, values[1], values[2], values[3], values[4], values[5], values[6]);
				default:
					return new PriceRecord(date, (int)values[1], values[2], values[3], values[4], values[5], values[6], values[7]);
			}
		}

		/// <summary>
		/// Writes the record at the current position and moves past it; at the end of the file
		/// the record is appended and the header's count follows.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteRecord(PriceRecord record)
		{
			EnsureOpen();
			byte[] bytes = Encode(record);
			stream.Position = (position + 1) * RecordLength;
			stream.Write(bytes, 0, bytes.Length);
			position++;
			if (position > count)
			{
				count = position;
				WriteHeader();
			}
			stream.Flush();
		}

		/// <summary>
		/// The record's fields as MBF floats, in the storage order of the security's layout.
		/// </summary>
		private byte[] Encode(PriceRecord record)
		{
			float[] values;
			float date = record.Date.MetaStockDate;
			switch (security.NumberFields)
			{
				case 4:
					values = new float[] { date, record.Time, record.Close, record.Volume };
					break;
				case 5:
					values = new float[] { date, record.High, record.Low, record.Close, record.Volume };
					break;
				case 6:
					values = new float[] { date, record.Open, record.High, record.Low, record.Close, record.Volume };
					break;
				case 7:
					values = security.Periodicity == Periodicity.Intraday
						? new float[] { date, record.Time, record.Open, record.High, record.Low, record.Close, record.Volume }
						: new float[] { date, record.Open, record.High, record.Low, record.Close, record.Volume, record.OpenInterest };
					break;
				default:
					values = new float[] { date, record.Time, record.Open, record.High, record.Low, record.Close, record.Volume, record.OpenInterest };
					break;
			}
			byte[] bytes = new byte[RecordLength];
			for (int i = 0; i < values.Length; i++)
				ToMbf(values[i], bytes, i * 4);
			return bytes;
		}

		/// <summary>
		/// Replaces the whole file with the header and these records, creating the file if it is
		/// not there, and leaves the position at the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Rewrite(IList<PriceRecord> records)
		{
			// Every record is encoded before the file is touched, so one that cannot be encoded
			// leaves the file as it was.
			byte[] bytes = new byte[records.Count * RecordLength];
			for (int i = 0; i < records.Count; i++)
				Encode(records[i]).CopyTo(bytes, i * RecordLength);
			if (stream == null)
				stream = File.Open(security.FileName, FileMode.OpenOrCreate, fileAccess, fileShare);
			stream.SetLength(0);
			count = records.Count;
			position = count;
			WriteHeader();
			stream.Write(bytes, 0, bytes.Length);
			stream.Flush();
		}

		private void WriteHeader()
		{
			byte[] header = new byte[RecordLength];
			BitConverter.GetBytes((ushort)(count + 1)).CopyTo(header, 2);
			stream.Position = 0;
			stream.Write(header, 0, header.Length);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
			if (stream != null)
				stream.Close();
			stream = null;
		}

		/// <summary>
		/// Decodes a 4-byte Microsoft Binary Format float.
		/// </summary>
		internal static float FromMbf(byte[] bytes, int offset)
		{
			uint word = BitConverter.ToUInt32(bytes, offset);
			uint exponent = word >> 24;
			if (exponent <= 2)
				return 0f;
			uint ieee = ((word & 0x00800000) << 8) | ((exponent - 2) << 23) | (word & 0x007FFFFF);
			return BitConverter.ToSingle(BitConverter.GetBytes(ieee), 0);
		}

		/// <summary>
		/// Encodes a float as 4-byte Microsoft Binary Format; zero and subnormals give 0.
		/// </summary>
		internal static void ToMbf(float value, byte[] bytes, int offset)
		{
			uint ieee = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
			uint exponent = (ieee >> 23) & 0xFF;
			if (exponent >= 254)
				throw new OverflowException();
			uint word = exponent == 0 ? 0 : ((exponent + 2) << 24) | ((ieee >> 8) & 0x00800000) | (ieee & 0x007FFFFF);
			BitConverter.GetBytes(word).CopyTo(bytes, offset);
		}
	}
}
