/*
 * The program's entry. Without arguments it opens the launcher window on the installation in its
 * own folder; --preview opens it with launching locked; install and pack run the installer core
 * and the art packer from the command line.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

internal static class Program
{
    // Uso: MGSTT.exe [--preview]
    //      MGSTT.exe install <destino> <disco1> [disco2] [--shortcut]
    //      MGSTT.exe pack <pasta> <arquivo>
    [STAThread]
    static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "install") return Install(args);
        if (args.Length > 0 && args[0] == "pack")
        {
            if (args.Length != 3) { Console.Error.WriteLine("pack <pasta> <arquivo>"); return 2; }
            LauncherArt.Pack(args[1], args[2]); return 0;
        }
        Application.EnableVisualStyles();
        Application.Run(new LauncherVisual(args.Length > 0 && args[0] == "--preview"));
        return 0;
    }

    static int Install(string[] args)
    {
        bool shortcut = Array.IndexOf(args, "--shortcut") > 0;
        string[] a = Array.FindAll(args, x => x != "--shortcut");
        if (a.Length < 3) { Console.Error.WriteLine("install <destino> <disco1> [disco2] [--shortcut]"); return 2; }
        Lang.Code = Lang.Saved(null) ?? Lang.Code;
        // os discos seguem como caminhos completos, como o diálogo de arquivo os dá
        for (int i = 2; i < a.Length; i++) a[i] = System.IO.Path.GetFullPath(a[i]);
        string d2 = a.Length > 3 ? a[3] : Core.FindPartner(a[2]);
        if (d2 == null) { Console.Error.WriteLine(Lang.S("Escolha os dois discos")); return 1; }
        var pr = new Progress();
        try
        {
            Task<Installed> job = Task.Run(() => Core.Install(a[1], a[2], d2, pr, CancellationToken.None));
            // mostra a fase e o percentual enquanto instala
            while (!((IAsyncResult)job).AsyncWaitHandle.WaitOne(500)) Console.WriteLine("{0} {1:0}%", Lang.Phase(pr.Phase), pr.Fraction * 100);
            Installed done = job.GetAwaiter().GetResult(); // a exceção como a instalação a lançou
            Console.WriteLine(Lang.Phase(pr.Phase));
            if (shortcut) Core.DesktopShortcut(System.IO.Path.GetFullPath(a[1]), done);
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(Core.Friendly(e));
            return 1;
        }
    }
}
