using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Encryption keys of a Unite system and the pairing file.
/// A pairing file holds one record per line, appended: Base64 of salt (16 bytes), IV (16 bytes) and the AES-256-CBC
/// encrypted record, whose key is derived (PBKDF2) from the program's pairing passphrase and the salt. The record is
/// the marker line "UNITE-PAIRING-1" and six fields, each as Base64 of its UTF-8 text on a line of its own:
/// file password, name, group (system ID), key, key check, mode. The last record of a file is the one loaded.
/// </summary>
internal static class CryptoHelper
{
	private const string RecordMarker = "UNITE-PAIRING-1";
	private const string PairingPassphrase = "Unite Manager pairing record";
	private const int KeyDerivationIterations = 10000;

	#region Keys

	/// <summary>
	/// An encryption key: empty (leave the device's key as it is), 64 hexadecimal digits (32 bytes, sent as bytes)
	/// or a pass phrase of 8 to 63 printable characters; says what is wrong
	/// </summary>
	public static bool IsValidKey(string key)
	{
		if (key == null)
		{
			key = "";
		}
		bool valid;
		if (key.Length == 64)
		{
			valid = InputValidator.AllCharactersHex(key);
		}
		else
		{
			valid = key == "" || key.Length >= 8 && key.Length <= 63 && InputValidator.IsPrintableText(key);
		}
		if (!valid)
		{
			MessageBox.Show("The key must be 64 hexadecimal digits or 8 to 63 printable characters: " + key, "Invalid Key", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		return valid;
	}

	/// <summary>
	/// A whole number from 0 to 65535 (empty = 0, not set); says what is wrong
	/// </summary>
	public static bool TryParsePort(string text, out int value)
	{
		value = 0;
		if (string.IsNullOrEmpty(text))
		{
			return true;
		}
		if (!int.TryParse(text, out value) || value < 0 || value > 65535)
		{
			value = 0;
			MessageBox.Show("The value must be a whole number from 0 to 65535: " + text, "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
		return true;
	}

	/// <summary>
	/// The two keys of a system, derived from its system ID: the key (a pass phrase of 32 hexadecimal digits, from
	/// SHA-256 of the ID; the devices keep a pass phrase as the text written, so the pairing write reads it back as
	/// such) and the key check (0-65535, from SHA-256 of the key)
	/// </summary>
	public static bool TryCreateSessionKey(string systemId, out string key, out string keyCheck)
	{
		key = "";
		keyCheck = "";
		string id = (systemId ?? "").Trim();
		if (id == "")
		{
			MessageBox.Show("Enter a system ID first.", "No System ID", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}
		using (SHA256 sha = SHA256.Create())
		{
			byte[] keyBytes = sha.ComputeHash(Encoding.UTF8.GetBytes("Unite system " + id));
			byte[] checkBytes = sha.ComputeHash(keyBytes);
			key = string.Concat(keyBytes.Take(16).Select(b => b.ToString("X2")));
			keyCheck = ((checkBytes[0] << 8) | checkBytes[1]).ToString();
		}
		return true;
	}

	/// <summary>
	/// Bytes of a text of hexadecimal digits (two per byte)
	/// </summary>
	public static byte[] HexToBytes(string hex)
	{
		byte[] bytes = new byte[hex.Length / 2];
		for (int i = 0; i < bytes.Length; i++)
		{
			bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
		}
		return bytes;
	}

	#endregion

	#region Pairing file

	/// <summary>
	/// Appends a record to the pairing file (see the class comment); with showError a failure is also shown
	/// </summary>
	public static bool AppendLogEntry(string fileName, string password, string name, string group, string key, string keyCheck, string mode, bool showError)
	{
		try
		{
			string record = RecordMarker + "\n" + string.Join("\n",
				new string[] { password, name, group, key, keyCheck, mode }.Select(f => Convert.ToBase64String(Encoding.UTF8.GetBytes(f ?? ""))));
			byte[] salt = new byte[16];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}
			using (Aes aes = CreateAes(salt))
			{
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(record);
				byte[] cipher;
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
				}
				File.AppendAllText(fileName, Convert.ToBase64String(salt.Concat(aes.IV).Concat(cipher).ToArray()) + Environment.NewLine);
			}
			return true;
		}
		catch (Exception ex)
		{
			if (showError)
			{
				MessageBox.Show("The pairing file " + fileName + " could not be written: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return false;
		}
	}

	/// <summary>
	/// Reads the last record of a pairing file (see the class comment); a file that holds none is reported
	/// </summary>
	public static bool TryLoadRecord(string fileName, out string password, out string name, out string group, out string key, out string keyCheck, out string mode)
	{
		password = name = group = key = keyCheck = mode = "";
		try
		{
			string line = File.ReadAllLines(fileName).LastOrDefault(l => l.Trim() != "");
			if (line != null)
			{
				byte[] data = Convert.FromBase64String(line.Trim());
				if (data.Length > 32)
				{
					string record;
					using (Aes aes = CreateAes(data.Take(16).ToArray()))
					{
						aes.IV = data.Skip(16).Take(16).ToArray();
						using (ICryptoTransform decryptor = aes.CreateDecryptor())
						{
							record = Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 32, data.Length - 32));
						}
					}
					string[] fields = record.Split('\n');
					if (fields.Length == 7 && fields[0] == RecordMarker)
					{
						string[] values = fields.Skip(1).Select(f => Encoding.UTF8.GetString(Convert.FromBase64String(f))).ToArray();
						password = values[0];
						name = values[1];
						group = values[2];
						key = values[3];
						keyCheck = values[4];
						mode = values[5];
						return true;
					}
				}
			}
		}
		catch (Exception)
		{
			// not a pairing record: reported below
		}
		MessageBox.Show("The file " + fileName + " is not a pairing file or is damaged.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		return false;
	}

	private static Aes CreateAes(byte[] salt)
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(PairingPassphrase, salt, KeyDerivationIterations))
		{
			aes.Key = derive.GetBytes(32);
		}
		return aes;
	}

	#endregion
}
