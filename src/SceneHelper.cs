/*
 * Declares an empty SceneHelper class with no members at all.
 */
using UnityEngine;

public class SceneHelper
{

}
