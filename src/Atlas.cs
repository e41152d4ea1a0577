using UnityEngine;

/// <summary>
/// Holds the texture sheet and the symbol table that sprites index into by their symbol field.
/// </summary>
public partial class Atlas : MonoBehaviour
{
    public Texture2D textureSheet;
    public Symbol[] symbols;

    public void Initialize()
    {

    }

    /// <summary>
    /// The sprite under this atlas whose symbol has the given name, or null.
    /// </summary>
    public Sprite sprite(string symbolName)
    {
        foreach (Sprite s in GetComponentsInChildren<Sprite>(true))
        {
            if (s.symbol < symbols.Length && symbols[s.symbol].name == symbolName)
            {
                return s;
            }
        }
        return null;
    }
}
