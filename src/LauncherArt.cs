/*
 * Serves named binary assets from a pack file in the program's base directory. It falls back to
 * the assembly's embedded resources when that file is missing or unreadable. The pack is parsed
 * once, on the first Names or Open call, and kept whole in memory with a name-to-(offset, size)
 * index. Pack writes the layout Load reads: an 8-byte ASCII tag, an entry count, a table of UTF-8
 * names and sizes, then every file's bytes in table order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

internal static class LauncherArt
{
	public const string FileName = "MGSTT.res";

	/// <summary>
	/// Null means there is no usable pack, which switches Names and Open to embedded resources.
	/// </summary>
	private static Dictionary<string, Tuple<int, int>> index;

	private static byte[] data;

	/// <summary>
	/// Set before parsing, so a missing or bad pack is not retried on later calls.
	/// </summary>
	private static bool tried;

	private static void Load()
	{
		if (tried)
		{
			return;
		}
		tried = true;
		try
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
			if (!File.Exists(path))
			{
				return;
			}
			byte[] bytes = File.ReadAllBytes(path);
			if (bytes.Length < 12 || System.Text.Encoding.ASCII.GetString(bytes, 0, 8) != "MGSTTRES")
			{
				return;
			}
			int count = BitConverter.ToInt32(bytes, 8);
			int offset = 12;
			List<Tuple<string, int>> entries = new List<Tuple<string, int>>();
			for (int i = 0; i < count; i++)
			{
				int nameLength = BitConverter.ToUInt16(bytes, offset);
				offset += 2;
				string name = System.Text.Encoding.UTF8.GetString(bytes, offset, nameLength);
				offset += nameLength;
				int size = BitConverter.ToInt32(bytes, offset);
				offset += 4;
				entries.Add(new Tuple<string, int>(name, size));
			}
			// Data starts right after the table. For two 5-byte names the table is 2 × 11 bytes,
			// so the first entry's bytes start at offset 34. A later duplicate name overwrites the
			// earlier one.
			Dictionary<string, Tuple<int, int>> map = new Dictionary<string, Tuple<int, int>>(StringComparer.Ordinal);
			foreach (Tuple<string, int> entry in entries)
			{
				string entryName = entry.Item1;
				int entrySize = entry.Item2;
				// An entry running past the end leaves index null, so the whole pack is
				// ignored.
				if (offset + entrySize > bytes.Length)
				{
					return;
				}
				map[entryName] = new Tuple<int, int>(offset, entrySize);
				offset += entrySize;
			}
			index = map;
			data = bytes;
		}
		catch
		{
			index = null;
			data = null;
		}
	}

	public static string[] Names()
	{
		Load();
		if (index != null)
		{
			return index.Keys.ToArray();
		}
		return Assembly.GetExecutingAssembly().GetManifestResourceNames();
	}

	public static Stream Open(string name)
	{
		Load();
		if (index != null)
		{
			Tuple<int, int> value;
			if (!index.TryGetValue(name, out value))
			{
				return null;
			}
			// Read-only view over the shared pack buffer. An unknown name gives null without
			// trying embedded resources.
			return new MemoryStream(data, value.Item1, value.Item2, false);
		}
		return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
	}

	public static void Pack(string dir, string outPath)
	{
		// Ordinal sorting by file name fixes the table order, and so the data order, for a given
		// folder.
		string[] files = Directory.GetFiles(dir).OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToArray();
		using (FileStream stream = new FileStream(outPath, FileMode.Create, FileAccess.Write))
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(stream))
			{
				binaryWriter.Write(System.Text.Encoding.ASCII.GetBytes("MGSTTRES"));
				binaryWriter.Write(files.Length);
				foreach (string file in files)
				{
					byte[] nameBytes = System.Text.Encoding.UTF8.GetBytes(Path.GetFileName(file));
					binaryWriter.Write((ushort)nameBytes.Length);
					binaryWriter.Write(nameBytes);
					binaryWriter.Write((int)new FileInfo(file).Length);
				}
				foreach (string file in files)
				{
					binaryWriter.Write(File.ReadAllBytes(file));
				}
			}
		}
	}
}
