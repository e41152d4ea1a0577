using UnityEngine;

namespace DALTETEC
{
	// The game's version numbers, read from CordyVersion.CURRENT_VERSION (1.512 is 1.5.12).
	public static class Version
	{
		public static readonly int Major = (int)CordyVersion.CURRENT_VERSION;
		public static readonly int Minor = Mathf.RoundToInt(CordyVersion.CURRENT_VERSION * 10) % 10;
		public static readonly int Rev = Mathf.RoundToInt(CordyVersion.CURRENT_VERSION * 1000) % 100;
	}
}
