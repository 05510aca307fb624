/*
 * Produces and checks PKCS#1 v1.5-style signature blocks on top of this RSA subclass's raw
 * EncryptRaw and DecryptRaw operations. To sign, data is hashed, then the block 00, FormatOne, a
 * run of 0xFF, 00, then an optional algorithm prefix and the hash is built and passed through
 * DecryptRaw. To verify, the signature goes through EncryptRaw and the same layout is parsed back.
 * The keySize field holds the modulus length in bytes and drives the padding, the length checks
 * and KeySize. Helpers for byte comparison, left zero padding, base64 numbers in XML and clearing
 * key fields on dispose complete the part.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;

namespace Licensing2
{
	internal sealed partial class CsvDocument
	{
		internal partial class CustomRsa : RSA
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public	byte[] EncodePkcs1Padding(byte[]	hash,
				HashAlgorithmId	hashId)
			{
				int	hashLength = hash.Length;
				int	padLength = 0;
				// padLength counts the 0xFF bytes: keySize minus 3 fixed bytes, minus the payload,
				// which is the bare hash for None, a 15-byte prefix plus 20 hash bytes (35) for
				// Sha1, or an 18-byte prefix plus 16 hash bytes (34) for the MD family; a 128-byte
				// key with SHA-1 gives 128-3-35 = 90.
				switch (hashId)
				{
					case HashAlgorithmId.None:
						padLength = keySize - 3 - hashLength;
						break;
					case HashAlgorithmId.Sha1:
						if (hashLength != 20)
							throw	new ArgumentException(StringTable.Messages.GetString(0x2A6C));
						padLength = keySize - 3 - 35;
						break;
					case HashAlgorithmId.Md2:
					case HashAlgorithmId.Md4:
					case HashAlgorithmId.Md5:
						if (hashLength != 16)
							throw	new ArgumentException(StringTable.Messages.GetString(0x2A28));
						padLength = keySize - 3 - 34;
						break;
				}

				// Any hashId not listed above leaves padLength at 0, and a key too short for its
				// payload goes negative, so both are rejected here along with fewer than eight
				// filler bytes.
				if (padLength < 8)
					throw	new ArgumentException(StringTable.Messages.GetString(0x2AB2));

				byte[]	block = new	byte[keySize];
				block[0] = 0;
				block[1] = FormatOne;
				for (int index = 0; index < padLength; index++)
				{
					block[index + 2] = 255;
				}
				// This zero separator ends the filler; VerifyPaddedHash scans for it to find the
				// payload start.
				block[padLength + 2] = 0;

				switch (hashId)
				{
					case HashAlgorithmId.None:
						Array.Copy(hash, 0, block, padLength + 3, hashLength);
						break;
					case HashAlgorithmId.Sha1:
						Array.Copy(TagPrefixB, 0, block, padLength + 3, 15);
						Array.Copy(hash, 0, block, padLength + 3 + 15, hashLength);
						break;
					case HashAlgorithmId.Md2:
					case HashAlgorithmId.Md4:
					case HashAlgorithmId.Md5:
						Array.Copy(TagPrefixA, 0, block, padLength + 3, 18);
						// The MD family shares TagPrefixA, with the numeric hashId written at byte
						// 13 of the prefix; verification checks that byte against hashId and
						// zeroes it before comparing with TagPrefixA.
						block[padLength + 3 + 13] = (byte)hashId;
						Array.Copy(hash, 0, block, padLength + 3 + 18, hashLength);
						break;
				}

				return	DecryptRaw(block);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public	bool VerifyWithHashName(byte[]	hash,
				string	hashName,
				byte[]	signature)
			{
				HashAlgorithmId	hashId = ResolveHashIdentifier(hashName);
				return	VerifyPaddedHash(hash,
					signature,
					hashId);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public	bool VerifyPaddedHash(byte[]	hash,
				byte[]	signature,
				HashAlgorithmId	hashId)
			{
				// Signatures must be exactly keySize bytes long; shorter inputs are not
				// zero-padded here.
				if (signature.Length != keySize)
					return	false;

				byte[]	block = EncryptRaw(signature);
				if (block[0] != 0)
					return	false;
				if (block[1] != FormatOne)
					return	false;

				int	blockLength = block.Length;
				int	index;
				// Stops at the first zero byte; any byte other than 0xFF before it makes the block
				// invalid.
				for (index = 2; index < blockLength - 1; index++)
				{
					byte	value = block[index];
					if (value == 0)
						break;
					if (value != 255)
						return	false;
				}
				// A separator missing before the last byte, which leaves no room for a payload,
				// fails the check.
				if (index >= blockLength - 1)
					return	false;

				index++;
				// With a 128-byte block and 90 filler bytes, the separator sits at 92, index
				// becomes 93 and dataLength is 35.
				int	dataLength = blockLength - index;

				// A 34-byte payload is parsed as the MD layout for every hashId, and hashId must
				// match the byte written at offset 13.
				if (dataLength == 34)
				{
					if (block[index + 13] != (byte)hashId)
						return	false;
					// Zeroing the hashId byte lets the whole 18-byte prefix be compared against
					// TagPrefixA in one call.
					block[index + 13] = 0;
					if (!ContentsEqual(block, index, TagPrefixA, 0, 18))
						return	false;
					return	ContentsEqual(block, index + 18, hash, 0, 16);
				}

				if (dataLength == 35 && hashId == HashAlgorithmId.Sha1)
				{
					if (!ContentsEqual(block, index, TagPrefixB, 0, 15))
						return	false;
					return	ContentsEqual(block, index + 15, hash, 0, 20);
				}

				// Anything else is accepted only as a bare hash requested with None and of
				// matching length.
				if (dataLength != hash.Length || hashId != HashAlgorithmId.None)
					return	false;
				return	ContentsEqual(block, index, hash, 0, dataLength);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public	byte[] SignData(byte[]	data,
				HashAlgorithm	hashAlgorithm)
			{
				// GetHashAlgorithmId throws before any hashing when the algorithm type is
				// unsupported.
				HashAlgorithmId	hashId = GetHashAlgorithmId(hashAlgorithm);
				byte[]	hash = hashAlgorithm.ComputeHash(data);
				byte[]	signature = EncodePkcs1Padding(hash,
					hashId);
				return	signature;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public	bool VerifyHashSignature(byte[]	data,
				HashAlgorithm	hashAlgorithm,
				byte[]	signature)
			{
				HashAlgorithmId	hashId = GetHashAlgorithmId(hashAlgorithm);
				byte[]	hash = hashAlgorithm.ComputeHash(data);
				return	VerifyPaddedHash(hash,
					signature,
					hashId);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public	override byte[] EncryptValue(
				byte[]	data)
			{
				return	EncryptRaw(data);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public	override byte[] DecryptValue(
				byte[]	data)
			{
				return	DecryptRaw(data);
			}

			public	override string KeyExchangeAlgorithm
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return	StringTable.Messages.GetString(0x2AD2);
				}
			}

			public	override string SignatureAlgorithm
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					return	StringTable.Messages.GetString(0x2AF4);
				}
			}

			public	override int KeySize
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get
				{
					// keySize is in bytes, so a 128-byte key reports 1024 bits; the setter rejects
					// every change.
					return	keySize*8;
				}

				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					throw	new ArgumentException();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			protected	override void Dispose(bool	disposing)
			{
				// Clears the references to the private exponent, public values and CRT components.
				privateExponent = null;
				modulus = exponent = primeP = primeQ = dp = dq = inverseQ = null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private	bool ContentsEqual(byte[]	first,
				int	firstOffset,
				byte[]	second,
				int	secondOffset,
				int	count)
			{
				for (int index = 0; index < count; index++)
				{
					if (first[index + firstOffset] != second[index + secondOffset])
						return	false;
				}
				return	true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private	byte[] PadToLength(byte[]	data,
				int	length)
			{
				int	dataLength = data.Length;
				// Input at least as long as length comes back as the same array; shorter input is
				// right-aligned behind zeros, so 3 bytes padded to 5 become 00 00 plus the data.
				if (dataLength >= length)
					return	data;

				byte[]	padded = new	byte[length];
				int	offset = length - dataLength;
				for (int index = 0; index < offset; index++)
				{
					padded[index] = 0x00;
				}
				Array.Copy(data, 0, padded, offset, dataLength);
				return	padded;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private	string ConvertNumberToBase64(BigNumber	number)
			{
				byte[]	bytes = number.ToByteArray();
				return	Convert.ToBase64String(bytes);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private	bool TryReadXmlNumber(XmlReader	reader,
				string	elementName,
				string	expectedName,
				ref BigNumber	value)
			{
				// The name match ignores case; on a mismatch nothing is read from reader and value
				// stays unchanged.
				if (string.Compare(elementName, expectedName, true) != 0)
					return	false;

				// Consumes the element text, whose base64 decoding throws a FormatException when
				// it is malformed.
				string	text = reader.ReadString();
				byte[]	bytes = Convert.FromBase64String(text);
				BigNumber	number = new	BigNumber(bytes);
				value = number;
				return	true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private	HashAlgorithmId GetHashAlgorithmId(HashAlgorithm	hashAlgorithm)
			{
				Type	hashType = hashAlgorithm.GetType();
				// Exact runtime type comparison, so types derived from these providers do not
				// match.
				if (object.ReferenceEquals(hashType, typeof(MD5CryptoServiceProvider)))
					return	HashAlgorithmId.Md5;
				if (object.ReferenceEquals(hashType, typeof(SHA1CryptoServiceProvider)))
					return	HashAlgorithmId.Sha1;
				throw	new ArgumentException(StringTable.Messages.GetString(0x2B4C));
			}
		}
	}
}
