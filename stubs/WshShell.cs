/*
 * Substituto do objeto COM WScript.Shell (atalho na Área de Trabalho) fora do Windows, onde o Mono
 * não tem COM: Core.DesktopShortcut acha esta classe pelo ProgId. Entra no MGSTT.exe só fora do
 * Windows (MGSTT.csproj). Save grava, no lugar do .lnk, um texto com os campos do atalho.
 */
using System.IO;
using System.Runtime.InteropServices;

[ProgId("WScript.Shell")]
class WshShell
{
    public WshShortcut CreateShortcut(string path) { return new WshShortcut { FullName = path }; }
}

class WshShortcut
{
    public string FullName { get; set; }
    public string TargetPath { get; set; }
    public string WorkingDirectory { get; set; }
    public string IconLocation { get; set; }
    public string Description { get; set; }
    // No Windows a pasta da Área de Trabalho sempre existe; aqui é criada se faltar.
    public void Save() { Directory.CreateDirectory(Path.GetDirectoryName(FullName)); File.WriteAllLines(FullName, new[] { TargetPath, WorkingDirectory, IconLocation, Description }); }
}
