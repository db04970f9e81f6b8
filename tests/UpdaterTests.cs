// Atualizacoes pelo servidor de versoes (stand-in stubs/release_server.py): verificar, aplicar com
// backup, a recusa (401), o que volta atras quando algo falha e o intervalo da verificacao automatica.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Xunit;

/// <summary>
/// Each test gets its own web folder, installation root and release_server.py process, which
/// Dispose kills. The server logs each request to log.
/// </summary>
public class UpdaterTests : IDisposable
{
    readonly string web = T.Temp(), root = T.Temp(), log = Path.Combine(T.Temp(), "log");
    readonly Process server;
    /// <summary>
    /// Installed state 2.1 for USA, written to installation.json and passed to Apply.
    /// </summary>
    readonly Installed inst = new Installed { version = "2.1", region = "USA" };

    public UpdaterTests()
    {
        // Binding to port 0 lets the OS pick a free port; the listener is stopped so the server
        // can bind it.
        var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
        string d = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(d, "stubs", "release_server.py"))) d = Path.GetDirectoryName(d.TrimEnd('/', '\\'));
        server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(d, "stubs", "release_server.py")}\" \"{web}\" {port} --log \"{log}\"") { UseShellExecute = false });
        // Retries the connection every 100 ms. Once i reaches 100 the filter no longer catches, so
        // a server that never listens fails the constructor after about 10 s.
        for (int i = 0; ; i++)
            try { new TcpClient("127.0.0.1", port).Close(); break; } catch when (i < 100) { System.Threading.Thread.Sleep(100); }
        // A process-wide variable pointing the updater at this server; Publish builds file URLs
        // from Updater.Releases.
        Environment.SetEnvironmentVariable("MGSTT_RELEASES", $"http://127.0.0.1:{port}/");
        File.WriteAllText(Path.Combine(root, "installation.json"), Core.Json.Serialize(inst));
        Directory.CreateDirectory(Path.Combine(root, "Data", "mods"));
        // The file the updates replace; its old content is what backups and rollbacks must
        // preserve.
        File.WriteAllText(Path.Combine(root, "Data", "mods", "a.txt"), "old");
    }

    public void Dispose() { server.Kill(); server.WaitForExit(); }

    /// <summary>
    /// Uppercase hex, unlike T.Sha, which lowercases.
    /// </summary>
    static string Hex(byte[] b) { using (var h = SHA256.Create()) return BitConverter.ToString(h.ComputeHash(b)).Replace("-", ""); }

    // Publica update.json com os arquivos dados (caminho, conteudo, regiao) servidos pelo stand-in.
    UpdateManifest Publish(string version, params (string path, string text, string region)[] files)
    {
        // Each file is served as f0, f1 and so on in the given order, with size and SHA-256 taken
        // from the exact bytes written.
        var m = new UpdateManifest { version = version, files = files.Select((f, i) => {
            byte[] b = Encoding.UTF8.GetBytes(f.text);
            File.WriteAllBytes(Path.Combine(web, "f" + i), b);
            return new UpdateFile { path = f.path, bytes = b.Length, sha256 = Hex(b), url = Updater.Releases + "f" + i, region = f.region };
        }).ToList() };
        File.WriteAllText(Path.Combine(web, "update.json"), Core.Json.Serialize(m));
        return m;
    }

    /// <summary>
    /// Returns null when the file does not exist.
    /// </summary>
    string Mod(string name) { string p = Path.Combine(root, "Data", "mods", name); return File.Exists(p) ? File.ReadAllText(p) : null; }

    [Fact]
    public void ChecksAppliesWithBackupAndShowsTheNewVersion()
    {
        // a.txt has no region and goes to every install. b.txt is for USA and c.txt for PAL, so
        // with a USA install c.txt is skipped and gets no download phase.
        Publish("2.2", (@"Data\mods\a.txt", "new", ""), (@"Data\mods\b.txt", "usa", "USA"), (@"Data\mods\c.txt", "pal", "PAL"));
        var m = Updater.CheckAsync(root, true).Result;
        Assert.Equal("2.2", m.version);
        var phases = new System.Collections.Generic.List<string>();
        // Apply returns null on success and reports each step's text through the callback.
        Assert.Null(Updater.Apply(root, inst, m, (f, t) => phases.Add(t)));
        Assert.Equal(("new", "usa", null), (Mod("a.txt"), Mod("b.txt"), Mod("c.txt")));
        Assert.Equal("old", File.ReadAllText(Path.Combine(root, "update", "backup", "Data", "mods", "a.txt")));
        Assert.Equal(new[] { @"Baixando Data\mods\a.txt", @"Baixando Data\mods\b.txt", "Atualizado para 2.2" }, phases);
        Assert.Equal("2.2", Updater.InstalledVersion(root));
        // Once the installed version is 2.2 the same manifest is no longer newer, so the check
        // returns null.
        Assert.Null(Updater.CheckAsync(root, true).Result);
    }

    [Fact]
    public void RefusesOrUndoesAndLeavesTheInstallationAsItWas()
    {
        var m = Publish("2.2", (@"Data\mods\a.txt", "new", ""));
        // "bad" has the same 3-byte length as "new", so only the SHA-256 tells them apart.
        File.WriteAllText(Path.Combine(web, "f0"), "bad");
        Assert.Equal(@"atualização desfeita: Data\mods\a.txt chegou diferente do esperado (tamanho ou SHA-256)", Updater.Apply(root, inst, m, (f, t) => { }));
        Assert.Equal("old", Mod("a.txt"));

        // One file has a non-GitHub https URL with a correct hash, the other the server's URL with
        // no hash. Each alone is refused with E401 and a.txt is left as it was.
        foreach (var f in new[] { new UpdateFile { url = "https://example.invalid/f0" }, new UpdateFile { url = Updater.Releases + "f0" } })
        {
            f.path = @"Data\mods\a.txt"; f.sha256 = f.url.StartsWith("https") ? Hex(Encoding.UTF8.GetBytes("new")) : null; f.bytes = 3;
            Assert.Equal(@"E401 · atualização recusada: arquivo sem endereço do GitHub ou sem SHA-256 (Data\mods\a.txt)",
                Updater.Apply(root, inst, new UpdateManifest { version = "2.2", files = new[] { f }.ToList() }, (x, t) => { }));
        }

        // O segundo destino e uma pasta: a troca do primeiro e desfeita.
        m = Publish("2.2", (@"Data\mods\a.txt", "new", ""), (@"Data\mods\d", "dir", ""));
        Directory.CreateDirectory(Path.Combine(root, "Data", "mods", "d"));
        Assert.StartsWith("atualização desfeita, nada mudou: ", Updater.Apply(root, inst, m, (f, t) => { }));
        Assert.Equal("old", Mod("a.txt"));
        Assert.Equal("2.1", Updater.InstalledVersion(root));
    }

    [Fact]
    public void TheAutomaticCheckWaitsADayTheForcedOneDoesNot()
    {
        Publish("2.2");
        // Counts the server's log lines for update.json, one per request for the manifest.
        Func<int> asked = () => File.Exists(log) ? File.ReadAllLines(log).Count(l => l.StartsWith("update.json")) : 0;
        // The first automatic check asks the server. The second, on the same day, returns null
        // without a request, and a forced check asks again.
        Assert.NotNull(Updater.CheckAsync(root, false).Result);
        Assert.Null(Updater.CheckAsync(root, false).Result);
        Assert.Equal(1, asked());
        Assert.NotNull(Updater.CheckAsync(root, true).Result);
        Assert.Equal(2, asked());
    }
}
