// Pacotes de dados pelo comando install: os da edicao escolhida, lidos do pacote do instalador ou
// baixados do servidor de versoes (stand-in stubs/release_server.py), o download cortado que
// continua, e a falha de cada conferencia sem deixar a pasta de staging.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

/// <summary>
/// Runs the install command against a package built per test, whose payload\data.json lists data
/// packs: some sit beside the manifest, some are served over HTTP by a python3 process, and some
/// exist nowhere. The tests then check the assembled files, the server's request log and the error
/// text. The constructor makes two small USA discs. Serve must run before Install, because Install
/// points MGSTT_RELEASES at the port Serve picked, and Dispose ends that process. Package records
/// each file's bytes in made, keyed by pack name plus index, for later comparison.
/// </summary>
public class DataPacksTests : IDisposable
{
    /// <summary>
    /// web holds what the server serves, dir holds the two discs, and log receives one line per
    /// request the server answers.
    /// </summary>
    readonly string web = T.Temp(), dir = T.Temp(), log = Path.Combine(T.Temp(), "log"), d1, d2;
    readonly Dictionary<string, byte[]> made = new Dictionary<string, byte[]>();
    Process server;
    int port;

    public DataPacksTests()
    {
        d1 = T.Disc(Path.Combine(dir, "1.iso"), "GGSEA4", 0, new Dictionary<string, byte[]> { { "a.bin", Encoding.ASCII.GetBytes("um") } });
        d2 = T.Disc(Path.Combine(dir, "2.iso"), "GGSEA4", 1, new Dictionary<string, byte[]> { { "a.bin", Encoding.ASCII.GetBytes("dois") } });
    }

