/*
 * Component holding string settings for an APK path, signing tools, keystore, signing password and
 * Android SDK, set in the Inspector.
 */
using UnityEngine;

public class EncryptAPKData : MonoBehaviour
{
    public string pathToAPK;
    public string pathToJarSigner;
    public string signPassword;
    public string pathToKeyStore;
    public string pathToZipAlign;
    public string androidSDK;
}
