/*
 * Holds Inspector-set startup settings: two flags, intro movie and loading UI prefabs, a level
 * database, a preloads GameObject array, a new-stuff animation prefab and a loading text field.
 */
using UnityEngine;

public class Bootstrap : MonoBehaviour
{
    public bool doGraphicsAlert;
    public bool doNewStuff;
    public IntroMovie introMoviePrefab;
    public LevelDatabase levelDatabase;
    public GameObject loadingUiPrefab;
    public GameObject[] preloads;
    public Anim newStuffPrefab;
    public TextField loadingText;
}
