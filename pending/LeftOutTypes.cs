// Build scaffold, not game code: empty stand-ins for classes whose own files are still on the
// left-out list (or not yet written), so that MiscUp's shared interfaces compile. Delete a line
// when its class comes in for real; delete this file (and its line in Game.csproj) when empty.
public class Cordy : UnityEngine.MonoBehaviour { public static Cordy inst => null; public PendingCordyAnim anim; }  // Cordy.cs (inst/anim: UpdateMgr's input hack)
public class PendingCordyAnim { public void SwitchState(string state, int layer) {} }  // goes with the Cordy line
public class Plug : UnityEngine.MonoBehaviour {}       // Plug.cs
public class GatherableApp {}                          // CordyGather.cs
public class PlaneBody : UnityEngine.MonoBehaviour {}  // missing class (gaps.md B)
