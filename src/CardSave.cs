/*
 * Plain data holders for one save found in a file or card, and for the outcome of one import into
 * the profile's card.
 */

// Um save do jogo achado num arquivo ou cartao: o GCI inteiro e o que o launcher mostra dele.
internal sealed class CardSave
{
    public byte[] Gci;
    public char Region;
    public string Source, Name, Line2 = "", Problem;
    public uint Time;
    public bool Ok, Selected, Present;
    /// <summary>
    /// The save's name on the card, shown after the ÁREA label of its row.
    /// </summary>
    public string Area => Name;
}

// Resultado de uma importacao: o cartao gravado, o backup (se havia cartao) e as contagens.
internal sealed class SaveImportResult
{
    public string Card, Backup;
    public int Added, Replaced, Same, NoSpace, Bad;
    public bool Changed => Added + Replaced > 0;
}
