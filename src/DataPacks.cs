/*
 * Pacotes de dados do jogo. O pacote do instalador traz o manifesto em payload\data.json; sem ele
 * não há dados a instalar. Formato:
 *   { "packs": [ { "name": "comum.lzma2", "region": "" (todas) ou "USA"..., "bytes": tamanho do pacote,
 *     "sha256": do pacote, "codec": "lzma" (LZMA cru, props = byte lc/lp/pb, ex. 93) | "lzma2" (LZMA2 cru) | "bzip2",
 *     "props": 93, "files": [ { "path": "Data\\mods\\x.bin", "bytes": n, "sha256": "..." } ] } ] }
 * Os arquivos de um pacote vêm um após o outro no fluxo descompactado, na ordem da lista.
 * Um pacote que está ao lado do manifesto é lido dali; os outros são baixados do endereço de
 * versões (Updater.Releases + name) para a pasta temporária, continuando de onde pararam.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;

class DataPack {
    public string name { get; set; }
    public string region { get; set; }
    public long bytes { get; set; }
    public string sha256 { get; set; }
    public string codec { get; set; }
    public int props { get; set; }
    public List<FileEntry> files { get; set; }
}

class DataManifest {
    public List<DataPack> packs { get; set; }
}

static class DataPacks {
    public static string Source() {
        string p = Core.Safe(Core.Root, @"payload\data.json");
        return File.Exists(p) ? p : null;
    }

    public static DataManifest Load(string src) {
        DataManifest d = null;
        try { d = Core.Read<DataManifest>(src); } catch (ArgumentException) { } catch (InvalidOperationException) { }
        if (d?.packs == null) throw Err.E(205, Lang.S("Manifesto de dados inválido"));
        return d;
    }

    // Pacotes da edição: os de todas as regiões e os da região escolhida.
    static IEnumerable<DataPack> Of(DataManifest d, string r) => d.packs.Where(p => string.IsNullOrEmpty(p.region) || p.region == r);

    // Bytes dos pacotes da edição, lidos ou baixados.
    public static long DownloadBytes(DataManifest d, string r) => Of(d, r).Sum(p => p.bytes);

    // Bytes dos arquivos que os pacotes da edição montam.
    public static long UnpackedBytes(DataManifest d, string r) => Of(d, r).Sum(p => p.files.Sum(f => f.bytes));

    static string Hex(byte[] b, int at, int n) { using (var h = SHA256.Create()) return BitConverter.ToString(h.ComputeHash(b, at, n)).Replace("-", ""); }

    public static List<FileEntry> Install(string src, DataManifest d, string r, string stage, Progress pr, CancellationToken ct) {
        var made = new List<FileEntry>();
        foreach (DataPack p in Of(d, r)) {
            string local = Core.Safe(Path.GetDirectoryName(src), p.name);
            byte[] packed;
            if (File.Exists(local)) {
                pr.Phase = "Lendo o pacote " + p.name;
                packed = File.ReadAllBytes(local);
                if (!string.Equals(Hex(packed, 0, packed.Length), p.sha256, StringComparison.OrdinalIgnoreCase))
                    throw Err.E(204, Lang.S("Pacote local corrompido: ") + p.name);
                Interlocked.Add(ref pr.Done, p.bytes);
            } else {
                pr.Phase = "Baixando o pacote " + p.name;
                string part = Path.Combine(Path.GetTempPath(), "MGSTT-" + p.sha256 + ".part");
                Download(Updater.Releases + p.name, part, p.bytes, pr, ct);
                packed = File.ReadAllBytes(part);
                File.Delete(part);
                if (!string.Equals(Hex(packed, 0, packed.Length), p.sha256, StringComparison.OrdinalIgnoreCase))
                    throw Err.E(999, Lang.S("Download corrompido: ") + p.name);
            }
            ct.ThrowIfCancellationRequested();
            pr.Phase = "Descompactando " + p.name;
            int n = (int)p.files.Sum(f => f.bytes);
            byte[] raw;
            try { raw = p.codec == "lzma" ? Lzma.DecodeLzma(packed, new[] { (byte)p.props }, n) : p.codec == "lzma2" ? Lzma.DecodeLzma2(packed, n) : Bzip2.Decode(packed, n); }
            catch (Exception) { throw Err.E(205, Lang.S("Falha ao descompactar ") + p.name); }
            int at = 0;
            foreach (FileEntry f in p.files) {
                if (!string.Equals(Hex(raw, at, (int)f.bytes), f.sha256, StringComparison.OrdinalIgnoreCase))
                    throw Err.E(205, Lang.S("Montagem conferida falhou: ") + f.path);
                string to = Core.Safe(stage, Core.StorePath(f.path));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                using (var o = new FileStream(to, FileMode.CreateNew)) o.Write(raw, at, (int)f.bytes);
                at += (int)f.bytes;
                Interlocked.Add(ref pr.Done, f.bytes);
                made.Add(f);
            }
        }
        return made;
    }

    // Baixa para part, pedindo só o que falta (Range) enquanto cada resposta trouxer algo.
    static void Download(string url, string part, long bytes, Progress pr, CancellationToken ct) {
        long have = File.Exists(part) ? new FileInfo(part).Length : 0, before = -1;
        Interlocked.Add(ref pr.Done, have);
        byte[] buf = new byte[1 << 20];
        while (have < bytes && have > before) {
            before = have;
            var q = (HttpWebRequest)WebRequest.Create(url);
            if (have > 0) q.AddRange(have);
            try {
                using (WebResponse w = q.GetResponse())
                using (Stream s = w.GetResponseStream())
                using (var o = new FileStream(part, FileMode.Append)) {
                    int k;
                    while ((k = s.Read(buf, 0, buf.Length)) > 0) {
                        ct.ThrowIfCancellationRequested();
                        o.Write(buf, 0, k);
                        have += k;
                        Interlocked.Add(ref pr.Done, k);
                    }
                }
            } catch (IOException) when (have > before) { } // conexão caiu no meio: pede o resto
        }
    }
}
