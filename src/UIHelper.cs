using UnityEngine;

/// <summary>
/// Misc game-dependent member functions and objects that might have ambiguous
/// qualification otherwise
/// </summary>
public class UIHelper
{	
}
