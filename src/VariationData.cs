/// <summary>
/// These are plain fields, filled by whatever code maps the data onto them.
/// </summary>
public class VariationData
{
    public string name;
    public string prefab;

    public string heading;
    public string description;
    public string description2;
    public string description3;
    public string description4;

    public string image;
    public string lobbytext;
}
