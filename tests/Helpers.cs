// Ajudantes dos testes: pastas temporarias, o programa rodado como o usuario o roda e
// imagens pequenas no formato do GameCube.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

static class T
{
    public static string Temp()
    {
        string d = Path.Combine(Path.GetTempPath(), "mgstt-test-" + Guid.NewGuid().ToString("N").Substring(0, 10));
        Directory.CreateDirectory(d);
        return d;
    }

    // Pasta de instalador nova: MGSTT.exe copiado ao lado de uma pasta payload vazia.
    public static string Installer()
    {
        string d = Temp();
        string bin = AppDomain.CurrentDomain.BaseDirectory;
        foreach (string f in new[] { "MGSTT.exe", "MGSTT.exe.config" })
            if (File.Exists(Path.Combine(bin, f))) File.Copy(Path.Combine(bin, f), Path.Combine(d, f));
        Directory.CreateDirectory(Path.Combine(d, "payload"));
        return d;
    }

    // Roda o MGSTT.exe da pasta com os argumentos, sob Mono fora do Windows.
    public static (int code, string output) Run(string dir, IDictionary<string, string> env, params string[] args)
    {
        string exe = Path.Combine(dir, "MGSTT.exe");
        string line = string.Join(" ", args.Select(a => "\"" + a + "\""));
        bool win = Environment.OSVersion.Platform == PlatformID.Win32NT;
        var si = new ProcessStartInfo(win ? exe : "mono", win ? line : "--debug \"" + exe + "\" " + line)
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
        si.EnvironmentVariables["MONO_IOMAP"] = "all";
        if (env != null) foreach (var kv in env) si.EnvironmentVariables[kv.Key] = kv.Value;
        using (var p = Process.Start(si))
        {
            var err = p.StandardError.ReadToEndAsync();
            string o = p.StandardOutput.ReadToEnd();
            if (!p.WaitForExit(300000)) { p.Kill(); throw new TimeoutException(line); }
            return (p.ExitCode, o + err.Result);
        }
    }

    static void Be32(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

    // Imagem de GameCube: cabecalho com id, numero do disco, revisao e marca magica, e uma
    // tabela de arquivos (FST) na raiz com os arquivos dados. size > 0 estende o arquivo
    // (esparso) ate esse tamanho.
    public static string Disc(string path, string id, int disc, IDictionary<string, byte[]> files, long size = 0, int revision = 0)
    {
        const int fstAt = 0x2440;
        var names = new MemoryStream();
        var offs = new List<int>();
        foreach (var f in files) { offs.Add((int)names.Length); byte[] n = Encoding.ASCII.GetBytes(f.Key); names.Write(n, 0, n.Length); names.WriteByte(0); }
        int entries = files.Count + 1, fstSize = entries * 12 + (int)names.Length;
        int dataAt = (fstAt + fstSize + 0x7FFF) & ~0x7FFF;
        int total = dataAt + files.Values.Sum(v => (v.Length + 31) & ~31);
        var img = new byte[total];
        Encoding.ASCII.GetBytes(id, 0, 6, img, 0);
        img[6] = (byte)disc; img[7] = (byte)revision;
        Be32(img, 0x1C, 0xC2339F3D);
        Encoding.ASCII.GetBytes("TEST DISC", 0, 9, img, 0x20);
        Be32(img, 0x424, fstAt); Be32(img, 0x428, (uint)fstSize); Be32(img, 0x42C, (uint)fstSize);
        img[fstAt] = 1; Be32(img, fstAt + 8, (uint)entries);
        int at = dataAt, i = 0;
        foreach (var f in files)
        {
            int e = fstAt + 12 * (i + 1);
            Be32(img, e, (uint)offs[i]); Be32(img, e + 4, (uint)at); Be32(img, e + 8, (uint)f.Value.Length);
            Buffer.BlockCopy(f.Value, 0, img, at, f.Value.Length);
            at += (f.Value.Length + 31) & ~31; i++;
        }
        names.ToArray().CopyTo(img, fstAt + entries * 12);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        using (var s = new FileStream(path, FileMode.Create)) { s.Write(img, 0, img.Length); if (size > total) s.SetLength(size); }
        return path;
    }

    public static string Sha(byte[] b) { using (var h = System.Security.Cryptography.SHA256.Create()) return BitConverter.ToString(h.ComputeHash(b)).Replace("-", "").ToLowerInvariant(); }

    // Pacote do instalador: payload\manifest.json com o launcher, o jogo e o arquivo que a
    // instalacao precisa, as edicoes dadas (regiao, id, SHA-256 dos discos 1 e 2) e, se dado,
    // payload\content.json com os SHA-256 dos arquivos dos discos originais.
    public static string Package(IEnumerable<(string region, string id, string d1, string d2)> discs, object content = null)
    {
        string d = Installer(), pay = Path.Combine(d, "payload");
        var files = new Dictionary<string, byte[]> { { "MGSTT.exe", File.ReadAllBytes(Path.Combine(d, "MGSTT.exe")) },
            { @"bin\game.exe", Encoding.ASCII.GetBytes("jogo") }, { @"Data\Config\gamecontrollerdb.saved.txt", Encoding.ASCII.GetBytes("db") } };
        foreach (var f in files) { Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(pay, f.Key.Replace('\\', '/')))); File.WriteAllBytes(Path.Combine(pay, f.Key.Replace('\\', '/')), f.Value); }
        var json = new System.Web.Script.Serialization.JavaScriptSerializer();
        File.WriteAllText(Path.Combine(pay, "manifest.json"), json.Serialize(new { version = "2.1", status = "beta",
            files = files.Select(f => new { path = f.Key, sha256 = Sha(f.Value), region = "", bytes = f.Value.Length }),
            discs = discs.Select(x => new { x.region, x.id, exe = @"bin\game.exe", x.d1, x.d2 }) }));
        if (content != null) File.WriteAllText(Path.Combine(pay, "content.json"), json.Serialize(content));
        return d;
    }
}
