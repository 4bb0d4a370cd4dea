internal sealed class HashHelper
{
	/// <summary>
	/// Simple algorithm for making hash
	/// </summary>
	/// <param name="text"></param>
	/// <returns>uint32</returns>
	internal static uint ComputeFnv1a(string text)
	{
		// Null yields 0 and empty text yields 0x811c9dc5. Hashes UTF-16 chars, not bytes.
		uint hash = 0;
		if (text != null)
		{
			int i;
			for (hash = 0x811c9dc5u, i = 0; i < text.Length; i = i + 1)
			{
				hash = (text[i] ^ hash) * 0x1000193u;
			}
		}
		return hash;
	}
}
