/// <summary>
/// Serialized hub entry naming its hub level, inner levels and premium flag.
/// </summary>
[System.Serializable]
public class HubData
{
    public string name;
    public string hubLevel;
    public string[] innerLevels;
    
    public bool isPremium = false;
}
