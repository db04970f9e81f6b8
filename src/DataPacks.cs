// Placeholder until its issue lands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
class DataManifest { }
static class DataPacks {
    public static string Source() => throw new NotImplementedException();
    public static DataManifest Load(string s) => throw new NotImplementedException();
    public static long DownloadBytes(DataManifest d, string r) => throw new NotImplementedException();
    public static long UnpackedBytes(DataManifest d, string r) => throw new NotImplementedException();
    public static List<FileEntry> Install(string s, DataManifest d, string r, string stage, Progress pr, CancellationToken ct) => throw new NotImplementedException();
}
