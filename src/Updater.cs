// Atualizacoes: o manifesto update.json do endereco de versoes; os arquivos da edicao instalada sao
// baixados para update\, conferidos por tamanho e SHA-256 e trocados, com os antigos em update\backup.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
static class Updater {
    // Endereco dos arquivos da versao publicada; MGSTT_RELEASES aponta para outro servidor.
    public static string Releases => Environment.GetEnvironmentVariable("MGSTT_RELEASES") ?? "https://github.com/Syvinex/Syvinex-TwinSnakes-PC/releases/latest/download/";
    // Nada no codigo desliga as atualizacoes.
    public static bool Enabled => true;
    // A verificacao automatica roda no maximo uma vez por dia; a pedida pelo usuario sempre roda.
    static readonly TimeSpan Interval = TimeSpan.FromDays(1);

    // Versao instalada por atualizacao e hora da ultima verificacao: update\state.json.
    static string StateFile(string root) => Core.Safe(root, @"update\state.json");
    static UpdateState State(string root) => File.Exists(StateFile(root)) ? Core.Read<UpdateState>(StateFile(root)) : new UpdateState();
    static void Save(string root, UpdateState s) {
        Directory.CreateDirectory(Core.Safe(root, "update"));
        File.WriteAllText(StateFile(root), Core.Json.Serialize(s), new UTF8Encoding(false));
    }

    public static string InstalledVersion(string root) => State(root).version ?? Core.Read<Installed>(Core.Safe(root, "installation.json")).version;

    // O manifesto publicado quando a versao dele e mais nova que a instalada; senao, ou sem rede, null.
    public static Task<UpdateManifest> CheckAsync(string root, bool force) => Task.Run<UpdateManifest>(() => {
        UpdateState s = State(root);
        DateTime last;
        if (!force && DateTime.TryParse(s.checkedAt, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out last) && DateTime.UtcNow - last < Interval) return null;
        UpdateManifest m;
        try { using (var w = new WebClient { Encoding = Encoding.UTF8 }) m = Core.Json.Deserialize<UpdateManifest>(w.DownloadString(Releases + "update.json")); }
        catch (WebException) { return null; }
        s.checkedAt = DateTime.UtcNow.ToString("o");
        Save(root, s);
        return new Version(m.version) > new Version(InstalledVersion(root)) ? m : null;
    });

    static string Sha(string f) { using (var s = File.OpenRead(f)) using (var h = SHA256.Create()) return BitConverter.ToString(h.ComputeHash(s)).Replace("-", ""); }

    // null: atualizado. Senao, a mensagem para a janela; qualquer falha devolve os arquivos trocados.
    public static string Apply(string root, Installed i, UpdateManifest m, Action<double, string> p) {
        List<UpdateFile> files = m.files.Where(f => string.IsNullOrEmpty(f.region) || f.region == i.region).ToList();
        UpdateFile bad = files.FirstOrDefault(f => f.url == null || !f.url.StartsWith(Releases, StringComparison.Ordinal) || string.IsNullOrEmpty(f.sha256));
        if (bad != null) return Core.Friendly(Err.E(401, Lang.F("atualização recusada: arquivo sem endereço do GitHub ou sem SHA-256 ({0})", bad.path)));
        string up = Core.Safe(root, "update"), backup = Core.Safe(root, @"update\backup");
        var done = new List<string[]>(); // destino e backup (null: arquivo novo)
        long total = Math.Max(1, files.Sum(f => f.bytes)), got = 0;
        try {
            // Tudo e baixado e conferido antes de mexer na instalacao.
            using (var w = new WebClient())
                foreach (UpdateFile f in files) {
                    p((double)got / total, "Baixando " + f.path);
                    string tmp = Core.Safe(up, f.path);
                    Directory.CreateDirectory(Path.GetDirectoryName(tmp));
                    w.DownloadFile(f.url, tmp);
                    if (new FileInfo(tmp).Length != f.bytes || !string.Equals(Sha(tmp), f.sha256, StringComparison.OrdinalIgnoreCase))
                        return Lang.F("atualização desfeita: {0} chegou diferente do esperado (tamanho ou SHA-256)", f.path);
                    got += f.bytes;
                }
            foreach (UpdateFile f in files) {
                string to = Core.Placed(root, f.path), old = File.Exists(to) ? Core.Safe(backup, f.path) : null;
                if (old != null) { Directory.CreateDirectory(Path.GetDirectoryName(old)); File.Delete(old); File.Move(to, old); }
                done.Add(new[] { to, old });
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Move(Core.Safe(up, f.path), to);
            }
            UpdateState s = State(root);
            s.version = m.version;
            Save(root, s);
        } catch (Exception e) {
            foreach (string[] d in done) { if (File.Exists(d[0])) File.Delete(d[0]); if (d[1] != null) File.Move(d[1], d[0]); }
            return Lang.S(done.Count == 0 ? "atualização não aplicada: " : "atualização desfeita, nada mudou: ") + Core.Friendly(e);
        }
        p(1, "Atualizado para " + m.version);
        return null;
    }
}
