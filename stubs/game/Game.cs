/*
 * Substituto do executável do jogo que Core.Launch inicia (o nome vem do pacote; os testes o
 * copiam para esse nome). Grava ao seu lado, em game-run.txt, os argumentos e o ambiente que
 * recebeu, uma linha cada, e sai: o launcher vê o jogo terminar. Compilado por game.csproj.
 */
using System;
using System.IO;
using System.Linq;

static class Game
{
    static void Main(string[] args)
    {
        // Sob MONO_IOMAP o caminho pode vir com '\': o diretório é tirado dele à mão.
        string me = typeof(Game).Assembly.Location.Replace('\\', '/');
        var env = Environment.GetEnvironmentVariables().Keys.Cast<string>().Select(k => k + "=" + Environment.GetEnvironmentVariable(k));
        File.WriteAllLines(Path.Combine(Path.GetDirectoryName(me), "game-run.txt"), args.Concat(env));
    }
}
