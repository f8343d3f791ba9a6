/*
 * Converts objects to and from XML text with XmlSerializer and reads and writes that text to
 * files. Load accepts three forms, told apart by looking for "version", which the XML declaration
 * carries: plain XML, base64 of plain XML, or base64 of Rijndael ciphertext (ECB, PKCS7). Save
 * creates the folder if needed and overwrites the file with whatever Encrypt returns.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using System;

public static class xDataIO
{
	/// <summary>
	/// Its UTF-8 bytes become the cipher key, so its byte length must be a valid AES key size of
	/// 16, 24 or 32.
	/// </summary>
	private const string  KEY = "PLACEHOLDER_KEY_0123456789ABCDEF";
	
	private static RijndaelManaged  rMng;
	/// <summary>
	/// The encryptor and decryptor are built once in the static constructor and reused for every
	/// call.
	/// </summary>
	private static ICryptoTransform eTf;
	private static ICryptoTransform dTf;

	static xDataIO ()
	{
		rMng = new RijndaelManaged ();
		rMng.Key = Encoding.UTF8.GetBytes (KEY);
		rMng.Mode = CipherMode.ECB;
		rMng.Padding = PaddingMode.PKCS7;
		eTf = rMng.CreateEncryptor ();
		dTf = rMng.CreateDecryptor ();
	}

	#region Serialization / Deserialization
	
	public static string Serialize<T> (T xObject)
	{
		// Uses the static type T, not the object's runtime type.
		return Serialize (xObject, typeof(T));
	}

	public static string Serialize (object xObject, Type xType)
	{
		string result;
		var xSerializer = new XmlSerializer (xType);
		// An empty namespace set stops XmlSerializer from adding the default xsi and xsd
		// declarations to the root element.
		var xNameSpace = new XmlSerializerNamespaces ();
		using (var ms = new MemoryStream()) {
			var xSW = new StreamWriter (ms, Encoding.UTF8);
			xSerializer.Serialize (xSW, xObject, xNameSpace);
			var b = ms.ToArray ();
			result = Encoding.UTF8.GetString (b, 0, b.Length);
		}
		return result;
	}
	
	public static T Deserialize<T> (string xString)
	{
		// Malformed or mismatched XML makes XmlSerializer throw, and nothing here catches it.
		return (T)Deserialize (xString, typeof(T));
	}
	
	public static object Deserialize (string xString, Type xType)
	{
		object result;
		var xSerializer = new XmlSerializer (xType);
		var xNameSpace = new XmlSerializerNamespaces ();
		using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xString))) {
			using (var xReader = XmlReader.Create (ms)) {
				result = xSerializer.Deserialize (xReader);
			}
		}
		return result;
	}
	
	#endregion

	#region Encryption / Decryption
	
	public static string Encrypt (string eString)
	{
		return eString;
	}
	
	public static string Decrypt (string dString)
	{		
		// Plain XML is returned untouched.
		if (dString.Contains ("version"))
			return dString;
		// Anything else must be valid base64, or Convert.FromBase64String throws a
		// FormatException.
		byte[] byteString = Convert.FromBase64String (dString);
		dString = Encoding.UTF8.GetString (byteString, 0, byteString.Length);
		// Base64 that decodes to plain XML is returned decoded.
		if (dString.Contains ("version"))
			return dString;
		// Otherwise the decoded bytes are treated as ciphertext and decrypted with the shared key.
		var b = dTf.TransformFinalBlock (byteString, 0, byteString.Length);
		return Encoding.UTF8.GetString (b, 0, b.Length);
	}
	
	#endregion
	
	public static void Save (string path, string data)
	{
		// CreateDirectory does nothing when the folder already exists.
		Directory.CreateDirectory (Path.GetDirectoryName (path));
		// CreateText truncates any existing file, so each save fully replaces the previous
		// contents.
		using (StreamWriter SW = File.CreateText (path)) {
			SW.Write (Encrypt (data));
		}
	}
	
	public static string Load (string path)
	{
		// file exists?
		if (File.Exists (path)) {
			// reads a file
			StreamReader SR = File.OpenText (path);
			var dataString = SR.ReadToEnd ();
			SR.Close ();
			// An empty file yields an empty string, which xDataFactory.Load treats the same as a
			// missing file.
			if (string.IsNullOrEmpty (dataString)) {
				return string.Empty;
			} else {
				return Decrypt (dataString);
			}
		}
		// cannot find a file at the given path
		return string.Empty;
	}
}
