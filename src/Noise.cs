// Noise settings of an AmbientFX axis, set in the scene.
[System.Serializable]
public class Noise
{
}
