// Conferência dos discos do usuário: o que o arquivo é (101-109), de que edição é, e o
// conteúdo que a tabela de arquivos (FST) lista, comparado ao dos discos originais.
// Os SHA-256 dos arquivos dos discos originais vêm do pacote, em payload\content.json:
// { "USA": [ { "caminho/no/disco": "sha256", ... }, { ... disco 2 ... } ], "PAL": [...], ... }
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

static class DiscCheck
{
    // Ids dos discos do jogo e a edição que cada um mostra (Japão e Coreia têm o mesmo id).
    static readonly Dictionary<string, string> Editions = new Dictionary<string, string>
    {
        { "GGSEA4", "América do Norte" }, { "GGSPA4", "Europa (PAL)" }, { "GGSJA4", "Japão/Coreia" },
    };
    static readonly Dictionary<string, string> Names = new Dictionary<string, string>
    {
        { "USA", "América do Norte" }, { "PAL", "Europa" }, { "JAP", "Japão" }, { "KO", "Coreia" },
    };
    static Dictionary<string, List<Dictionary<string, string>>> s_known;

    public static string Edition(string id) { string n; return Editions.TryGetValue(id, out n) ? Lang.S(n) : id; }
    public static string RegionName(string r) { string n; return r != null && Names.TryGetValue(r, out n) ? Lang.S(n) : r; }

