// Stand-in for Unity's SystemInfo (UnityEngine): describes this machine; the device id is a stable hash of the machine name.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
		public static string graphicsDeviceName => "Stand-in renderer";
	}
}
