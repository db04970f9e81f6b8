// Placeholder until its issue lands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
static class Updater {
    // Endereco dos arquivos da versao publicada; MGSTT_RELEASES aponta para outro servidor.
    public static string Releases => Environment.GetEnvironmentVariable("MGSTT_RELEASES") ?? "https://github.com/Syvinex/Syvinex-TwinSnakes-PC/releases/latest/download/";
    public static bool Enabled => throw new NotImplementedException();
    public static Task<UpdateManifest> CheckAsync(string root, bool force) => throw new NotImplementedException();
    public static string Apply(string root, Installed i, UpdateManifest m, Action<double, string> p) => throw new NotImplementedException();
    public static string InstalledVersion(string root) => throw new NotImplementedException();
}
