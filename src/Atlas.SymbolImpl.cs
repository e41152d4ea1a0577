/*
 * Declares SymbolImpl, a struct nested in Atlas that is built from a Symbol.
 */
using UnityEngine;

public partial class Atlas : MonoBehaviour
{
	internal struct SymbolImpl
	{
		public SymbolImpl(Symbol s)
		{
		}
	}
}
