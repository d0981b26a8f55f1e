using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of downloaded files, compared with the server's lower-case hex sidecar.
/// </summary>
public static class MD5Crypto
{
	public static byte[] MakeMD5(string filePath)
	{
		using (FileStream stream = File.OpenRead(filePath))
		using (MD5 md5 = MD5.Create())
		{
			return md5.ComputeHash(stream);
		}
	}

	public static string BytesToHex(byte[] bytes)
	{
		StringBuilder hex = new StringBuilder(bytes.Length * 2);
		foreach (byte b in bytes)
		{
			hex.Append(b.ToString("x2"));
		}
		return hex.ToString();
	}
}
