using System.IO;
using System.IO.Compression;

/// <summary>
/// Copy of a compressed (deflate) stream into a plain one; the compressed branch of KeyBlobDecryptor
/// </summary>
internal static class ConstantSource
{
	public static void eqd(Stream source, Stream destination)
	{
		// leaveOpen is true, so disposing the inflater leaves source open; the caller still owns
		// and closes it.
		using (DeflateStream inflater = new DeflateStream(source, CompressionMode.Decompress, true))
		{
			inflater.CopyTo(destination);
		}
	}
}

/// <summary>
/// Number held in a device status text (Device.HeaderData); a text without a number counts 0
/// </summary>
internal static class StatusText
{
	public static int Number(string text)
	{
		int value;
		// Null, blank, "12a" and values beyond the int range all give 0.
		return int.TryParse((text ?? "").Trim(), out value) ? value : 0;
	}
}
