// Stand-in for the NCMB SDK's file store (NCMBSettings, NCMBFile, NCMBException): instead of the
// cloud, NCMBFile reads the named file from the folder that NCMBSettings' filesFolder setting names,
// and answers on a later frame.
using System;
using System.IO;
using UnityEngine;

namespace NCMB
{
	public class NCMBSettings : MonoBehaviour
	{
		/// Stand-in setting: the folder that holds the store's files.
		public string filesFolder;

		static string folder;

		public static bool Initialized { get; private set; }

		internal static string Folder { get { return folder; } }

		void Awake()
		{
			folder = filesFolder;
			Initialized = true;
		}
	}

	public class NCMBException : Exception
	{
		public NCMBException(Exception inner) : base(inner.Message, inner) { }
	}

	public delegate void NCMBGetFileCallback(byte[] data, NCMBException error);

	public class NCMBFile
	{
		public string FileName { get; set; }

		public NCMBFile(string fileName) { FileName = fileName; }

		public void FetchAsync(NCMBGetFileCallback callback)
		{
			byte[] data = null;
			NCMBException error = null;
			try { data = File.ReadAllBytes(Path.Combine(NCMBSettings.Folder, FileName)); }
			catch (Exception e) { error = new NCMBException(e); }
			Engine.After(0f, () => callback(data, error));
		}
	}
}
