/*
 * Turns compressed byte arrays into output buffers of an exact, caller-given length. LZMA and
 * LZMA2 go through a range decoder (Rc) driven by an LZMA state machine (Dec). bzip2 goes through
 * a bit reader, Huffman and move-to-front decoding per block, an inverse Burrows–Wheeler pass and
 * a final run-length expansion. Each decoder writes into one array of the requested size and
 * throws an IOException unless exactly that many bytes result. MgsError carries a numeric code,
 * Err maps any exception to such a code and each code to a fixed English title, and HelixTable
 * holds 128 float phase values.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Net;
using System.Linq;
using System.Web.Script.Serialization;
using System.Runtime.ExceptionServices;
/// <summary>
/// Decodificador do LZMA do 7-Zip, que é o método padrão de arquivos .7z. Extração somente (nunca compacta).
/// </summary>
internal static class Lzma
{
    /// <summary>
    /// Every LZMA failure, including those raised inside Rc and Dec, comes from this one exception,
    /// so callers see a single IOException message for any malformed or short stream.
    /// </summary>
    private static IOException Bad()
    {
        return new IOException(Lang.S("O arquivo do disco está incompleto ou danificado."));
    }

    /// <summary>
    /// Only the first props byte is read. Any dictionary-size bytes are ignored because the whole
    /// output array serves as the match history.
    /// </summary>
    public static byte[] DecodeLzma(byte[] src, byte[] props, int outLen)
    {
        if (props.Length < 1) throw Bad();
        int code = props[0];
        // The props byte packs (pb * 5 + lp) * 9 + lc. For example, 93 gives pb = 93 / 45 = 2,
        // then 93 % 45 = 3, so lp = 3 / 9 = 0 and lc = 3 % 9 = 3.
        int pb = code / (9 * 5);
        code %= 9 * 5;
        int lp = code / 9;
        int lc = code % 9;
        Dec d = new Dec();
        // Props must run before Reset, because Props allocates the literal table and Reset fills
        // it.
        d.Props(lc, lp, pb);
        d.Reset();
        d.rc.Init(src, 0, src.Length);
        byte[] o = new byte[outLen];
        // Run returns early when it meets an end marker, so a stream that ends before outLen bytes
        // throws here.
        if (d.Run(o, 0, outLen) != outLen) throw Bad();
        return o;
    }

    /// <summary>
    /// Reads a sequence of chunks, each led by a control byte, into one output array. Because Run
    /// reads match sources straight from o, later chunks can copy bytes that earlier chunks
    /// produced, whether those chunks were stored or compressed.
    /// </summary>
    public static byte[] DecodeLzma2(byte[] s, int outLen)
    {
        byte[] o = new byte[outLen];
        int ip = 0;
        int op = 0;
        Dec d = new Dec();
        bool ready = false;
        while (ip < s.Length)
        {
            int c = s[ip++];
            // A zero control byte ends the stream; the length check after the loop decides whether
            // that end came too early.
            if (c == 0) break;
            if (c < 0x80)
            {
                // Controls 1 and 2 mark stored chunks; any other value below 0x80 is rejected.
                if (c > 2) throw Bad();
                // The stored size is a big-endian 16-bit value plus one: bytes 0x01 0x00 give 257.
                int len = ((s[ip] << 8) | s[ip + 1]) + 1;
                ip += 2;
                if (op + len > outLen || ip + len > s.Length) throw Bad();
                Buffer.BlockCopy(s, ip, o, op, len);
                ip += len;
                op += len;
            }
            else
            {
                // The unpacked size is 21 bits: the low 5 bits of the control byte, then two
                // bytes, plus one. The packed size is 16 bits plus one. For example, control 0xE0
                // with bytes 0x0F 0xFF gives unc = 0x0FFF + 1 = 4096.
                int unc = ((c & 0x1F) << 16) + (s[ip] << 8) + s[ip + 1] + 1;
                int cmp = (s[ip + 2] << 8) + s[ip + 3] + 1;
                ip += 4;
                // Bits 5–6 pick the reset level: 0 continues the coder state, 1 resets it, and 2
                // or 3 also read a new props byte. Anything at level 1 or above calls Reset.
                int mode = (c >> 5) & 3;
                if (mode >= 2)
                {
                    int p = s[ip++];
                    // This props byte uses the same packing as DecodeLzma: lc = p % 9, lp = (p /
                    // 9) % 5 and pb = p / 45.
                    d.Props(p % 9, (p / 9) % 5, p / 45);
                    ready = true;
                }
                // A compressed chunk before any props byte has no literal table to decode with, so
                // it is refused.
                if (!ready) throw Bad();
                // Mode 2 or 3 always reaches this Reset too, which initializes the literal table
                // that Props has just reallocated.
                if (mode >= 1) d.Reset();
                if (op + unc > outLen || ip + cmp > s.Length) throw Bad();
                // The range coder restarts for every compressed chunk and is bounded to that
                // chunk's packed bytes. Reads past the bound yield zeros instead of spilling into
                // the next chunk.
                d.rc.Init(s, ip, ip + cmp);
                // Positions are absolute in o, so stop = op + unc. Any return short of it, such as
                // an end marker, is treated as damage.
                int got = d.Run(o, op, op + unc);
                if (got != op + unc) throw Bad();
                op = got;
                ip += cmp;
            }
        }
        // Catches both an early zero control byte and input that runs out before outLen bytes are
        // produced.
        if (op != outLen) throw Bad();
        return o;
    }

    /// <summary>
    /// Binary range decoder over a slice [p, end) of a byte array. It holds the current range and
    /// the code value read so far, and all probabilities are 11-bit, with 2048 standing for
    /// certainty.
    /// </summary>
    private sealed class Rc
    {
        private byte[] d;
        private int p;
        private int end;
        private uint range;
        private uint code;

        public void Init(byte[] data, int at, int e)
        {
            d = data;
            p = at;
            end = e;
            range = 0xFFFFFFFF;
            code = 0;
            // The first byte of every range-coded stream must be zero. The next four bytes form
            // the initial code value, most significant first.
            if (Next() != 0) throw Lzma.Bad();
            for (int i = 0; i < 4; i++) code = (code << 8) | Next();
        }

        private byte Next()
        {
            // Past the slice end it returns zero bytes instead of throwing, so a short stream is
            // not detected at this point.
            return p < end ? d[p++] : (byte)0;
        }

        /// <summary>
        /// Splits the range at bound = (range &gt;&gt; 11) * pr[i]. A code below the bound decodes
        /// 0 and raises pr[i] by (2048 - pr[i]) &gt;&gt; 5; otherwise it decodes 1 and lowers pr[i]
        /// by pr[i] &gt;&gt; 5. Starting from 1024, a 0 moves it to 1056 and a 1 to 992. When the
        /// range drops below 2^24, one more input byte is shifted in.
        /// </summary>
        public int Bit(ushort[] pr, int i)
        {
            uint b = (range >> 11) * pr[i];
            int bit;
            if (code < b)
            {
                range = b;
                pr[i] += (ushort)((2048 - pr[i]) >> 5);
                bit = 0;
            }
            else
            {
                range -= b;
                code -= b;
                pr[i] -= (ushort)(pr[i] >> 5);
                bit = 1;
            }
            if (range < 0x1000000)
            {
                range <<= 8;
                code = (code << 8) | Next();
            }
            return bit;
        }

        /// <summary>
        /// Decodes n bits at an even probability by halving the range each time, with no
        /// probability update. Bits come most significant first.
        /// </summary>
        public uint Direct(int n)
        {
            uint r = 0;
            while (n-- > 0)
            {
                range >>= 1;
                uint bit = code >= range ? 1u : 0u;
                if (bit != 0) code -= range;
                r = (r << 1) | bit;
                if (range < 0x1000000)
                {
                    range <<= 8;
                    code = (code << 8) | Next();
                }
            }
            return r;
        }

        /// <summary>
        /// Walks a binary tree from node 1, reading each node's probability at pr[at + m], which is
        /// why callers pass a base minus one. The leading 1 is stripped at the end: with bits = 3,
        /// m finishes in 8..15 and the result is m - 8.
        /// </summary>
        public int Tree(ushort[] pr, int at, int bits)
        {
            int m = 1;
            for (int i = 0; i < bits; i++) m = (m << 1) | Bit(pr, at + m);
            return m - (1 << bits);
        }

        /// <summary>
        /// Uses the same tree walk as Tree, but places each decoded bit at position i of the
        /// result, least significant first.
        /// </summary>
        public int TreeRev(ushort[] pr, int at, int bits)
        {
            int m = 1;
            int r = 0;
            for (int i = 0; i < bits; i++)
            {
                int bit = Bit(pr, at + m);
                m = (m << 1) | bit;
                r |= bit << i;
            }
            return r;
        }
    }

    /// <summary>
    /// LZMA decoder state: the probability tables, a state number in 0..11 that records what kinds
    /// of operations came last, and four recent match distances r0..r3. Each distance is stored
    /// minus one, so a copy reads from op - r0 - 1.
    /// </summary>
    private sealed class Dec
    {
        public int lc;
        public int lp;
        public int pb;
        private ushort[] lit;
        private int state;
        private uint r0;
        private uint r1;
        private uint r2;
        private uint r3;

        public void Props(int lcv, int lpv, int pbv)
        {
            lc = lcv;
            lp = lpv;
            pb = pbv;
            // Each literal context owns 0x300 probabilities: 256 for plain decoding and 512 for
            // matched decoding. With lc = 3 and lp = 0, that is 0x300 << 3 = 6144 entries.
            lit = new ushort[0x300 << (lc + lp)];
        }

        public void Reset()
        {
            // Sets every probability to 1024, an even chance. It does not touch rc, which Init
            // resets separately.
            foreach (ushort[] arr in new[] { isMatch, isRep, g0, g1, g2, rep0L, slot, spec, align, lit })
                for (int i = 0; i < arr.Length; i++) arr[i] = 1024;
            len.Reset();
            repLen.Reset();
            state = 0;
            r0 = r1 = r2 = r3 = 0;
        }

        /// <summary>
        /// Decodes into o from op until stop, or until an end marker, and returns the position
        /// reached. Earlier bytes of o serve as the match window.
        /// </summary>
        public int Run(byte[] o, int op, int stop)
        {
            // The masks keep the low pb and lp bits of the output position. These choose the
            // position state for the match and length tables and part of the literal context.
            int pMask = (1 << pb) - 1;
            int lMask = (1 << lp) - 1;
            while (op < stop)
            {
                int pos = op & pMask;
                if (rc.Bit(isMatch, (state << 4) + pos) == 0)
                {
                    int prev = op > 0 ? o[op - 1] : 0;
                    // The literal context joins the low lp position bits with the top lc bits of
                    // the previous byte. With lc = 3, lp = 0 and a previous byte of 0xC8, b = 0xC8
                    // >> 5 = 6 and the table starts at 0x300 * 6 = 4608.
                    int b = ((op & lMask) << lc) + (prev >> (8 - lc));
                    int basePos = 0x300 * b;
                    int sym = 1;
                    // States 7 and up follow a match, so the byte at distance r0 guides decoding
                    // through the 0x100/0x200 tables. This lasts until a decoded bit differs from
                    // the match byte's bit; the rest then uses the plain table.
                    if (state >= 7)
                    {
                        if (r0 >= (uint)op) throw Lzma.Bad();
                        int m = o[op - (int)r0 - 1];
                        while (sym < 0x100)
                        {
                            int mb = (m >> 7) & 1;
                            m <<= 1;
                            int bit = rc.Bit(lit, basePos + ((1 + mb) << 8) + sym);
                            sym = (sym << 1) | bit;
                            if (mb != bit) break;
                        }
                    }
                    while (sym < 0x100) sym = (sym << 1) | rc.Bit(lit, basePos + sym);
                    o[op++] = (byte)sym;
                    // After a literal, states 0–3 go to 0, states 4–9 drop by 3 and states 10–11
                    // drop by 6.
                    state = state < 4 ? 0 : (state < 10 ? state - 3 : state - 6);
                    continue;
                }
                int length;
                if (rc.Bit(isRep, state) != 0)
                {
                    // A repeated distance needs at least one byte of history.
                    if (op == 0) throw Lzma.Bad();
                    if (rc.Bit(g0, state) == 0)
                    {
                        // A "short rep" copies one byte at distance r0 and skips length decoding.
                        // When this bit is 1, the code falls through to a full-length copy with r0
                        // unchanged.
                        if (rc.Bit(rep0L, (state << 4) + pos) == 0)
                        {
                            if (r0 >= (uint)op) throw Lzma.Bad();
                            state = state < 7 ? 9 : 11;
                            o[op] = o[op - (int)r0 - 1];
                            op++;
                            continue;
                        }
                    }
                    else
                    {
                        // Rep1, rep2 or rep3 is moved to the front and the distances ahead of it
                        // shift back one slot, so the most recently used distance is always r0.
                        uint dist;
                        if (rc.Bit(g1, state) == 0) dist = r1;
                        else
                        {
                            if (rc.Bit(g2, state) == 0) dist = r2;
                            else
                            {
                                dist = r3;
                                r3 = r2;
                            }
                            r2 = r1;
                        }
                        r1 = r0;
                        r0 = dist;
                    }
                    length = repLen.Get(rc, pos);
                    state = state < 7 ? 8 : 11;
                }
                else
                {
                    // A new match pushes the history back one slot before its distance is decoded
                    // into r0.
                    r3 = r2;
                    r2 = r1;
                    r1 = r0;
                    length = len.Get(rc, pos);
                    state = state < 7 ? 7 : 10;
                    // Match lengths 0, 1, 2 and 3-or-more (real lengths 2, 3, 4 and 5+) each
                    // select one of four 64-entry slot trees in slot.
                    int ls = length < 4 ? length : 3;
                    int distSlot = rc.Tree(slot, ls * 64 - 1, 6);
                    uint dist;
                    // Slots 0–3 are the distance itself. Higher slots give bits = (slot >> 1) - 1
                    // and base = (2 | slot & 1) << bits. Slot 9, for example, gives bits 3 and
                    // base 24, plus 3 reversed bits from spec starting at index 24 - 9 - 1 + 1.
                    // From slot 14 up, bits - 4 direct bits come first, then 4 reversed align
                    // bits.
                    if (distSlot < 4) dist = (uint)distSlot;
                    else
                    {
                        int bits = (distSlot >> 1) - 1;
                        dist = (uint)((2 | (distSlot & 1)) << bits);
                        if (distSlot < 14) dist += (uint)rc.TreeRev(spec, (int)dist - distSlot - 1, bits);
                        else
                        {
                            dist += rc.Direct(bits - 4) << 4;
                            dist += (uint)rc.TreeRev(align, -1, 4);
                        }
                        // A distance of all ones is the stream's end marker, so Run stops and
                        // returns the position reached.
                        if (dist == 0xFFFFFFFF) return op;
                    }
                    r0 = dist;
                }
                // Lengths are coded minus two, because the shortest match is two bytes.
                length += 2;
                if (r0 >= (uint)op) throw Lzma.Bad();
                int srcp = op - (int)r0 - 1;
                // The copy is cut off at stop and any remaining length is dropped. Copying byte by
                // byte lets an overlapping match, where r0 + 1 is less than the length, repeat
                // bytes it has just written.
                int n = Math.Min(length, stop - op);
                for (int i = 0; i < n; i++) o[op++] = o[srcp + i];
            }
            return op;
        }

        /// <summary>
        /// 192 = 12 states × 16 position states. The four 12-entry arrays are indexed by state
        /// alone, and slot holds four 64-entry trees.
        /// </summary>
        private ushort[] isMatch = new ushort[192];
        private ushort[] isRep = new ushort[12];
        private ushort[] g0 = new ushort[12];
        private ushort[] g1 = new ushort[12];
        private ushort[] g2 = new ushort[12];
        private ushort[] rep0L = new ushort[192];
        private ushort[] slot = new ushort[256];
        private ushort[] spec = new ushort[0x73];
        private ushort[] align = new ushort[16];
        private Len len = new Len();
        private Len repLen = new Len();
        /// <summary>
        /// Left public so that the Lzma methods can point it at each new input slice.
        /// </summary>
        public Rc rc = new Rc();

        /// <summary>
        /// Length decoder with its own probabilities. p[0] and p[1] are choice bits, 16
        /// position-state blocks of 8 start at 2 and again at 0x82, and a 256-entry high tree
        /// starts at 0x102, which makes 514 entries in all.
        /// </summary>
        private sealed class Len
        {
            public void Reset()
            {
                for (int i = 0; i < p.Length; i++) p[i] = 1024;
            }

            public int Get(Rc rc, int ps)
            {
                // Returns 0–7 from the low tree, 8–15 from the middle tree or 16–271 from the high
                // tree. Run adds 2 to the result.
                if (rc.Bit(p, 0) == 0) return rc.Tree(p, 2 + (ps << 3) - 1, 3);
                if (rc.Bit(p, 1) == 0) return 8 + rc.Tree(p, 0x82 + (ps << 3) - 1, 3);
                return 16 + rc.Tree(p, 0x101, 8);
            }

            public ushort[] p = new ushort[514];
        }
    }
}

/// <summary>
/// Decodificador do bzip2, portado para .NET. Extração somente.
/// </summary>
internal static class Bzip2
{
    /// <summary>
    /// Single failure exception for bzip2 decoding, shared with the Bits reader.
    /// </summary>
    private static IOException Bad()
    {
        return new IOException(Lang.S("O arquivo do disco está incompleto ou danificado."));
    }

    /// <summary>
    /// Reads one bzip2 stream into a buffer of exactly outLen bytes. The outer loop exits once the
    /// end-of-stream marker sets done, and each inner pass decodes one block.
    /// </summary>
    public static byte[] Decode(byte[] src, int outLen)
    {
        byte[] o = new byte[outLen];
        int op = 0;
        Bits br = new Bits(src);
        bool done = false;
        while (!done && op < outLen && !br.End)
        {
            if (br.Get(8) != 'B' || br.Get(8) != 'Z' || br.Get(8) != 'h') throw Bad();
            int block = br.Get(8) - '0';
            if (block < 1 || block > 9) throw Bad();
            // The level digit sets the largest block: level 9 allows 900000 symbols, and tt is
            // sized to match.
            int maxBlock = block * 100000;
            int[] tt = new int[maxBlock];
            while (true)
            {
                long mag = br.GetL(48);
                if (mag == 0x177245385090L)
                {
                    // The 32-bit checksum after the end marker is read and discarded; the block
                    // checksum at the next Get(32) is skipped the same way.
                    br.Get(32);
                    done = true;
                    break;
                }
                if (mag != 0x314159265359L) throw Bad();
                br.Get(32);
                // Only non-randomized blocks are accepted.
                if (br.Get(1) != 0) throw Bad();
                // origPtr gives the row of the original data in the sorted rotation matrix, which
                // is where the inverse transform starts.
                int origPtr = br.Get(24);
                bool[] need = new bool[256];
                int used = 0;
                // The used byte values arrive as a two-level bitmap. The first 16 bits mark which
                // ranges of 16 values appear, then each marked range sends its own 16 bits.
                int map = br.Get(16);
                for (int i = 0; i < 16; i++)
                {
                    if ((map & (1 << (15 - i))) != 0)
                    {
                        int sub = br.Get(16);
                        for (int j = 0; j < 16; j++)
                            if ((sub & (1 << (15 - j))) != 0) need[i * 16 + j] = true;
                    }
                }
                // seqToUnseq lists the used byte values in ascending order, so a move-to-front
                // index maps back to a real byte.
                byte[] seqToUnseq = new byte[256];
                for (int i = 0; i < 256; i++)
                    if (need[i]) seqToUnseq[used++] = (byte)i;
                if (used == 0) throw Bad();
                // The symbols are RUNA (0), RUNB (1), move-to-front positions 1 through used - 1
                // (2 through used), and end-of-block, alpha - 1.
                int alpha = used + 2;
                int trees = br.Get(3);
                int selN = br.Get(15);
                if (trees < 2 || trees > 6 || selN == 0) throw Bad();
                byte[] mtf6 = new byte[6];
                for (int i = 0; i < 6; i++) mtf6[i] = (byte)i;
                byte[] sel = new byte[selN];
                // Each selector is a count of 1 bits ending in a 0. The count is a move-to-front
                // index into the tree order, so mtf6 is updated after every selector.
                for (int i = 0; i < selN; i++)
                {
                    int j = 0;
                    while (br.Get(1) != 0)
                    {
                        j++;
                        if (j >= trees) throw Bad();
                    }
                    byte v = mtf6[j];
                    for (; j > 0; j--) mtf6[j] = mtf6[j - 1];
                    mtf6[0] = v;
                    sel[i] = v;
                }
                int[,] len = new int[trees, alpha];
                for (int t = 0; t < trees; t++)
                {
                    int l = br.Get(5);
                    // Code lengths are delta-coded from a 5-bit start. While a 1 bit is read, the
                    // next bit adds 1 (if 0) or subtracts 1 (if 1); a 0 moves to the next symbol.
                    // Each length must stay within 1..20.
                    for (int v = 0; v < alpha; v++)
                    {
                        while (true)
                        {
                            if (l < 1 || l > 20) throw Bad();
                            if (br.Get(1) == 0) break;
                            l += br.Get(1) == 0 ? 1 : -1;
                        }
                        len[t, v] = l;
                    }
                }
                // Canonical Huffman tables. perm lists symbols by length and then value, limit[l]
                // is the last code of length l, and baseV[l] turns a code into a perm index. With
                // lengths A = 1, B = 2 and C = 2: code 0 gives A, code 2 gives perm[2 - 1] = B,
                // and code 3 gives C.
                int[,] limit = new int[trees, 22];
                int[,] baseV = new int[trees, 22];
                int[,] perm = new int[trees, 258];
                int[] minLen = new int[trees];
                for (int t = 0; t < trees; t++)
                {
                    int minL = 32, maxL = 0;
                    for (int i = 0; i < alpha; i++)
                    {
                        minL = Math.Min(minL, len[t, i]);
                        maxL = Math.Max(maxL, len[t, i]);
                    }
                    minLen[t] = minL;
                    int pp = 0;
                    for (int i = minL; i <= maxL; i++)
                        for (int v = 0; v < alpha; v++)
                            if (len[t, v] == i) perm[t, pp++] = v;
                    int cnt = 0, vec = 0;
                    for (int i = minL; i <= 20; i++)
                    {
                        int c = 0;
                        for (int v = 0; v < alpha; v++) if (len[t, v] == i) c++;
                        baseV[t, i] = vec - cnt;
                        cnt += c;
                        vec += c;
                        limit[t, i] = vec - 1;
                        vec <<= 1;
                    }
                }
                byte[] mtfSym = new byte[256];
                for (int i = 0; i < 256; i++) mtfSym[i] = (byte)i;
                int[] freq = new int[256];
                int outPos = 0;
                // gs indexes the next selector and gi counts what is left of the current group of
                // 50 symbols, so the tree changes every 50 symbols.
                int gs = 0;
                int gi = 0;
                int cur = 0;
                int runP = 1;
                int runPos = 0;
                while (true)
                {
                    if (gi == 0)
                    {
                        if (gs >= selN) throw Bad();
                        cur = sel[gs++];
                        gi = 50;
                    }
                    gi--;
                    int l = minLen[cur];
                    // Starts with the shortest code length, then adds one bit at a time until the
                    // code fits under that length's limit.
                    long code = br.Get(l);
                    while (l <= 20 && code > limit[cur, l])
                    {
                        l++;
                        code = (code << 1) | br.Get(1);
                    }
                    if (l > 20) throw Bad();
                    int val = perm[cur, code - baseV[cur, l]];
                    // RUNA and RUNB write a run length in bijective base 2: RUNA adds runP and
                    // RUNB adds 2 * runP, and runP doubles each time. RUNB then RUNA gives 2 + 2 =
                    // 4.
                    if (val <= 1)
                    {
                        runPos += (val + 1) * runP;
                        runP <<= 1;
                        if (runPos > maxBlock) throw Bad();
                        continue;
                    }
                    // The next non-run symbol flushes the pending run as copies of the byte at the
                    // move-to-front head, counting them in freq for the inverse transform.
                    if (runPos > 0)
                    {
                        byte ch = seqToUnseq[mtfSym[0]];
                        if (outPos + runPos > maxBlock) throw Bad();
                        freq[ch] += runPos;
                        for (int i = 0; i < runPos; i++) tt[outPos++] = ch;
                        runPos = 0;
                        runP = 1;
                    }
                    if (val == alpha - 1) break;
                    // Symbol v stands for move-to-front position v - 1. That entry is moved to the
                    // head and its byte is emitted.
                    int p = val - 1;
                    byte c2 = mtfSym[p];
                    for (; p > 0; p--) mtfSym[p] = mtfSym[p - 1];
                    mtfSym[0] = c2;
                    byte nx = seqToUnseq[c2];
                    if (outPos >= maxBlock) throw Bad();
                    freq[nx]++;
                    tt[outPos++] = nx;
                }
                if (origPtr >= outPos) throw Bad();
                // cum[x] starts as the first row of byte x in the sorted first column. Each tt
                // entry keeps its byte in the low 8 bits and gains the index of its successor in
                // the upper bits.
                int[] cum = new int[256];
                int tot = 0;
                for (int i = 0; i < 256; i++)
                {
                    cum[i] = tot;
                    tot += freq[i];
                }
                for (int i = 0; i < outPos; i++)
                {
                    int x = tt[i] & 0xff;
                    tt[cum[x]++] |= i << 8;
                }
                // Starting from origPtr, each step reads a byte and jumps to its successor, which
                // rebuilds the block in its original order.
                int tpos = tt[origPtr] >> 8;
                int prevC = -1;
                int runC = 0;
                for (int i = 0; i < outPos; i++)
                {
                    int nc = tt[tpos];
                    int ch = nc & 0xff;
                    tpos = nc >> 8;
                    // After four equal bytes, the next byte is a count of extra copies: AAAA
                    // followed by 3 writes seven A's. prevC is then reset, so that count byte
                    // never starts a new run.
                    if (runC == 4)
                    {
                        if (op + ch > outLen) throw Bad();
                        for (int k = 0; k < ch; k++) o[op++] = (byte)prevC;
                        runC = 0;
                        prevC = -1;
                    }
                    else
                    {
                        if (ch == prevC) runC++;
                        else
                        {
                            prevC = ch;
                            runC = 1;
                        }
                        if (op >= outLen) throw Bad();
                        o[op++] = (byte)ch;
                    }
                }
            }
        }

        // The output must end exactly at the caller's expected length.
        if (op != outLen) throw Bad();
        return o;
    }

    /// <summary>
    /// Reads bits most significant first from a byte array, tracking a bit position, and throws
    /// when reading past the last byte.
    /// </summary>
    private sealed class Bits
    {
        private readonly byte[] d;
        private long bit;

        public Bits(byte[] data)
        {
            d = data;
        }

        public int Get(int n)
        {
            int r = 0;
            while (n-- > 0)
            {
                long b = bit >> 3;
                if (b >= d.Length) throw Bzip2.Bad();
                r = (r << 1) | ((d[b] >> (7 - (int)(bit & 7))) & 1);
                bit++;
            }
            return r;
        }

        /// <summary>
        /// Builds reads wider than an int, such as the 48-bit block markers, out of pieces of at
        /// most 24 bits.
        /// </summary>
        public long GetL(int n)
        {
            long r = 0;
            while (n > 0)
            {
                int k = Math.Min(n, 24);
                r = (r << k) | (uint)Get(k);
                n -= k;
            }
            return r;
        }

        /// <summary>
        /// True once every bit of the last byte has been consumed.
        /// </summary>
        public bool End { get { return (bit >> 3) >= d.Length; } }
    }
}

/// <summary>
/// Erro do instalador, com um código.
/// </summary>
internal sealed class MgsError : IOException
{
    /// <summary>
    /// Numeric code that Err.CodeOf returns as-is and that Err.Title describes.
    /// </summary>
    public readonly int Code;

    public MgsError(int code, string message) : base(message)
    {
        Code = code;
    }
}

internal static class Err
{
    public static MgsError E(int code, string message)
    {
        return new MgsError(code, message);
    }

    public static string Prefix(int code)
    {
        // A positive code gives a prefix such as "E107 · ". Zero, which CodeOf returns for
        // cancellation, gives none.
        return code > 0 ? "E" + code + " · " : "";
    }

    /// <summary>Traduz qualquer exceção em código de erro.</summary>
    public static int CodeOf(Exception e)
    {
        AggregateException ag = e as AggregateException;
        // Only the first inner exception of an AggregateException is examined, and only one level
        // deep.
        if (ag != null && ag.InnerExceptions.Count > 0) e = ag.InnerExceptions[0];
        MgsError mg = e as MgsError;
        // MgsError and the specific IOException subclasses are checked before the general
        // IOException branch, because that branch would otherwise claim them.
        if (mg != null) return mg.Code;
        if (e is OperationCanceledException) return 0;
        if (e is UnauthorizedAccessException) return 901;
        if (e is PathTooLongException) return 902;
        if (e is WebException) return 903;
        if (e is FileNotFoundException || e is DirectoryNotFoundException) return 904;
        if (e is EndOfStreamException) return 107;
        if (e is IOException)
        {
            // A facility value of 7 marks a wrapped Windows error, whose number sits in the low 16
            // bits. HResult 0x80070020, for example, gives raw = 32 and so 905. An IOException
            // outside these cases, such as one from the decoders above, falls through to 999.
            int raw = e.HResult & 0xffff;
            if (((e.HResult >> 16) & 0x1fff) == 7)
            {
                if (raw == 32 || raw == 33) return 905;
                if (raw == 23 || raw == 1117 || raw == 483) return 906;
                if (raw == 39 || raw == 112) return 907;
                if (raw == 21 || raw == 1006) return 908;
                if (raw >= 362 && raw <= 400) return 909;
            }
        }
        if (e is InvalidDataException) return 304;
        return 999;
    }

    /// <summary>Título fixo em inglês de cada código.</summary>
    public static string Title(int code)
    {
        // Codes without a case, including 0, return an empty string.
        switch (code)
        {
            case 101: return "archive (.zip/.7z/.rar), not a disc image";
            case 102: return "Wii disc, not GameCube";
            case 103: return "not a disc image";
            case 104: return "not a GameCube disc image";
            case 105: return "disc of another game";
            case 106: return "not one of the game's two discs";
            case 107: return "dump incomplete (download or copy stopped)";
            case 108: return "disc file table damaged";
            case 109: return "compressed disc file (RVZ/WIA/GCZ/CISO) damaged";
            case 110: return "discs swapped (disc 2 chosen as disc 1)";
            case 111: return "the two discs are from different editions";
            case 112: return "edition not supported";
            case 113: return "disc content differs from the original (modified or bad dump)";
            case 114: return "a file of the disc is not the expected one";
            case 115: return "a part of a split dump (.partN.iso) is missing";
            case 116: return "disc 1 and disc 2 are from different editions (Japan and Korea share GGSJA4)";
            case 201: return "no destination folder chosen";
            case 202: return "destination folder already exists";
            case 203: return "not enough free space";
            case 204: return "installer file corrupted or missing (zip not fully extracted, or removed by antivirus)";
            case 205: return "installer package damaged";
            case 206: return "installation damaged or incomplete";
            case 207: return "the game is already open";
            case 301: return "not a Twin Snakes save";
            case 302: return "save damaged (CRC)";
            case 303: return "save from an unknown version of the game";
            case 304: return "game memory card damaged";
            case 305: return "not enough room on the memory card";
            case 306: return "game open while importing saves";
            case 401: return "update address not trusted";
            case 901: return "no permission to write to that folder";
            case 902: return "path too long for Windows";
            case 903: return "no internet connection";
            case 904: return "file not found (moved, or drive removed)";
            case 905: return "file in use by another program";
            case 906: return "read error on the drive (bad sector or failing drive)";
            case 907: return "drive full";
            case 908: return "drive not ready (disconnected?)";
            case 909: return "file is in the cloud (OneDrive) and not downloaded";
            case 999: return "unexpected error";
        }
        return "";
    }
}
internal static class HelixTable
{
    /// <summary>
    /// 128 values, each between 0.5 and 1. readonly fixes only the array reference, so its elements
    /// can still be changed.
    /// </summary>
    public static readonly float[] Phase = new float[] {
0.52037865f,0.8130169f,0.7173268f,0.9935526f,0.9751931f,0.8207149f,0.9909045f,0.84267855f,
0.8661268f,0.5424836f,0.5957779f,0.7302035f,0.67462134f,0.81372607f,0.5597448f,0.7206393f,
0.55430734f,0.95650816f,0.9641271f,0.6512978f,0.85169816f,0.99825865f,0.5019835f,0.671238f,
0.93998265f,0.58455306f,0.6056511f,0.7981171f,0.82313067f,0.9034869f,0.5826512f,0.8220663f,
0.73461586f,0.791411f,0.8118047f,0.9988576f,0.66429f,0.8015654f,0.70923865f,0.54315585f,
0.88040924f,0.8754213f,0.9958866f,0.76217324f,0.5697949f,0.78252834f,0.8929796f,0.75804514f,
0.88052094f,0.62680393f,0.63482374f,0.5895124f,0.7169942f,0.913151f,0.8617262f,0.98430425f,
0.82806855f,0.6097988f,0.79637814f,0.9712584f,0.7079865f,0.9555243f,0.5070583f,0.5835512f,
0.6237035f,0.69065124f,0.5382008f,0.53420186f,0.53206426f,0.5089036f,0.9212284f,0.5086262f,
0.6735286f,0.54413766f,0.51387936f,0.9235306f,0.71144336f,0.84902215f,0.8196209f,0.51846236f,
0.75737214f,0.827449f,0.89694226f,0.95190036f,0.7930303f,0.63217103f,0.5637294f,0.9821193f,
0.7772498f,0.80069435f,0.66125333f,0.88522524f,0.8479357f,0.95866513f,0.9285839f,0.52125376f,
0.64197683f,0.6341738f,0.69295925f,0.8255246f,0.6982474f,0.65010655f,0.9711985f,0.60705054f,
0.88831514f,0.83414257f,0.6944665f,0.9202459f,0.65908533f,0.7495641f,0.7514653f,0.6795581f,
0.72327185f,0.718592f,0.692838f,0.5300269f,0.8073999f,0.80483955f,0.87461793f,0.5849516f,
0.6815559f,0.6115783f,0.8093442f,0.76133776f,0.890517f,0.7983568f,0.62488574f,0.6865296f,
};
}
