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
}
