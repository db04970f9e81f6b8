/*
 * Holds a rectangle, identifier and enabled flag for a clickable region.
 */
using System.Drawing;

// Clickable region with an identifier.
internal sealed class Hit
{
    public RectangleF R;
    public string Id;
    public bool Enabled = true;

    public Hit()
    {
    }
}
