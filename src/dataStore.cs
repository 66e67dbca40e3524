/*
 * Static state shared by every screen: the login values, the credential string built by
 * lws.loadws, the fields from an activation reply and the device storage object. It also offers
 * two helpers for text files in the app's personal folder.
 */
using System;
using System.IO;


namespace android_activate
{
	static class dataStore
	{
		public const string staticPass = "<static-pass>";

		public static string part1;
		public static string part2;

		/// <summary>
		/// Written by lws.loadws each time it runs, and set to "" when building it throws.
		/// </summary>
		public static string credentials;

		public static storage devStorage;

		public static string storageLocation;

		public static DateTime nextdel;
		public static string clientid;
		public static string trustresid;
		public static string ohch;

		public static string currentVersion = "7.0";

		public static void writeData(string text, string filename) 
		{
			var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var fullPath = Path.Combine(folder, filename);
			// The second argument opens the file in append mode, so each call adds one line and
			// creates the file if it is missing.
			using (var file = new System.IO.StreamWriter(fullPath, true))
			{
				file.WriteLine(text);
			}
		}

		/// <summary>
		/// Returns the whole file, or "NO" on any failure such as a missing file. A file containing
		/// exactly "NO" reads the same as a failure.
		/// </summary>
		public static string readData(string filename) 
		{
			var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			var fullPath = Path.Combine(folder, filename);
			try{
				using (StreamReader streamReader = new StreamReader(fullPath)) 
				{
					return streamReader.ReadToEnd();
				}
			}catch{
				return "NO";
			}
		}
	}
}
