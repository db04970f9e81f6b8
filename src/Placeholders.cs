// Placeholders until issues #4, #5 and #6 land.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
static class DiscImage {
    public static string[] Extensions => throw new NotImplementedException();
    public static bool IsLaterPart(string f) => throw new NotImplementedException();
    public static long Length(string p) => throw new NotImplementedException();
    public static Stream Open(string p) => throw new NotImplementedException();
}
static class DiscCheck {
    public static void Inspect(string p) => throw new NotImplementedException();
    public static string Edition(string id) => throw new NotImplementedException();
    public static string RegionName(string r) => throw new NotImplementedException();
    public static string RegionOf(string c) => throw new NotImplementedException();
    public static string Content(string p, Progress pr, CancellationToken ct) => throw new NotImplementedException();
    public static string KnownContent(string r, int d) => throw new NotImplementedException();
    public static string Mismatch(int d, string p) => throw new NotImplementedException();
}
class DataManifest { }
static class DataPacks {
    public static string Source() => throw new NotImplementedException();
    public static DataManifest Load(string s) => throw new NotImplementedException();
    public static long DownloadBytes(DataManifest d, string r) => throw new NotImplementedException();
    public static long UnpackedBytes(DataManifest d, string r) => throw new NotImplementedException();
    public static List<FileEntry> Install(string s, DataManifest d, string r, string stage, Progress pr, CancellationToken ct) => throw new NotImplementedException();
}
static class Updater {
    public static bool Enabled => throw new NotImplementedException();
    public static Task<UpdateManifest> CheckAsync(string root, bool force) => throw new NotImplementedException();
    public static string Apply(string root, Installed i, UpdateManifest m, Action<double, string> p) => throw new NotImplementedException();
    public static string InstalledVersion(string root) => throw new NotImplementedException();
}
