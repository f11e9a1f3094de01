// Stand-in for UnityEngine.Resources and TextAsset: assets are the files under <app folder>/Resources, each loaded
// as a TextAsset named after its file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }

		public byte[] bytes { get { return (byte[])data.Clone(); } }
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
	}

	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		static TextAsset Read(string file) { return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)); }

		static string[] Files(string dir, string pattern)
		{
			if (!Directory.Exists(dir)) return new string[0];
			string[] files = Directory.GetFiles(dir, pattern);
			Array.Sort(files, StringComparer.Ordinal);
			return files;
		}

		public static Object Load(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string[] files = Files(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*");
			return files.Length > 0 ? Read(files[0]) : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			// Every asset here is a TextAsset. Asking for any other type, such as a Texture2D that
			// Unity would load from an image, gives null.
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static Object[] LoadAll(string path)
		{
			List<Object> all = new List<Object>();
			foreach (string f in Files(Path.Combine(Root, path), "*")) all.Add(Read(f));
			return all.ToArray();
		}

		public static void UnloadUnusedAssets() { }
	}
}
