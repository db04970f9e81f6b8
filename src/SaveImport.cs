/*
 * Reads saves from loose save files or whole card images, checks each one by decrypting its two
 * data blocks and comparing their combined CRC and version stamp, and can rewrite it for another
 * region. ReadFile and Collect turn files into CardSave records through CutGci or CardFiles and
 * then Describe. Import opens or creates the profile card with OurCard, runs Convert and Put for
 * each valid save, and writes the card through a temporary file. Card images keep two copies each
 * of the directory and of the block table, and Put rewrites both copies with a raised counter and
 * fresh checksums. DolphinFiles only gathers candidate paths for Collect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;

// Importacao de saves existentes para o cartao de memoria do perfil:
//   * de um MEMORY CARD inteiro (.raw, inclusive os do Dolphin);
//   * de SAVES soltos: .gci, .gcs, .sav.
// Cada save e conferido (CRC + carimbo da versao), convertido para a regiao do cartao
// e gravado; o cartao que ja existia vai antes para a pasta de backup.
internal static class SaveImport
{
    /// <summary>
    /// B is the card block size and E the size of a directory entry, which is also the GCI header
    /// that precedes the blocks.
    /// </summary>
    public const int B = 8192, E = 64;
    /// <summary>
    /// ExtraAt is where region conversion inserts or drops 4 bytes of the main block; MaxFiles
    /// entries of E bytes (8128) fit in a directory block before its counter at 0x1FFA.
    /// </summary>
    const int Second = 7168, ExtraAt = 222, MaxFiles = 127, CardMbit = 4;
    /// <summary>
    /// A new card starts with 64 - 3 - 2 = 59 free blocks, and Put keeps this many blocks free when
    /// it adds a save rather than replacing one.
    /// </summary>
    public const int Reserve = 3;

    /// <summary>
    /// The 'E' main block is 4 bytes shorter than the others, which is the gap ConvertMain closes.
    /// </summary>
    static int MainLen(char r) => r == 'E' ? 7012 : 7016;
    static uint StampOf(char r) => r == 'P' ? 1076007385u : r == 'E' ? 1075600579u : 1075948100u;

    /// <summary>
    /// Any value other than "USA" or "PAL" maps to 'J'.
    /// </summary>
    public static char RegionOfInstall(string r) => r == "USA" ? 'E' : r == "PAL" ? 'P' : 'J';
    public static string GameId(char r) => "GGS" + r + "A4";
    public static string RegionName(char r) => r == 'E' ? "USA" : r == 'P' ? "PAL" : "JAP/KO";
    /// <summary>
    /// For region 'E' this gives saves/GGSEA4_A.raw under the profile folder.
    /// </summary>
    public static string CardPath(string profDir, char r) => Path.Combine(profDir, "saves", GameId(r) + "_A.raw");

    // --- E/S de tamanho fixo ---
    static ushort Be16(byte[] p, int o) => (ushort)((p[o] << 8) | p[o + 1]);
    /// <summary>
    /// Big-endian, like every multi-byte field read or written in this class.
    /// </summary>
    static uint Be32(byte[] p, int o) => (uint)((p[o] << 24) | (p[o + 1] << 16) | (p[o + 2] << 8) | p[o + 3]);
    static void Put16(byte[] p, int o, int v) { p[o] = (byte)(v >> 8); p[o + 1] = (byte)v; }
    static void Put32(byte[] p, int o, uint v) { p[o] = (byte)(v >> 24); p[o + 1] = (byte)(v >> 16); p[o + 2] = (byte)(v >> 8); p[o + 3] = (byte)v; }
    /// <summary>
    /// Stops at the first zero byte, at n bytes or at the array end, then trims surrounding spaces.
    /// </summary>
    static string Ascii(byte[] p, int o, int n)
    {
        int l = 0;
        while (l < n && o + l < p.Length && p[o + l] != 0) l++;
        return System.Text.Encoding.ASCII.GetString(p, o, l).Trim();
    }

    // --- carimbos das versoes conhecidas do jogo ---
    static readonly uint[] Known = { 1076007385u, 1075600579u, 1075948100u };

    // --- cifra do save: LFSR de 14 taps, keystream do byte baixo do estado,
    //     cada byte cifrado depende tambem do anterior ---
    static readonly int[] Taps = { 0, 1, 3, 4, 6, 7, 9, 10, 11, 15, 21, 22, 31, 25 };
    /// <summary>
    /// The parity of the tapped bits is shifted in at the bottom, and the top bit drops out.
    /// </summary>
    static uint Lfsr(uint s)
    {
        uint f = 0;
        foreach (int t in Taps) f ^= (s >> t) & 1;
        return (s << 1) | f;
    }
    /// <summary>
    /// Each plain byte is the cipher byte minus the previous cipher byte minus the low byte of the
    /// stepped state. The seed is passed by ref so the second block's keystream continues where the
    /// main block's ended.
    /// </summary>
    static byte[] Decode(byte[] src, int off, int len, ref uint seed)
    {
        var r = new byte[len];
        byte prev = 0;
        for (int i = 0; i < len; i++)
        {
            seed = Lfsr(seed);
            byte c = src[off + i];
            r[i] = (byte)(c - prev - (seed & 255));
            prev = c;
        }
        return r;
    }
    /// <summary>
    /// Exact inverse of Decode: prev holds the previous cipher byte and starts at 0 on each call,
    /// just as it does in Decode.
    /// </summary>
    static void Encode(byte[] plain, byte[] dst, int off, ref uint seed)
    {
        byte prev = 0;
        for (int i = 0; i < plain.Length; i++)
        {
            seed = Lfsr(seed);
            byte p = plain[i];
            prev = (byte)(p + (seed & 255) + prev);
            dst[off + i] = prev;
        }
    }

    // --- CRC do save ---
    static uint Crc(byte[] d)
    {
        uint c = 0xFFFFFFFF;
        foreach (byte b in d)
        {
            // A byte with its high bit set is sign-extended before the XOR, so 0x80 XORs in
            // 0xFFFFFF80 and flips the upper 24 bits as well.
            c = (c ^ (((b & 0x80) != 0) ? (uint)(b | 0xFFFFFF00) : b)) & 0xFFFFFFFF;
            // One bit per step with the reflected polynomial 0xEDB88320; the result is inverted on
            // return.
            for (int j = 8; j != 0; j--) c = (c & 1) != 0 ? ((c >> 1) ^ 0xEDB88320) & 0xFFFFFFFF : (c >> 1) & 0x7FFFFFFF;
        }
        return c ^ 0xFFFFFFFF;
    }

    public const string ShortSave = "Arquivo curto demais: não é um save completo.";
    public const string NotSave = "Não é um save do Twin Snakes.";
    public const string BadCrc = "Save danificado: a conferência (CRC) não bate.";
    public const string UnknownStamp = "Save de uma versão desconhecida do jogo.";
    /// <summary>
    /// Matches the message text; null gives 0, and any other text, such as ShortSave or NotSave,
    /// gives 301.
    /// </summary>
    public static int ProblemCode(string p)
    {
        if (p == BadCrc) return 302;
        if (p == UnknownStamp) return 303;
        return p == null ? 0 : 301;
    }
    // null = e um save de verdade; senao o motivo em texto.
    static string ReadSave(byte[] f, char r, out byte[] main, out byte[] second, out uint stamp)
    {
        // f is the save without its 64-byte GCI header. The main block starts at 0x2020, and a
        // 17-byte trailer follows it: 0xAA, stamp at +4, 0x55 at +8, seed at +9, CRC at +13, then
        // the second block. For 'E', mainAt = 8224 + 7012 = 15236, so at least 22421 bytes are
        // needed.
        int mainLen = MainLen(r);
        int mainAt = 0x2020 + mainLen;
        // Early returns leave the outputs null and the stamp 0.
        main = second = null; stamp = 0;
        if (f.Length < mainAt + 17 + Second) return ShortSave;
        if (f[mainAt] != 0xAA || f[mainAt + 8] != 0x55) return NotSave;
        uint seed = Be32(f, mainAt + 9);
        main = Decode(f, 0x2020, mainLen, ref seed);
        second = Decode(f, mainAt + 17, Second, ref seed);
        stamp = Be32(f, mainAt + 4);
        // The CRC is checked before the stamp, so damaged data reports BadCrc even when its stamp
        // is also unknown.
        if ((Crc(main) ^ Crc(second)) != Be32(f, mainAt + 13)) return BadCrc;
        if (Array.IndexOf(Known, stamp) < 0) return UnknownStamp;
        return null;
    }
    // grava main+second cifrados, com o carimbo da regiao e o CRC, numa copia do save
    static byte[] WriteSave(byte[] f, char r, byte[] main, byte[] second)
    {
        int mainLen = MainLen(r);
        int mainAt = 0x2020 + mainLen;
        // Works on a clone, so bytes outside the two blocks and the trailer are kept as they were.
        var o = (byte[])f.Clone();
        uint crc = Crc(main) ^ Crc(second);
        // Writes use seed 0, which is stored in the trailer so ReadSave restarts the same
        // keystream; the CRC covers the plain data.
        uint seed = 0;
        Encode(main, o, 0x2020, ref seed);
        o[mainAt] = 0xAA; o[mainAt + 1] = o[mainAt + 2] = o[mainAt + 3] = 0x00;
        Put32(o, mainAt + 4, StampOf(r));
        o[mainAt + 8] = 0x55; Put32(o, mainAt + 9, 0); Put32(o, mainAt + 13, crc);
        Encode(second, o, mainAt + 17, ref seed);
        return o;
    }

    // --- conversao entre regioes (o bloco principal tem tamanhos diferentes) ---
    static byte[] ConvertMain(byte[] m, char from, char to)
    {
        // Going to 'E' drops bytes 222–225, so a 7016-byte block copies bytes 226–7015 to
        // 222–7011. Going from 'E' writes the value 1 at 222 and shifts bytes 222–7011 up by 4.
        int mFrom = MainLen(from), mTo = MainLen(to);
        if (mFrom == mTo) return m;
        var o = new byte[mTo];
        Buffer.BlockCopy(m, 0, o, 0, ExtraAt);
        if (mFrom > mTo) Buffer.BlockCopy(m, ExtraAt + 4, o, ExtraAt, mFrom - ExtraAt - 4);
        else { Put32(o, ExtraAt, 1); Buffer.BlockCopy(m, ExtraAt, o, ExtraAt + 4, mFrom - ExtraAt); }
        return o;
    }
    // GCI (cabecalho + blocos, cifrado como no cartao) do save na regiao pedida.
    public static byte[] Convert(CardSave s, char to)
    {
        // Reads the save with its own region's layout and stamp, and throws on any problem.
        var innerAll = new byte[s.Gci.Length - E];
        Buffer.BlockCopy(s.Gci, E, innerAll, 0, innerAll.Length);
        byte[] mainSame, secondSame; uint stampSame;
        string why = ReadSave(innerAll, s.Region, out mainSame, out secondSame, out stampSame);
        if (why != null) throw Err.E(ProblemCode(why), Lang.S(why));
        // An unchanged region with the matching stamp returns an untouched copy.
        if (s.Region == to && stampSame == StampOf(to)) return (byte[])s.Gci.Clone();
        var converted = WriteSave(innerAll, to, ConvertMain(mainSame, s.Region, to), secondSame);
        // The result has the same length as the input, because WriteSave keeps the inner length.
        // Only byte 3 of the header, the region letter of the game code, changes.
        var o = new byte[s.Gci.Length];
        Buffer.BlockCopy(s.Gci, 0, o, 0, E);
        o[3] = (byte)to;
        Buffer.BlockCopy(converted, 0, o, E, converted.Length);
        return o;
    }

    // --- reconhece um arquivo do jogo pelo codigo (GGS?A4) na posicao ---
    static bool IsOurs(byte[] g, int o)
    {
        // Accepts the six-byte codes GGSPA4, GGSEA4 and GGSJA4.
        return g.Length >= o + 6 && g[o] == (byte)'G' && g[o + 1] == (byte)'G' && g[o + 2] == (byte)'S'
            && (g[o + 3] == (byte)'P' || g[o + 3] == (byte)'E' || g[o + 3] == (byte)'J')
            && g[o + 4] == (byte)'A' && g[o + 5] == (byte)'4';
    }
    // recorta um GCI completo (cabecalho + blocos) a partir de off
    static byte[] CutGci(byte[] b, int off)
    {
        // The block count is the big-endian word at header offset 56. A count of 3 cuts 64 + 3 ×
        // 8192 bytes, and a zero count or short data returns null.
        if (b.Length < off + E + B || !IsOurs(b, off)) return null;
        int numBlocks = Be16(b, off + 56); if (numBlocks == 0) return null;
        if (b.Length < off + E + numBlocks * B) return null;
        var gci = new byte[E + numBlocks * B];
        Buffer.BlockCopy(b, off, gci, 0, gci.Length);
        return gci;
    }
    // confere o save e rotula
    static CardSave Describe(byte[] gci, string source)
    {
        // Region, name (bytes 8–39) and time (byte 40) come from the header, and byte 3 sets which
        // layout ReadSave uses.
        var s = new CardSave { Gci = gci, Region = (char)gci[3], Source = source };
        s.Name = Ascii(gci, 8, 32);
        s.Time = Be32(gci, 40);
        uint desc = Be32(gci, 60);
        // The word at 60 is an offset into the data, and the second text line is read 32 bytes
        // past it only when desc + 128 fits in the GCI.
        if (desc + E <= gci.Length - E) s.Line2 = Ascii(gci, E + (int)desc + 32, 32);
        var inner = new byte[gci.Length - E];
        Buffer.BlockCopy(gci, E, inner, 0, inner.Length);
        byte[] a, b; uint st;
        s.Problem = ReadSave(inner, s.Region, out a, out b, out st);
        s.Ok = s.Problem == null;
        // Only saves that pass the checks start out selected.
        s.Selected = s.Ok;
        return s;
    }

    // --- um arquivo: save solto (.gcs, .sav, .gci) ou cartao inteiro ---
    public static List<CardSave> ReadFile(string path)
    {
        var outL = new List<CardSave>();
        var fi = new FileInfo(path);
        // Missing files and files over 64 MiB give an empty list.
        if (!fi.Exists || fi.Length > 64L << 20) return outL;
        var f = File.ReadAllBytes(path);
        string ext = Path.GetExtension(path).ToLowerInvariant();
        byte[] gci = null;
        // A .gcs file carries 272 bytes before the GCI header, and a .sav file carries 128.
        if (ext == ".gcs" && f.Length > 272) gci = CutGci(f, 272);
        else if (ext == ".sav" && f.Length > 128)
        {   // troca a ordem dos bytes dos campos de 16 bits do cabecalho
            var g = (byte[])f.Clone();
            // These header fields are stored little-endian in .sav files, and each 16-bit field is
            // swapped here; the 32-bit field at 60 is swapped as two halves.
            foreach (int o in new[] { 128 + 6, 128 + 44, 128 + 46, 128 + 48, 128 + 50, 128 + 52, 128 + 60, 128 + 62 })
            { byte t = g[o]; g[o] = g[o + 1]; g[o + 1] = t; }
            gci = CutGci(g, 128);
        }
        else if (ext == ".gci" || IsOurs(f, 0)) gci = CutGci(f, 0);
        // If no single save can be cut, the file is parsed as a whole card, even when its
        // extension named a loose save.
        if (gci != null) { outL.Add(Describe(gci, path)); return outL; }
        // cartao inteiro
        foreach (var gf in CardFiles(f))
            if (IsOurs(gf, 0)) outL.Add(Describe(gf, path));
        return outL;
    }

    // --- somas de verificacao: soma e soma invertida das palavras Be16 ---
    static void Sum(byte[] p, int off, int len, out ushort s, out ushort inv)
    {
        int a = 0, b = 0;
        // Adds 16-bit words and their complements, truncated to 16 bits; an odd last byte is
        // ignored.
        for (int i = 0; i + 1 < len; i += 2) { int w = Be16(p, off + i); a += w; b += w ^ 0xFFFF; }
        s = (ushort)a; inv = (ushort)b;
        // A sum of 0xFFFF is stored as 0.
        if (s == 0xFFFF) s = 0;
        if (inv == 0xFFFF) inv = 0;
    }
    static bool SumOk(byte[] p, int off, int len, int at) { ushort s, i; Sum(p, off, len, out s, out i); return Be16(p, at) == s && Be16(p, at + 2) == i; }
    static void SetSum(byte[] p, int off, int len, int at) { ushort s, i; Sum(p, off, len, out s, out i); Put16(p, at, s); Put16(p, at + 2, i); }

    // Cartao valido = bloco do diretorio E bloco do BAT com somas boas; entre as duas copias
    // vale a de MAIOR contador. 0 = nenhuma copia valida.
    static bool DirOk(byte[] img, int blk) { return SumOk(img, blk * B, 8188, blk * B + 0x1FFC); }
    /// <summary>
    /// Block-table checksums sit at the block start and cover bytes 4–8191, while directory
    /// checksums sit at 0x1FFC and cover what comes before.
    /// </summary>
    static bool FatOk(byte[] img, int blk) { return SumOk(img, blk * B + 4, 8188, blk * B); }
    /// <summary>
    /// Compares the two copies at blocks first and first+1. The counter is at 0x1FFA for the
    /// directory and at 4 for the table. The signed 16-bit difference lets a wrap still count as
    /// newer: a=0xFFFF, b=0 gives 1, so b wins. Equal counters choose a.
    /// </summary>
    static int Current(byte[] img, int first, bool dir)
    {
        int a = first, b = first + 1;
        int at = dir ? 0x1FFA : 4;
        bool A = dir ? DirOk(img, a) : FatOk(img, a);
        bool B2 = dir ? DirOk(img, b) : FatOk(img, b);
        if (A && B2) return (short)(Be16(img, b * B + at) - Be16(img, a * B + at)) > 0 ? b : a;
        // 0 is never a valid result, because block 0 is the card header.
        if (!A && !B2) return 0;
        return A ? a : b;
    }
    static bool Formatted(byte[] img)
    {
        // Needs at least five whole blocks (header, two directories, two tables), a zero word at
        // 32 and a good checksum over the first 508 bytes.
        return img.Length >= 40960 && img.Length % B == 0 && Be16(img, 32) == 0 && SumOk(img, 0, 508, 508);
    }
    // arquivos do cartao (entradas do diretorio + cadeia de blocos do BAT)
    static List<byte[]> CardFiles(byte[] img)
    {
        var files = new List<byte[]>();
        if (img.Length < 40960 || img.Length % B != 0) return files;
        // The block table maps block n to the word at n*2, which is the next block of its chain.
        int dir = Current(img, 1, true), fat = Current(img, 3, false), blocks = img.Length / B;
        if (dir == 0 || fat == 0) return files;
        for (int i = 0; i < MaxFiles; i++)
        {
            int m = dir * B + i * E;
            // An entry whose first four bytes are all 0xFF is empty.
            if (Be32(img, m) == 0xFFFFFFFF) continue;
            int nb = Be16(img, m + 56), fb = Be16(img, m + 54);
            var gci = new byte[E + nb * B];
            Buffer.BlockCopy(img, m, gci, 0, E);
            bool ok = nb > 0;
            for (int k = 0; ok && k < nb; k++)
            {
                // Blocks below 5 or past the card end drop that file. The loop runs at most nb
                // times, so a cycle in the table cannot hang it.
                if (fb < 5 || fb >= blocks) { ok = false; break; }
                Buffer.BlockCopy(img, fb * B, gci, E + k * B, B);
                fb = Be16(img, fat * B + fb * 2);
            }
            if (ok) files.Add(gci);
        }
        return files;
    }
    public static int FreeBlocks(byte[] img)
    {
        int fat = Current(img, 3, false);
        // The free-block count is the word at offset 6 of the current table.
        return fat == 0 ? 0 : Be16(img, fat * B + 6);
    }

    // --- cartao NOVO 4 Mbit, formatado ---
    public static byte[] NewCard()
    {
        // 64 blocks of 8192 bytes make a 4 Mbit card, and it starts all 0xFF.
        var o = Enumerable.Repeat((byte)0xFF, 64 * B).ToArray();
        Array.Clear(o, 0, 512);
        ulong seed = (ulong)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 40500000L);
        long r = (long)seed;
        // The first 12 header bytes come from a linear congruential sequence seeded by the current
        // time, and bytes 12–19 hold the seed itself.
        for (int i = 0; i < 12; i++) { r = (r * 1103515245 + 12345) >> 16; o[i] = (byte)r; r = (r * 1103515245 + 12345) >> 16 & 0x7FFF; }
        for (int i = 0; i < 8; i++) o[12 + i] = (byte)(seed >> (56 - 8 * i));
        Put16(o, 0x20, 0); Put16(o, 0x22, 4); Put16(o, 0x24, 0);
        // The rest of the header up to the checksum is 0xFF before the sum is taken.
        for (int i = 0x26; i < 0x1FC; i++) o[i] = 255;
        SetSum(o, 0, 0x1FC, 0x1FC);
        int blocks = o.Length / B;
        // The entries stay 0xFF (empty). The counters 0 and 1 make block 2 the current directory.
        for (int t = 0; t < 2; t++) { int at = (1 + t) * B; Put16(o, at + 0x1FFA, t); SetSum(o, at, 0x1FFC, at + 0x1FFC); }
        for (int t = 0; t < 2; t++)
        {
            int at = (3 + t) * B;
            Array.Clear(o, at, B);
            // Free = 59, and last-allocated = 4, so the first allocation scans from block 5.
            Put16(o, at + 4, t); Put16(o, at + 6, (blocks - Reserve - 2) & 0xFFFF); Put16(o, at + 8, Reserve + 1);
            SetSum(o, at + 4, 0x1FFC, at);
        }
        return o;
    }

    // --- grava um arquivo, apagando antes os que tiverem o mesmo codigo e nome.
    //     Devolve se substituiu. Sem espaco lanca. ---
    static bool Put(byte[] img, byte[] gci)
    {
        // All edits go into the copies d and fb, so the image stays unchanged if a
        // NoSpaceException is thrown.
        int dir = Current(img, 1, true), fat = Current(img, 3, false), blocks = img.Length / B;
        var d = new byte[B]; Buffer.BlockCopy(img, dir * B, d, 0, B);
        var fb = new byte[B]; Buffer.BlockCopy(img, fat * B, fb, 0, B);
        int free = Be16(fb, 6);
        int slot = -1; bool replaced = false;
        for (int i = 0; i < MaxFiles; i++)
        {
            int m = i * E;
            if (Be32(d, m) == 0xFFFFFFFF) continue;
            bool same = true;
            // Matches on the game code (bytes 0–5) and the name (bytes 8–39); bytes 6–7 are
            // ignored.
            for (int k = 0; k < 6 && same; k++) same = d[m + k] == gci[k];
            for (int k = 8; k < 40 && same; k++) same = d[m + k] == gci[k];
            if (!same) continue;
            // Frees the whole chain of each match, and the first matching slot is reused.
            for (int o = Be16(d, m + 54), n = Be16(d, m + 56); n > 0 && o >= 5 && o < blocks; n--)
            { int nx = Be16(fb, o * 2); Put16(fb, o * 2, 0); free++; o = nx; }
            for (int k = 0; k < E; k++) d[m + k] = 255;
            if (slot < 0) slot = i;
            replaced = true;
        }
        for (int i = 0; slot < 0 && i < MaxFiles; i++) if (Be32(d, i * E) == 0xFFFFFFFF) slot = i;
        int need = Be16(gci, 56);
        // Replacing needs no reserve headroom. On a new card (59 free), adding a 3-block save
        // needs 3 ≤ 56.
        if (slot < 0 || need > free - (replaced ? 0 : Reserve)) throw new NoSpaceException();
        var chain = new List<int>();
        // Scans from the block after the last one allocated and wraps to 5, with at most one pass
        // over the card; a table word of 0 means free.
        int scan = Be16(fb, 8);
        for (int probe = 0; chain.Count < need && probe < blocks; probe++)
        {
            if (++scan >= blocks || scan < 5) scan = 5;
            if (Be16(fb, scan * 2) == 0) chain.Add(scan);
        }
        if (chain.Count < need) throw new NoSpaceException();
        for (int i = 0; i < chain.Count; i++)
        {
            // Links each block to the next one, ending the chain with 0xFFFF, and copies the data
            // in.
            Put16(fb, chain[i] * 2, i + 1 < chain.Count ? chain[i + 1] : 0xFFFF);
            Buffer.BlockCopy(gci, E + i * B, img, chain[i] * B, B);
        }
        Put16(fb, 6, free - chain.Count);
        Put16(fb, 8, chain[chain.Count - 1]);
        Buffer.BlockCopy(gci, 0, d, slot * E, E);
        Put16(d, slot * E + 54, chain[0]);
        // Counters rise and checksums are recomputed, then both copies get identical blocks.
        Put16(d, 0x1FFA, Be16(d, 0x1FFA) + 1);
        SetSum(d, 0, 0x1FFC, 0x1FFC);
        Put16(fb, 4, Be16(fb, 4) + 1);
        SetSum(fb, 4, 0x1FFC, 0);
        for (int t = 0; t < 2; t++)
        {
            Buffer.BlockCopy(d, 0, img, (1 + t) * B, B);
            Buffer.BlockCopy(fb, 0, img, (3 + t) * B, B);
        }
        return replaced;
    }
    /// <summary>
    /// Import catches this per save and counts it as NoSpace.
    /// </summary>
    class NoSpaceException : Exception { }

    // Nosso cartao: novo se o arquivo nao existe. existed = ja havia arquivo.
    // null = o arquivo existe mas nao e um cartao valido.
    public static byte[] OurCard(string path, out bool existed)
    {
        existed = File.Exists(path);
        if (!existed) return NewCard();
        byte[] b = File.ReadAllBytes(path);
        // An existing file that is unformatted or has no valid directory or table copy gives null.
        return Formatted(b) && Current(b, 1, true) != 0 && Current(b, 3, false) != 0 ? b : null;
    }
    // Saves do jogo de dentro de um cartao, ja conferidos.
    public static List<CardSave> OurSaves(byte[] img)
    {
        var list = new List<CardSave>();
        // A null image gives an empty list, and Source is left empty.
        if (img == null) return list;
        foreach (var gf in CardFiles(img))
            if (IsOurs(gf, 0)) list.Add(Describe(gf, ""));
        return list;
    }

    // Converte os saves para a regiao e grava no nosso cartao, substituindo o de mesmo nome;
    // saves identicos ao que ja esta no cartao sao pulados. Se algo mudou e o cartao ja
    // existia, a copia antiga vai antes para a pasta backup.
    public static SaveImportResult Import(string profDir, char region, IEnumerable<CardSave> saves)
    {
        var res = new SaveImportResult { Card = CardPath(profDir, region) };
        bool existed;
        var ours = OurCard(res.Card, out existed);
        // Throws before anything is written.
        if (ours == null) throw Err.E(304, Lang.S("O cartão de memória do jogo está danificado: nada foi mudado."));
        var names = new Dictionary<string, byte[]>();
        // Keyed as "code/name" with trimmed text, the same shape as the key built for each save
        // below.
        foreach (var f in CardFiles(ours)) names[Ascii(f, 0, 6) + "/" + Ascii(f, 8, 32)] = f;
        foreach (var s in saves)
        {
            if (!s.Ok) { res.Bad++; continue; }
            byte[] conv;
            // A conversion that throws InvalidDataException counts as bad.
            try { conv = Convert(s, region); } catch (InvalidDataException) { res.Bad++; continue; }
            string key = GameId(region) + "/" + s.Name;
            byte[] existing;
            // The comparison skips the 64-byte header, so a save that differs only in its header
            // counts as Same.
            if (names.TryGetValue(key, out existing) && existing.Skip(E).SequenceEqual(conv.Skip(E))) { res.Same++; continue; }
            // The key is updated, so a later identical save in the same batch counts as Same.
            try { if (Put(ours, conv)) res.Replaced++; else res.Added++; names[key] = conv; } catch (NoSpaceException) { res.NoSpace++; }
        }
        // Nothing on disk is touched when nothing changed.
        if (!res.Changed) return res;
        Directory.CreateDirectory(Path.GetDirectoryName(res.Card));
        if (existed)
        {
            string bak = Path.Combine(Path.GetDirectoryName(res.Card), "backup");
            Directory.CreateDirectory(bak);
            // The backup name gets a local timestamp in the form yyyyMMdd-HHmmss.
            res.Backup = Path.Combine(bak, Path.GetFileNameWithoutExtension(res.Card) + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".raw");
            File.Copy(res.Card, res.Backup, true);
        }
        // Writes the card to a side file first, then replaces or moves it into place, so a failed
        // write leaves the old card file as it was.
        var tmp = res.Card + ".import";
        File.WriteAllBytes(tmp, ours);
        if (existed) File.Replace(tmp, res.Card, null); else File.Move(tmp, res.Card);
        return res;
    }

    // --- Dolphin: caminhos + scan ---
    public static List<string> DolphinFiles()
    {
        // Roots are the Documents and AppData folders and the emulator's UserConfigPath registry
        // value; registry errors are ignored.
        var roots = new List<string> {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Dolphin Emulator"),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dolphin Emulator") };
        try
        {
            using (var k = Registry.CurrentUser.OpenSubKey(@"Software\Dolphin Emulator"))
                if (k?.GetValue("UserConfigPath") is string v && v.Length > 0) roots.Add(v);
        }
        catch { }
        var files = new List<string>();
        // Adds the configured card path and its region variants, so Mem.raw also gives
        // Mem.USA.raw, Mem.EUR.raw and Mem.JAP.raw.
        void AddRaw(string p)
        {
            if (string.IsNullOrEmpty(p)) return;
            string dir = Path.GetDirectoryName(p) ?? "", name = Path.GetFileNameWithoutExtension(p), ext = Path.GetExtension(p);
            files.Add(p);
            foreach (string v in new[] { "USA", "EUR", "JAP" })
            { files.Add(Path.Combine(dir, name + "." + v + ext)); }
        }
        void AddDir(string d)
        {
            try { if (Directory.Exists(d)) files.AddRange(Directory.GetFiles(d, "*.gci")); } catch { }
        }
        foreach (string root in roots.Distinct(StringComparer.OrdinalIgnoreCase))
        {
            string gc = Path.Combine(root, "GC");
            try { if (Directory.Exists(gc)) files.AddRange(Directory.GetFiles(gc, "*.raw")); } catch { }
            foreach (string v in new[] { "USA", "EUR", "JAP" })
                foreach (string card in new[] { "Card A", "Card B" })
                    AddDir(Path.Combine(gc, v, card));
            try
            {
                foreach (string ln in File.ReadAllLines(Path.Combine(root, "Config", "Dolphin.ini")))
                {
                    int eq = ln.IndexOf('=');
                    if (eq < 0) continue;
                    string k = ln.Substring(0, eq).Trim(), val = ln.Substring(eq + 1).Trim();
                    if (k == "MemcardAPath" || k == "MemcardBPath") AddRaw(val);
                    else if (k == "GCIFolderAPath" || k == "GCIFolderBPath") AddDir(val);
                }
            }
            catch { }
        }
        // Paths are deduplicated without regard to case, and only existing files are kept.
        return files.Distinct(StringComparer.OrdinalIgnoreCase).Where(f => { try { return File.Exists(f); } catch { return false; } }).ToList();
    }

    // coleta saves unicos de varios arquivos (mais recente primeiro)
    public static List<CardSave> Collect(IEnumerable<string> paths)
    {
        var all = new List<CardSave>();
        foreach (var p in paths)
        {
            // Keeps the first save for each pair of name and data past the header. Files that fail
            // to read are skipped.
            try { foreach (var s in ReadFile(p)) if (!all.Any(o => o.Name == s.Name && o.Gci.Skip(E).SequenceEqual(s.Gci.Skip(E)))) all.Add(s); } catch { }
        }
        // Newest first by the header time.
        return all.OrderByDescending(s => s.Time).ToList();
    }
}
