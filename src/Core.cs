using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

static class Core
{
    public static readonly string Root = AppDomain.CurrentDomain.BaseDirectory;

    public static Dictionary<string, string> TestEnv; // injeta env do processo: modo teste
    public static readonly JavaScriptSerializer Json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

    public static readonly string[] Regions = { "PAL", "USA", "JAP", "KO" };

    const long MinIso = 1459978240L;

    // Pastas que o jogo abre: nome antigo em Data\, estrutura nova em rt\ e o nome antigo da loja em rt\sN\.
    static readonly string[][] StoreMap = new[]
    {
        new[] { @"Data\mods\", @"rt\mods\", @"rt\s0\" },
        new[] { @"Data\texmods\", @"rt\texmods\", @"rt\s1\" },
        new[] { @"Data\textures\", @"rt\textures\", @"rt\s2\" },
        new[] { @"Data\caixa3d\", @"rt\case3d\", @"rt\s3\" },
    };

    public static string Safe(string root, string p)
    {
        if (string.IsNullOrWhiteSpace(p) || Path.IsPathRooted(p) || p.IndexOf(':') >= 0)
            throw new IOException("Caminho relativo inválido");
        string b = Path.GetFullPath(root).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
        string f = Path.GetFullPath(Path.Combine(b, p));
        if (!f.StartsWith(b, StringComparison.OrdinalIgnoreCase)) throw new IOException("Caminho fora da instalação");
        return f;
    }

    // Caminho do pacote (Data\mods\...) para o da loja nova (rt\mods\...)
    public static string StorePath(string p)
    {
        p = p.Replace('/', '\\');
        foreach (string[] m in StoreMap)
            if (p.StartsWith(m[0], StringComparison.OrdinalIgnoreCase))
                return m[1] + p.Substring(m[0].Length);
        return p;
    }

    // Destino efetivo na instalação atual: instalações de pré-release usavam Data\; lê-se Data\mods do layout antigo e rt\mods do novo.
    // Os valores de entrada são sempre relativos à raiz deste executável; Safe barra caminhos absolutos e aqueles que escapam da pasta.
    public static string Placed(string root, string p)
    {
        if (!Directory.Exists(Path.Combine(root, "rt"))) return Safe(root, p);
        p = p.Replace('/', '\\');
        foreach (string[] m in StoreMap)
            if (p.StartsWith(m[0], StringComparison.OrdinalIgnoreCase))
                return Safe(root, StoreDir(root, m) + "\\" + p.Substring(m[0].Length));
        return Safe(root, p);
    }
    static string StoreDir(string root, string[] m)
    {
        string rt = m[1].TrimEnd('\\'), data = m[2].TrimEnd('\\');
        if (!Directory.Exists(Path.Combine(root, rt)) && Directory.Exists(Path.Combine(root, data)))
            return data;
        return rt;
    }
    static string Store(string root, string dataSub, string[] m)
    {
        string dir = Path.Combine(root, StoreDir(root, m));
        if (!Directory.Exists(dir)) return Safe(root, dataSub);
        return dir;
    }
    public static void Tidy(string root)  // arrumação cosmética na pasta final: arquivos do sistema viram visíveis
    {
        foreach (string d in new[] { "rt", "bin", "Data", "Discs" })
        {
            string p = Path.Combine(root, d);
            try { if (Directory.Exists(p)) { var a = File.GetAttributes(p); if ((a & (FileAttributes.Hidden | FileAttributes.System)) != 0) File.SetAttributes(p, a & ~(FileAttributes.Hidden | FileAttributes.System)); } } catch { }
        }
        foreach (string[] m in StoreMap)
            foreach (string d in new[] { m[1].TrimEnd('\\'), m[2].TrimEnd('\\') })
            { string p = Path.Combine(root, d); try { if (Directory.Exists(p)) { var a = File.GetAttributes(p); if ((a & (FileAttributes.Hidden | FileAttributes.System)) != 0) File.SetAttributes(p, a & ~(FileAttributes.Hidden | FileAttributes.System)); } } catch { } }
        foreach (string f in new[] { "installed-resources.json", "installation.json" })
        {
            string p = Path.Combine(root, f);
            try { if (File.Exists(p)) { var a = File.GetAttributes(p); if ((a & (FileAttributes.Hidden | FileAttributes.System)) != 0) File.SetAttributes(p, a & ~(FileAttributes.Hidden | FileAttributes.System)); } } catch { }
        }
        // Renomeia as pastas antigas rt\sN\ para os nomes novos, só quando o nome novo ainda não existe.
        foreach (string[] m in StoreMap)
        {
            string vinda = Path.Combine(root, m[2].TrimEnd('\\')), destino = Path.Combine(root, m[1].TrimEnd('\\'));
            try
            {
                if (Directory.Exists(vinda) && !Directory.Exists(destino)) Directory.Move(vinda, destino);
            }
            catch { }
        }
        // README do pacote na raiz, só se ainda não existir.
        try
        {
            string r = Path.Combine(root, "README.txt");
            if (!File.Exists(r))
                File.WriteAllText(r, Readme, new UTF8Encoding(true));
        }
        catch { }
    }

    const string Readme = "MGSTT 2.1 - what is in this folder\r\n"
        + "==================================\r\n\r\n"
        + "MGSTT.exe     the launcher (PLAY, settings, saves, updates)\r\n"
        + "bin\\           the game and its libraries\r\n"
        + "Data\\          game data and controller mappings\r\n"
        + "Discs\\         Disc 1 and Disc 2, made from your own dump\r\n"
        + "rt\\mods\\      mods made from your discs (translations, audio, models)\r\n"
        + "rt\\texmods\\   texture mods\r\n"
        + "rt\\textures\\  HD textures\r\n"
        + "rt\\case3d\\    the 3D game case on the title screen\r\n"
        + "Profile\\       your settings, memory card saves and logs\r\n"
        + "update\\        updates being downloaded, and the backup of the files they replace\r\n"
        + "LICENCAS\\      licenses of the project and of third-party software\r\n"
        + "\r\n"
        + "Everything stays in this folder. Outside it there are only the desktop shortcut (if you chose it)\r\n"
        + "and error logs in your temp folder. The launcher connects only to GitHub: to check for updates and,\r\n"
        + "if you press SEND REPORT, to open a report. To uninstall, delete this folder.\r\n\r\n"
        + "Source code of the launcher and installer: https://github.com/Syvinex/Syvinex-TwinSnakes-PC\r\n"
        + "\r\n"
        + "\r\n"
        + "MGSTT 2.1 - o que tem nesta pasta\r\n"
        + "=================================\r\n\r\n"
        + "MGSTT.exe     o launcher (JOGAR, opções, saves, atualizações)\r\n"
        + "bin\\           o jogo e suas bibliotecas\r\n"
        + "Data\\          dados do jogo e mapeamento de controles\r\n"
        + "Discs\\         Disco 1 e Disco 2, feitos a partir do seu próprio dump\r\n"
        + "rt\\mods\\      mods feitos dos seus discos (traduções, áudio, modelos)\r\n"
        + "rt\\texmods\\   mods de textura\r\n"
        + "rt\\textures\\  texturas HD\r\n"
        + "rt\\case3d\\    a caixa 3D do jogo na tela de título\r\n"
        + "Profile\\       suas opções, saves do cartão de memória e logs\r\n"
        + "update\\        atualizações sendo baixadas e o backup dos arquivos que elas trocam\r\n"
        + "LICENCAS\\      licenças do projeto e dos programas de terceiros\r\n"
        + "\r\n"
        + "Tudo fica nesta pasta. Fora dela só ficam o atalho na Área de Trabalho (se você escolheu) e logs de erro\r\n"
        + "na pasta temporária. O launcher só se conecta ao GitHub: para ver se há atualização e, se você apertar\r\n"
        + "ENVIAR RELATÓRIO, para abrir um relatório. Para desinstalar, apague esta pasta.\r\n\r\n"
        + "Código do launcher e do instalador: https://github.com/Syvinex/Syvinex-TwinSnakes-PC\r\n";

    static DataManifest s_data;
    static string s_dataSrc;
    static bool s_dataTried;


    public static T Read<T>(string p) { return Json.Deserialize<T>(File.ReadAllText(p)); }

    // lê só o cabeçalho do ISO: id do jogo (6 bytes) + número do disco
    public static (string id, int ver) Header(string p)
    {
        using (Stream s = DiscImage.Open(p))
        {
            byte[] h = new byte[8];
            if (s.Read(h, 0, 8) != 8) throw Err.E(103, Lang.S("Este arquivo não é uma imagem de disco."));
            return (Encoding.ASCII.GetString(h, 0, 6), h[6]);
        }
    }

    public static string Friendly(Exception e)
    {
        var a = e as AggregateException;
        if (a != null && a.InnerExceptions.Count > 0) e = a.InnerExceptions[0];
        return Err.Prefix(Err.CodeOf(e)) + FriendlyText(e);
    }
    static string FriendlyText(Exception e)
    {
        if (e is UnauthorizedAccessException)
            return Lang.S("Sem permissão para gravar nessa pasta. Escolha uma pasta sua, por exemplo C:\\Jogos (Arquivos de Programas e a raiz do C: pedem administrador).")
                 + " " + Lang.S("Em Documentos ou na Área de Trabalho, o Acesso controlado a pastas do Windows Defender também bloqueia programas novos.");
        if (e is PathTooLongException)
            return Lang.S("O caminho é longo demais para o Windows. Escolha uma pasta mais curta, por exemplo C:\\Jogos.");
        var w = e as WebException;
        if (w != null)
            return Lang.F("Sem conexão para baixar os dados do jogo ({0}). Confira a internet, o firewall ou o antivírus e tente de novo: o download continua de onde parou.", w.Status);
        if (e is FileNotFoundException || e is DirectoryNotFoundException)
            return Lang.S("Um arquivo não foi encontrado (pendrive ou HD removido, ou o arquivo foi movido). Confira e tente de novo.");
        if (e is IOException)
        {
            // HRESULT do Windows: 0x8007xxxx carrega o código Win32; os mais comuns ganham uma mensagem própria.
            int code = e.HResult & 0xFFFF;
            if (((e.HResult >> 16) & 0x1FFF) == 7) // FACILITY_WIN32
            {
                if (code == 32 || code == 33) return Lang.S("Um arquivo está em uso por outro programa (o Dolphin com o disco aberto?). Feche-o e tente de novo.");
                // erro de leitura na mídia de origem (setor ilegível, pendrive ou HD externo desconectado no meio da cópia)
                if (code == 23 || code == 1117 || code == 483) return Lang.S("Erro de leitura no disco onde está o arquivo (setor danificado ou pendrive/HD com defeito). Copie a ISO para outro disco e tente de novo.");
                if (code == 112 || code == 39) return Lang.S("O disco de destino encheu durante a instalação. Libere espaço e tente de novo.");
                if (code == 21 || code == 1006) return Lang.S("A unidade não está pronta (pendrive ou HD externo desconectado?).");
                if (code >= 362 && code <= 400) return Lang.S("A ISO está na nuvem (OneDrive) e não foi baixada. Clique nela com o botão direito › Sempre manter neste dispositivo, ou copie-a para uma pasta local.");
            }
        }
        return Lang.S(e.Message);
    }

    public static Bundle LoadBundle()
    {
        Bundle b = Read<Bundle>(Safe(Root, @"payload\manifest.json"));
        if (b.version != "2.1" || b.files == null || b.discs == null) throw Err.E(205, "");
        return b;
    }

    // Procura na mesma pasta o outro disco da mesma edição.
    public static string FindPartner(string disc)
    {
        try
        {
            (string id, int layer) = Header(disc);
            foreach (string f in Directory.EnumerateFiles(Path.GetDirectoryName(disc)))
            {
                if (string.Equals(f, disc, StringComparison.OrdinalIgnoreCase)) continue;
                string ext = Path.GetExtension(f).ToLowerInvariant();
                if (Array.IndexOf(DiscImage.Extensions, ext) < 0 || DiscImage.IsLaterPart(f)) continue;
                try
                {
                    (string id2, int layer2) = Header(f);
                    if (id2 == id && layer2 == 1 - layer) return f;
                }
                catch { } // arquivo ilegível: segue adiante
            }
        }
        catch { }
        return null;
    }

    // Candidatos do pacote para os dois discos: mesma edição e ordem certa, ou erro que aponta o problema.
    public static List<DiscEntry> Candidates(Bundle b, string d1, string d2)
    {
        (string id1, int l1) = Header(d1);
        (string id2, int l2) = Header(d2);
        if (l1 != 0 || l2 != 1) throw Err.E(110, Lang.S("Ordem dos discos trocada: escolha o Disco 1 e depois o Disco 2"));
        if (id1 != id2) throw Err.E(111,
            Lang.F("O Disco 1 é {0} e o Disco 2 é {1}: os dois precisam ser da mesma edição.", DiscCheck.Edition(id1), DiscCheck.Edition(id2)));
        List<DiscEntry> cand = b.discs.Where(x => x.id == id1).ToList();
        if (cand.Count == 0) throw Err.E(112, Lang.F("Edição não suportada ({0})", id1));
        return cand;
    }

    // Copia o arquivo e retorna o SHA-256 do que foi escrito: a mesma leitura copia e confere.
    static string CopyHashing(string from, string to, Progress pr, CancellationToken ct)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(to));
        using (SHA256 sha = SHA256.Create())
        {
            byte[] buf = new byte[1 << 20];
            using (Stream src = DiscImage.Open(from))
            using (FileStream dst = new FileStream(to, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1 << 20, FileOptions.SequentialScan))
            {
                int n;
                while ((n = src.Read(buf, 0, buf.Length)) > 0)
                {
                    ct.ThrowIfCancellationRequested();
                    sha.TransformBlock(buf, 0, n, null, 0);
                    dst.Write(buf, 0, n);
                    Interlocked.Add(ref pr.Done, n);
                }
                sha.TransformFinalBlock(buf, 0, 0);
            }
            File.SetLastWriteTimeUtc(to, File.GetLastWriteTimeUtc(from));
            return BitConverter.ToString(sha.Hash).Replace("-", "").ToLowerInvariant();
        }
    }

    public static DataManifest Data(out string src)
    {
        if (!s_dataTried)
        {
            s_dataTried = true;
            s_dataSrc = DataPacks.Source();
            if (s_dataSrc != null) s_data = DataPacks.Load(s_dataSrc);
        }
        src = s_dataSrc;
        return s_data;
    }

    public static long NeededBytes(Bundle b, DiscEntry r, string d1, string d2)
    {
        long make = b.files.Where(x => String.IsNullOrEmpty(x.region) || x.region == r.region).Sum(x => x.bytes);
        long protoDisc = Math.Max(MinIso, DiscImage.Length(d1)) + Math.Max(MinIso, DiscImage.Length(d2));
        DataManifest d = Data(out string _);
        return make + protoDisc + (d != null ? DataPacks.UnpackedBytes(d, r.region) + DataPacks.DownloadBytes(d, r.region) : 0);
    }

    // Instala numa pasta de staging e só no fim a move para o destino; em caso de erro o staging é apagado.
    public static Installed Install(string dest, string d1, string d2, Progress pr, CancellationToken ct)
    {
        Bundle b = LoadBundle();
        if (b.status != "private-review" && b.status != "beta") throw Err.E(205, "");
        if (String.IsNullOrWhiteSpace(dest)) throw Err.E(201, Lang.S("Escolha a pasta de destino"));
        dest = Path.GetFullPath(dest);
        if (Directory.Exists(dest) || File.Exists(dest)) throw Err.E(202, Lang.S("Escolha uma pasta nova: nada existente é sobrescrito (os saves ficam seguros)"));
        DiscCheck.Inspect(d1); DiscCheck.Inspect(d2);
        List<DiscEntry> cand = Candidates(b, d1, d2);
        long need = cand.Max(c => NeededBytes(b, c, d1, d2));
        DriveInfo di = new DriveInfo(Path.GetPathRoot(dest));
        if (di.AvailableFreeSpace < need + (256L << 20)) throw Err.E(203,
            Lang.F("Espaço insuficiente em {0}: precisa de {1:0.0} GB", di.Name, need / 1073741824.0));

        string stage = dest + ".stage-" + Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(stage);
        try
        {
            pr.Total = need; pr.Done = 0;
            for (int d = 1; d <= 2; d++)
            {
                string src = d == 1 ? d1 : d2;
                string outp = Safe(stage, "Discs\\Disc " + d.ToString() + ".iso");
                pr.Phase = d == 1 ? "Copiando e conferindo o Disco 1" : "Copiando e conferindo o Disco 2";
                string h = CopyHashing(src, outp, pr, ct);
                List<DiscEntry> keep = cand.Where(x => (d == 1 ? x.d1 : x.d2) == h).ToList();
                if (keep.Count == 0)
                {
                    // Hash diferente do conhecido: confere o conteúdo do disco.
                    pr.Phase = d == 1 ? "Conferindo o conteúdo do Disco 1" : "Conferindo o conteúdo do Disco 2";
                    long dataLength = new FileInfo(outp).Length;
                    Interlocked.Add(ref pr.Total, dataLength);
                    string content = DiscCheck.Content(outp, pr, ct);
                    keep = cand.Where(x => DiscCheck.KnownContent(x.region, d) == content).ToList();
                    string detected = DiscCheck.RegionOf(content);
                    if (keep.Count == 0 && d == 2 && detected != null)
                        throw Err.E(116, Lang.F("O Disco 1 é da edição {0} e o Disco 2 é da edição {1}: os dois precisam ser da mesma edição.",
                            DiscCheck.RegionName(cand[0].region), DiscCheck.RegionName(detected)));
                    if (keep.Count == 0) throw Err.E(113, DiscCheck.Mismatch(d, outp));
                }
                cand = keep;
                // Completa a imagem até o tamanho de um disco inteiro.
                if (new FileInfo(outp).Length < MinIso) using (FileStream f = new FileStream(outp, FileMode.Open, FileAccess.Write, FileShare.None)) f.SetLength(MinIso);
            }
            DiscEntry r = cand[0];
            var make = b.files.Where(x => String.IsNullOrEmpty(x.region) || x.region == r.region).ToList();
            // O pacote precisa ter o executável do jogo e o launcher.
            if (!make.Any(x => x.path == r.exe) || !make.Any(x => x.path == "MGSTT.exe")) throw Err.E(205, Lang.S("Pacote incompleto"));

            string payload = Safe(Root, "payload");
            DataManifest data = Data(out string dsrc);
            pr.Total = pr.Done + make.Sum(x => x.bytes)
                      + (data != null ? DataPacks.DownloadBytes(data, r.region) + DataPacks.UnpackedBytes(data, r.region) : 0);
            pr.Phase = "Instalando a edição " + r.region;
            var bad = new ConcurrentBag<string>();
            Parallel.ForEach(make.OrderByDescending(x => x.bytes), new ParallelOptions { MaxDegreeOfParallelism = 2, CancellationToken = ct }, x =>
            {
                string from = Safe(payload, x.path);
                if (new FileInfo(from).Length != x.bytes) { bad.Add(x.path); return; }
                if (CopyHashing(from, Safe(stage, StorePath(x.path)), pr, ct) != x.sha256) bad.Add(x.path);
            });
            if (!bad.IsEmpty) throw Err.E(204, Lang.F("Arquivo do instalador corrompido ou faltando: {0}. Extraia o zip de novo (download incompleto, ou o antivírus apagou algo).", bad.First()));

            if (data != null)
                make.AddRange(DataPacks.Install(dsrc, data, r.region, stage, pr, ct));
            pr.Phase = "Preparando o perfil";
            Directory.CreateDirectory(Safe(stage, "Profile"));
            File.WriteAllText(Safe(stage, "Profile\\settings.ini"),
                "language=" + Lang.Code + "\nbackend=1\ncheck_updates=0\ndiscord_presence=0\n",
                new UTF8Encoding(false));
            Lang.SetIni(Safe(stage, "Profile"), "ui_language", Lang.Code);
            Installed ins = new Installed
            {
                version = "2.1", region = r.region, exe = r.exe,
                disc1 = "Discs\\Disc 1.iso", disc2 = "Discs\\Disc 2.iso", profile = "Profile"
            };
            File.WriteAllText(Safe(stage, "installed-resources.json"), Json.Serialize(make), new UTF8Encoding(false));
            File.WriteAllText(Safe(stage, "installation.json"), Json.Serialize(ins), new UTF8Encoding(false));
            Directory.CreateDirectory(Safe(stage, "rt"));

            Directory.Move(stage, dest);
            Tidy(dest);
            pr.Phase = "Instalação concluída";
            return ins;
        }
        catch
        {
            try { if (Directory.Exists(stage)) Directory.Delete(stage, true); } catch { }
            throw;
        }
    }

    public static Installed VerifyLayout(string root)
    {
        Installed i = Read<Installed>(Safe(root, "installation.json"));
        if (i.version != "2.1" || !Regions.Contains(i.region)) throw Err.E(206, Lang.S("Instalação inválida"));
        foreach (string p in new[] { i.exe, i.disc1, i.disc2, i.profile + "\\settings.ini", @"Data\Config\gamecontrollerdb.saved.txt" })
            if (!File.Exists(Safe(root, p))) throw Err.E(206, Lang.S("Faltando: ") + p);
        return i;
    }

    public static Dictionary<string, string> ReadIni(string path)
    {
        var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (File.Exists(path)) foreach (string l in File.ReadAllLines(path))
        {
            int i = l.IndexOf('='); if (i > 0 && !l.TrimStart().StartsWith("#")) d[l.Substring(0, i).Trim()] = l.Substring(i + 1).Trim();
        }
        return d;
    }
    public static void WriteIni(string path, Dictionary<string, string> set)
    {
        List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        var pend = new Dictionary<string, string>(set, StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < lines.Count; i++)
        {
            int j = lines[i].IndexOf('=');
            if (j > 0) { string k = lines[i].Substring(0, j).Trim(); string v; if (pend.TryGetValue(k, out v)) { lines[i] = k + "=" + v; pend.Remove(k); } }
        }
        lines.AddRange(pend.Select(kv => kv.Key + "=" + kv.Value));
        File.WriteAllText(path, String.Join("\n", lines) + "\n", new UTF8Encoding(false));
    }

    public static Process Launch(Installed i, string backend, string graphics = "", string window = "", string language = "")
    {
        if (!String.IsNullOrEmpty(graphics))
        {
            var g = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string kv in graphics.Split(';')) { int j = kv.IndexOf('='); if (j > 0) g[kv.Substring(0, j).Trim()] = kv.Substring(j + 1).Trim(); }
            WriteIni(Safe(Root, i.profile + "\\settings.ini"), g);
        }
        return Launch(Root, i, backend, String.IsNullOrEmpty(language) ? "pt-br" : language, window);
    }

    // Inicia o jogo sem esperar o processo; recusa se o mesmo executável já estiver aberto.
    public static Process Launch(string root, Installed i, string backend, string language, string window = "")
    {
        string exe = Safe(root, i.exe);
        foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exe))) using (p)
        {
            // Another process with the same name (loose) is not the game: only refuses the actual game.
            string other = null; try { other = p.MainModule.FileName; } catch { }
            if (other == null || string.Equals(Path.GetFullPath(other), Path.GetFullPath(exe), StringComparison.OrdinalIgnoreCase))
            { using (Process me = Process.GetCurrentProcess()) if (p.Id != me.Id) throw Err.E(207, Lang.S("O jogo já está aberto")); }
        }
        WriteIni(Safe(root, i.profile + "\\settings.ini"),
            new Dictionary<string, string> { { "backend", backend }, { "language", language }, { "check_updates", "0" }, { "discord_presence", "0" } });
        var si = new ProcessStartInfo(exe) { WorkingDirectory = Path.GetDirectoryName(exe), UseShellExecute = false };
        // Remove variáveis herdadas que o jogo leria; o launcher define as suas logo abaixo.
        foreach (string k in si.EnvironmentVariables.Keys.Cast<string>().ToArray())
            if (k.StartsWith("R2_", StringComparison.OrdinalIgnoreCase) || k.StartsWith("R1", StringComparison.OrdinalIgnoreCase) || k.StartsWith("SDL_", StringComparison.OrdinalIgnoreCase) || k.StartsWith("MGS_", StringComparison.OrdinalIgnoreCase) || k.StartsWith("MGSTTLAUNCHER", StringComparison.OrdinalIgnoreCase)) si.EnvironmentVariables.Remove(k);
        si.EnvironmentVariables["R2_MODS_DIR"] = Store(root, @"Data\mods", StoreMap[0]);
        si.EnvironmentVariables["R2_TEXMODS_DIR"] = Store(root, @"Data\texmods", StoreMap[1]);
        si.EnvironmentVariables["R2_TEXTURES_DIR"] = Store(root, @"Data\textures", StoreMap[2]);
        si.EnvironmentVariables["SDL_GAMECONTROLLERCONFIG_FILE"] = Safe(root, @"Data\Config\gamecontrollerdb.saved.txt");
        string cd = Store(root, @"Data\caixa3d", StoreMap[3]);
        if (Directory.Exists(cd)) si.EnvironmentVariables["R2_CASE3D_DIR"] = cd;
        foreach (string k in new[] { "R2_CARD_REVIEW", "R2_CARD_GLASS_PROBE", "R2_CARD_GLASS_ALPHA_PROBE", "R2_CARD_GLASS_SECOND_COVER", "R2_CARD_GLASS_PANEL_PROBE", "R2_CARD_GLASS_SCENE_PROBE", "R2_CARD_GLASS_MODEL_PROBE", "R2_CARD_GLASS_CONTINUOUS", "R2_CARD_GLASS_COLOR_PROBE", "R2_CARD_PACKET_SPLIT", "R2_CARD_ROW_REVEAL", "R2_CARD_ENTRY_SLIDE" })
            si.EnvironmentVariables[k] = "1";
        if (!String.IsNullOrEmpty(window)) si.EnvironmentVariables["R2_WINDOW"] = window;
        if (TestEnv != null) foreach (var kv in TestEnv) si.EnvironmentVariables[kv.Key] = kv.Value;
        si.Arguments = "--play --data \"" + Safe(root, i.profile) + "\" --disc \"" + Safe(root, i.disc1) + "\" --disc2 \"" + Safe(root, i.disc2) + "\"";
        return Process.Start(si);
    }

    public static void DesktopShortcut(string root, Installed installed)
    {
        Type t;
        try { t = Type.GetTypeFromProgID("WScript.Shell"); }
        // Mono não tem COM: usa a classe com o mesmo ProgId compilada no programa (stubs\WshShell.cs).
        catch (NotImplementedException) { t = typeof(Core).Assembly.GetTypes().First(x => (Attribute.GetCustomAttribute(x, typeof(System.Runtime.InteropServices.ProgIdAttribute)) as System.Runtime.InteropServices.ProgIdAttribute)?.Value == "WScript.Shell"); }
        object shell = Activator.CreateInstance(t);
        string lnk = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "MGSTT 2.1.lnk");
        object sc = t.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { lnk });
        Type s = sc.GetType();
        s.InvokeMember("TargetPath", BindingFlags.SetProperty, null, sc, new object[] { Path.Combine(root, "MGSTT.exe") });
        s.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, sc, new object[] { root });
        string ico = Path.Combine(root, "mgstt.ico");
        s.InvokeMember("IconLocation", BindingFlags.SetProperty, null, sc, new object[] { (File.Exists(ico) ? ico : Path.Combine(root, "MGSTT.exe")) + ",0" });
        s.InvokeMember("Description", BindingFlags.SetProperty, null, sc, new object[] { "MGSTT 2.1" });
        s.InvokeMember("Save", BindingFlags.InvokeMethod, null, sc, null);
    }
}
