/*
 * Reads a stream that starts with a length-prefixed header masked by a repeating 4-byte XOR key,
 * unmasks it, and reads flags, a signature and key material from it. When the header carries no
 * key, the DES key comes from bytes of the executing assembly's 160-byte public key, and that key
 * is also parsed into RSA parameters. The rest of the input is DES-decrypted if flagged, passed
 * through ConstantSource.eqd if flagged, or copied, into a MemoryStream. On the assembly-key path
 * that output must pass a SHA-1 signature check before it is returned, rewound to 0.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

[Obfuscation(Feature = "dead code", Exclude = true, StripAfterObfuscation = false)]
internal class KeyBlobDecryptor
{
	/// <summary>
	/// Looked for at offset 20 of a 160-byte blob; privateKeyMagic is looked for at offset 8 of any
	/// other length.
	/// </summary>
	private static byte[] publicKeyMagic;

	private static byte[] privateKeyMagic;

	/// <summary>
	/// Both patterns share their first three bytes and differ only in the fourth.
	/// </summary>
	static KeyBlobDecryptor()
	{
		KeyBlobDecryptor.publicKeyMagic = new byte[4];
		KeyBlobDecryptor.privateKeyMagic = new byte[4];
		KeyBlobDecryptor.publicKeyMagic[0] = KeyBlobDecryptor.privateKeyMagic[0] = 82;
		KeyBlobDecryptor.publicKeyMagic[1] = KeyBlobDecryptor.privateKeyMagic[1] = 83;
		KeyBlobDecryptor.publicKeyMagic[2] = KeyBlobDecryptor.privateKeyMagic[2] = 65;
		KeyBlobDecryptor.publicKeyMagic[3] = 49;
		KeyBlobDecryptor.privateKeyMagic[3] = 50;
	}

	public static Stream DecryptStream(Stream stream)
	{
		BinaryReader reader = new BinaryReader(stream);
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		// A UInt16 prefix, so the header is at most 65535 bytes.
		int headerLength = reader.ReadUInt16();
		byte[] header = new byte[headerLength];
		reader.Read(header, 0, headerLength);
		byte[] mask = new byte[4];
		reader.Read(mask, 0, 4);
		for (int i = 0; i < headerLength; i++)
		{
			// Byte i uses mask[i % 4]; for example, header byte 5 is XORed with mask[1].
			header[i] = (byte)(header[i] ^ mask[i % 4]);
		}

		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false));
		// The leading string is read only to step past it.
		headerReader.ReadString();
		bool encrypted = headerReader.ReadBoolean();
		bool compressed = headerReader.ReadBoolean();
		int signatureLength = headerReader.ReadInt32();
		byte[] signature = new byte[signatureLength];
		headerReader.Read(signature, 0, signatureLength);
		bool keyIncluded = headerReader.ReadBoolean();
		int keyLength = headerReader.ReadByte();
		byte[] key = new byte[keyLength];
		RSACryptoServiceProvider rsa = null;

		if (!keyIncluded)
		{
			byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
			if (publicKey == null || publicKey.Length != 160)
			{
				throw new InvalidOperationException();
			}
			// Takes keyLength bytes from offset 12 of the public key, so keyLength must not exceed
			// 148.
			Buffer.BlockCopy(publicKey, 12, key, 0, keyLength);
			// Needs keyLength of at least 6, or this index throws.
			key[5] |= 128;
			rsa = new RSACryptoServiceProvider();
			rsa.ImportParameters(KeyBlobDecryptor.ParseKeyBlob(publicKey));
		}

		if (encrypted)
		{
			if (keyIncluded)
			{
				// Key bytes sit in the header only when a key is included, and are read only on
				// the encrypted path.
				headerReader.Read(key, 0, keyLength);
			}
			int ivLength = headerReader.ReadByte();
			byte[] iv = new byte[ivLength];
			headerReader.Read(iv, 0, ivLength);
			// DES takes only 8-byte values, so these setters throw for other IV or key lengths.
			des.IV = iv;
			des.Key = key;
		}

		MemoryStream output = new MemoryStream();
		if (encrypted)
		{
			// Reads the payload from just after the mask, and disposing it also closes the input
			// stream.
			using (CryptoStream cryptoStream = new CryptoStream(reader.BaseStream, des.CreateDecryptor(), CryptoStreamMode.Read))
			{
				if (compressed)
				{
					ConstantSource.eqd(cryptoStream, output);
				}
				else
				{
					KeyBlobDecryptor.CopyStream(cryptoStream, output);
				}
			}
		}
		else if (compressed)
		{
			ConstantSource.eqd(reader.BaseStream, output);
		}
		else
		{
			KeyBlobDecryptor.CopyStream(reader.BaseStream, output);
		}

		// rsa is set only when the key came from the assembly, so only that path is verified.
		if (rsa != null)
		{
			// The hash reads from the current position, so the output must be rewound first.
			output.Position = 0L;
			if (!KeyBlobDecryptor.VerifySignature(rsa, output, signature))
			{
				throw new InvalidOperationException();
			}
		}
		output.Position = 0L;
		return output;
	}

	/// <summary>
	/// Returns null rather than throwing when the range does not fit, and the Array.Reverse calls
	/// then throw on that null.
	/// </summary>
	private static byte[] Slice(byte[] source, int offset, int length)
	{
		if (source == null || source.Length < offset + length)
		{
			return null;
		}
		byte[] result = new byte[length];
		Array.Copy(source, offset, result, 0, length);
		return result;
	}

	private static void CopyStream(Stream source, Stream destination)
	{
		byte[] buffer = new byte[4096];
		int read;
		while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			destination.Write(buffer, 0, read);
		}
	}

	/// <summary>
	/// Public layout: exponent at 28–31, modulus at 32–159, which ends the 160-byte blob exactly.
	/// Private layout: exponent at 16–19, modulus at 20–147, five 64-byte fields to 467, then D to
	/// 595.
	/// </summary>
	private static RSAParameters ParseKeyBlob(byte[] blob)
	{
		bool isPublicKey = blob.Length == 160;
		if (isPublicKey && !KeyBlobDecryptor.MatchesAt(blob, KeyBlobDecryptor.publicKeyMagic, 20))
		{
			return default(RSAParameters);
		}
		if (!isPublicKey && !KeyBlobDecryptor.MatchesAt(blob, KeyBlobDecryptor.privateKeyMagic, 8))
		{
			return default(RSAParameters);
		}

		RSAParameters result = default(RSAParameters);
		int offset = isPublicKey ? 20 : 8;
		offset += 8;
		int length = 4;
		result.Exponent = KeyBlobDecryptor.Slice(blob, offset, length);
		// Blob fields are little-endian, but RSAParameters expects big-endian, so each slice is
		// reversed.
		Array.Reverse(result.Exponent);
		offset += length;
		length = 128;
		result.Modulus = KeyBlobDecryptor.Slice(blob, offset, length);
		Array.Reverse(result.Modulus);
		if (isPublicKey)
		{
			return result;
		}

		offset += length;
		length = 64;
		result.P = KeyBlobDecryptor.Slice(blob, offset, length);
		Array.Reverse(result.P);
		offset += length;
		length = 64;
		result.Q = KeyBlobDecryptor.Slice(blob, offset, length);
		Array.Reverse(result.Q);
		offset += length;
		length = 64;
		result.DP = KeyBlobDecryptor.Slice(blob, offset, length);
		Array.Reverse(result.DP);
		offset += length;
		length = 64;
		result.DQ = KeyBlobDecryptor.Slice(blob, offset, length);
		Array.Reverse(result.DQ);
		offset += length;
		length = 64;
		result.InverseQ = KeyBlobDecryptor.Slice(blob, offset, length);
		Array.Reverse(result.InverseQ);
		offset += length;
		length = 128;
		result.D = KeyBlobDecryptor.Slice(blob, offset, length);
		Array.Reverse(result.D);
		return result;
	}

	/// <summary>
	/// Does no bounds check, so callers must ensure offset plus pattern length fits in data.
	/// </summary>
	private static bool MatchesAt(byte[] data, byte[] pattern, int offset)
	{
		for (int i = 0; i < pattern.Length; i++)
		{
			if (data[i + offset] != pattern[i])
			{
				return false;
			}
		}
		return true;
	}

	private static bool VerifySignature(RSACryptoServiceProvider rsa, Stream data, byte[] signature)
	{
		SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
		byte[] hash = sha1.ComputeHash(data);
		return rsa.VerifyHash(hash, null, signature);
	}
}