    void Serve(params string[] extra)
    {
        // Binding port 0 lets the system choose a free port; the listener is stopped at once so
        // the server process can bind that port.
        var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
        port = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop();
        string d = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(d, "stubs", "release_server.py"))) d = Path.GetDirectoryName(d.TrimEnd('/', '\\'));
        server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(d, "stubs", "release_server.py")}\" \"{web}\" {port} --log \"{log}\" " + string.Join(" ", extra)) { UseShellExecute = false });
        // Retries the connection 100 times about 100 ms apart while the server starts; on the
        // 101st failure the filter is false and the exception escapes.
        for (int i = 0; ; i++)
            try { new TcpClient("127.0.0.1", port).Close(); break; } catch when (i < 100) { System.Threading.Thread.Sleep(100); }
    }

    public void Dispose() { server.Kill(); server.WaitForExit(); }

    // Compacta com os modulos lzma (cru, LZMA1 com props 93 ou LZMA2) e bz2 do python3.
    static byte[] Pack(string codec, byte[] data)
    {
        string i = Path.Combine(T.Temp(), "in"), o = i + ".z";
        File.WriteAllBytes(i, data);
        // FORMAT_RAW writes no header, so the installer gets lc/lp/pb from the manifest; python's
        // LZMA1 defaults lc=3, lp=0, pb=2 give (2*5+0)*9+3 = 93.
        Process.Start(new ProcessStartInfo("python3", "-c \"import lzma,bz2,sys;c,i,o=sys.argv[1:];d=open(i,'rb').read();open(o,'wb').write(bz2.compress(d) if c=='bzip2' else "
            + "lzma.compress(d,format=lzma.FORMAT_RAW,filters=[{'id':lzma.FILTER_LZMA1 if c=='lzma' else lzma.FILTER_LZMA2}]))\" " + $"{codec} \"{i}\" \"{o}\"") { UseShellExecute = false }).WaitForExit();
        return File.ReadAllBytes(o);
    }

    // Pacote do instalador da edicao USA com payload\data.json; cada pacote de dados (nome, codec,
    // regiao, onde fica: "payload", "web" ou em lugar nenhum) monta dois arquivos em Data\mods\.
    string Package(params (string name, string codec, string region, string at)[] packs)
    {
        string pkg = T.Package(new[] { ("USA", "GGSEA4", T.Sha(File.ReadAllBytes(d1)), T.Sha(File.ReadAllBytes(d2))) });
        // The fixed seed makes the bytes repeat across runs; Next's upper bound is exclusive, so
        // only 'a' to 'd' appear, which keeps the data compressible.
        var rnd = new Random(5);
        var list = packs.Select(p =>
        {
            var all = new MemoryStream();
            var files = Enumerable.Range(0, 2).Select(k =>
            {
                byte[] b = Enumerable.Range(0, 5000).Select(_ => (byte)rnd.Next('a', 'e')).ToArray();
                made[p.name + k] = b; all.Write(b, 0, b.Length);
                return new { path = @"Data\mods\" + p.name + k, bytes = b.Length, sha256 = T.Sha(b) };
            }).ToList();
            byte[] z = Pack(p.codec, all.ToArray());
            // An empty at writes no file, so the pack is only listed; the PAL pack uses this to
            // show another edition's pack is never requested.
            if (p.at != "") File.WriteAllBytes(Path.Combine(p.at == "web" ? web : Path.Combine(pkg, "payload"), p.name), z);
            return new { p.name, p.region, bytes = z.Length, sha256 = T.Sha(z), p.codec, props = 93, files };
        }).ToList();
        File.WriteAllText(Path.Combine(pkg, "payload", "data.json"), Core.Json.Serialize(new { packs = list }));
        return pkg;
    }

    (int code, string output, string dest) Install(string pkg)
    {
        string dest = Path.Combine(T.Temp(), "MGSTT");
        var r = T.Run(pkg, new Dictionary<string, string> { { "MGSTT_RELEASES", $"http://127.0.0.1:{port}/" } }, "install", dest, d1, d2);
        return (r.code, r.output, dest);
    }

    [Fact]
    public void InstallsTheEditionsPacksReadOrDownloadedAndResumesACutDownload()
    {
        // The expected log shows a request without a range, then bytes=100-: the first response
        // stopped after 100 bytes and Download asked for the rest.
        Serve("--cut", "usa.lzma=100");
        var r = Install(Package(("comum.lzma2", "lzma2", "", "payload"), ("usa.lzma", "lzma", "USA", "web"), ("usa.bz2", "bzip2", "USA", "web"), ("pal.bz2", "bzip2", "PAL", "")));
        Assert.True(r.code == 0, r.output);
        foreach (string f in new[] { "comum.lzma20", "comum.lzma21", "usa.lzma0", "usa.lzma1", "usa.bz20", "usa.bz21" })
            Assert.Equal(made[f], File.ReadAllBytes(Path.Combine(r.dest, "rt", "mods", f)));
        Assert.False(File.Exists(Path.Combine(r.dest, "rt", "mods", "pal.bz20")));
        Assert.Equal(new[] { "usa.lzma -", "usa.lzma bytes=100-", "usa.bz2 -" }, File.ReadAllLines(log));
        Assert.Contains(@"Data\\mods\\usa.bz21", File.ReadAllText(Path.Combine(r.dest, "installed-resources.json")));
    }

    [Fact]
    public void FailsWithTheReasonOnADamagedPackOrManifestAndLeavesNoStage()
    {
        Serve();
        // Flipping one bit in the middle keeps the size but changes the SHA-256.
        void Spoil(string f) { byte[] b = File.ReadAllBytes(f); b[b.Length / 2] ^= 1; File.WriteAllBytes(f, b); }
        string Json(string pkg) => Path.Combine(pkg, "payload", "data.json");
        var cases = new (Action<string> spoil, string message)[]
        {
            (p => File.WriteAllText(Json(p), "{\"packs\":"), "E205 · Manifesto de dados inválido"),
            (p => Spoil(Path.Combine(p, "payload", "comum.lzma2")), "E204 · Pacote local corrompido: comum.lzma2"),
            (p => Spoil(Path.Combine(web, "usa.bz2")), "E999 · Download corrompido: usa.bz2"),
            (p => File.WriteAllText(Json(p), File.ReadAllText(Json(p)).Replace("\"lzma2\"", "\"bzip2\"")), "E205 · Falha ao descompactar comum.lzma2"),
            (p => File.WriteAllText(Json(p), File.ReadAllText(Json(p)).Replace(T.Sha(made["comum.lzma21"]), new string('0', 64))), @"E205 · Montagem conferida falhou: Data\mods\comum.lzma21"),
        };
        // Each case builds a new package, which also rewrites usa.bz2 in web, so one case's damage
        // does not carry into the next.
        foreach (var c in cases)
        {
            string pkg = Package(("comum.lzma2", "lzma2", "", "payload"), ("usa.bz2", "bzip2", "USA", "web"));
            c.spoil(pkg);
            var r = Install(pkg);
            Assert.True(r.code == 1 && r.output.Contains(c.message), c.message + ": " + r.output);
            // The folder that would hold dest must be empty, showing the failed install left no
            // staging folder behind.
            Assert.Empty(Directory.GetFileSystemEntries(Path.GetDirectoryName(r.dest)));
        }
    }
}