    static uint Be32(byte[] b, int o) { return (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]); }
    static bool Starts(byte[] b, params byte[] m) { return b.Length >= m.Length && m.Select((x, i) => b[i] == x).All(x => x); }

    // Recusa, com o código e a frase de cada caso, o que não é um disco do jogo inteiro e legível.
    public static void Inspect(string p)
    {
        using (Stream s = DiscImage.Open(p))
        {
            byte[] h = new byte[0x440];
            int n = Read(s, 0, h);
            if (Starts(h, 0x50, 0x4B, 3, 4) || Starts(h, 0x37, 0x7A, 0xBC, 0xAF, 0x27, 0x1C) || Starts(h, 0x52, 0x61, 0x72, 0x21))
                throw Err.E(101, Lang.S("Este arquivo está compactado (.zip, .7z ou .rar): extraia a ISO de dentro dele primeiro."));
            if (Starts(h, 0x52, 0x56, 0x5A, 1) || Starts(h, 0x57, 0x49, 0x41, 1) || Starts(h, 1, 0xC0, 0x0B, 0xB1) || Starts(h, 0x43, 0x49, 0x53, 0x4F))
                throw Err.E(109, Lang.S("Imagem comprimida (RVZ, WIA, GCZ ou CISO). No Dolphin: botão direito no jogo › Converter arquivo › formato ISO; depois escolha o .iso gerado."));
            if (n < h.Length) throw Err.E(103, Lang.S("Este arquivo não é uma imagem de disco."));
            if (Be32(h, 0x18) == 0x5D1C9EA3) throw Err.E(102, Lang.S("Este é um disco de Wii, não de GameCube."));
            if (Be32(h, 0x1C) != 0xC2339F3D) throw Err.E(104, Lang.S("Este arquivo não é uma imagem de disco de GameCube."));
            string id = Encoding.ASCII.GetString(h, 0, 6);
            if (!Editions.ContainsKey(id)) throw Err.E(105, Lang.F("Este disco é de outro jogo ({0}). Escolha os discos de Metal Gear Solid: The Twin Snakes.", id));
            if (h[6] > 1) throw Err.E(106, Lang.S("Não parece um disco do jogo"));
            long end = Files(s, h).Max(f => f.Item2 + f.Item3);
            if (end > s.Length) throw Err.E(107, Lang.F("O arquivo do disco está incompleto: faltam {0:0} MB no fim (download ou cópia interrompidos). Baixe ou copie de novo.", (end - s.Length) / 1048576.0));
        }
    }

    static int Read(Stream s, long at, byte[] b)
    {
        s.Position = at;
        int n = 0, k;
        while (n < b.Length && (k = s.Read(b, n, b.Length - n)) > 0) n += k;
        return n;
    }

    // Os arquivos da FST com caminho completo, posição e tamanho; uma tabela inconsistente é o erro 108.
    static List<Tuple<string, long, long>> Files(Stream s, byte[] h)
    {
        long at = Be32(h, 0x424), size = Be32(h, 0x428);
        Exception bad = Err.E(108, Lang.S("A tabela de arquivos do disco está danificada."));
        if (size < 12 || at + size > s.Length) throw bad;
        byte[] t = new byte[size];
        Read(s, at, t);
        long count = Be32(t, 8), names = count * 12;
        if (t[0] != 1 || count < 1 || names > size) throw bad;
        var files = new List<Tuple<string, long, long>>();
        var dirs = new Stack<Tuple<string, long>>();
        for (int i = 1; i < count; i++)
        {
            while (dirs.Count > 0 && i >= dirs.Peek().Item2) dirs.Pop();
            int o = i * 12;
            long name = names + (Be32(t, o) & 0xFFFFFF), stop = name;
            while (stop < size && t[stop] != 0) stop++;
            if (stop >= size) throw bad;
            string path = (dirs.Count > 0 ? dirs.Peek().Item1 : "") + Encoding.ASCII.GetString(t, (int)name, (int)(stop - name));
            if (t[o] == 1)
            {
                if (Be32(t, o + 8) <= i || Be32(t, o + 8) > count) throw bad;
                dirs.Push(Tuple.Create(path + "/", (long)Be32(t, o + 8)));
            }
            else files.Add(Tuple.Create(path, (long)Be32(t, o + 4), (long)Be32(t, o + 8)));
        }
        return files;
    }

    // Resumo de uma lista caminho -> SHA-256: o mesmo para o disco lido e para a lista do pacote.
    static string Digest(IEnumerable<KeyValuePair<string, string>> files)
    {
        string lines = string.Concat(files.OrderBy(f => f.Key, StringComparer.Ordinal).Select(f => f.Key + " " + f.Value.ToLowerInvariant() + "\n"));
        using (SHA256 sha = SHA256.Create())
            return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(lines))).Replace("-", "").ToLowerInvariant();
    }

    // SHA-256 de cada arquivo que a FST lista, lido da imagem.
    static Dictionary<string, string> Hashes(string p, Progress pr, CancellationToken ct)
    {
        var d = new Dictionary<string, string>();
        using (Stream s = DiscImage.Open(p))
        {
            byte[] h = new byte[0x440], buf = new byte[1 << 20];
            Read(s, 0, h);
            long read = 0;
            foreach (var f in Files(s, h))
                using (SHA256 sha = SHA256.Create())
                {
                    s.Position = f.Item2;
                    for (long left = f.Item3; left > 0;)
                    {
                        ct.ThrowIfCancellationRequested();
                        int n = s.Read(buf, 0, (int)Math.Min(buf.Length, left));
                        if (n <= 0) break;
                        sha.TransformBlock(buf, 0, n, null, 0);
                        left -= n; read += n;
                        if (pr != null) Interlocked.Add(ref pr.Done, n);
                    }
                    sha.TransformFinalBlock(buf, 0, 0);
                    d[f.Item1] = BitConverter.ToString(sha.Hash).Replace("-", "").ToLowerInvariant();
                }
            // O total contou a imagem inteira: o resto dela conta como conferido.
            if (pr != null) Interlocked.Add(ref pr.Done, Math.Max(0, s.Length - read));
        }
        return d;
    }

    public static string Content(string p, Progress pr, CancellationToken ct) { return Digest(Hashes(p, pr, ct)); }

    static List<Dictionary<string, string>> Known(string region)
    {
        if (s_known == null)
        {
            string f = Core.Safe(Core.Root, @"payload\content.json");
            s_known = File.Exists(f) ? Core.Read<Dictionary<string, List<Dictionary<string, string>>>>(f) : new Dictionary<string, List<Dictionary<string, string>>>();
        }
        List<Dictionary<string, string>> l;
        return region != null && s_known.TryGetValue(region, out l) ? l : null;
    }

    // Resumo do conteúdo do disco original (1 ou 2) da edição, ou null se o pacote não o tem.
    public static string KnownContent(string r, int d)
    {
        var l = Known(r);
        return l != null && l.Count >= d ? Digest(l[d - 1]) : null;
    }

    // A edição cujo disco original tem esse conteúdo, ou null.
    public static string RegionOf(string c) { return Core.Regions.FirstOrDefault(r => KnownContent(r, 1) == c || KnownContent(r, 2) == c); }

    // Mensagem do disco alterado (113), com a revisão quando não é a conhecida. Se só um arquivo
    // difere do original, o erro é 114 e nomeia esse arquivo.
    public static string Mismatch(int d, string p)
    {
        string id; int rev;
        using (Stream s = DiscImage.Open(p)) { byte[] h = new byte[8]; Read(s, 0, h); id = Encoding.ASCII.GetString(h, 0, 6); rev = h[7]; }
        Dictionary<string, string> mine = Hashes(p, null, CancellationToken.None);
        var diffs = Core.LoadBundle().discs.Where(x => x.id == id).Select(x => Known(x.region)).Where(l => l != null && l.Count >= d)
            .Select(l => l[d - 1].Keys.Union(mine.Keys).Where(k => !l[d - 1].ContainsKey(k) || !mine.ContainsKey(k) || !string.Equals(l[d - 1][k], mine[k], StringComparison.OrdinalIgnoreCase)).ToList())
            .OrderBy(x => x.Count).FirstOrDefault();
        if (diffs != null && diffs.Count == 1) throw Err.E(114, Lang.F("O arquivo {0} do seu disco não é o esperado", diffs[0]));
        string m = Lang.F("O Disco {0} ({1}) não é o jogo original: o conteúdo foi alterado (tradução, patch ou mod) ou está danificado. Use um dump limpo dos seus próprios discos.", d, Edition(id));
        return rev != 0 ? m + " " + Lang.F("(revisão {0} do disco; o instalador conhece a revisão 0)", rev) : m;
    }
}
