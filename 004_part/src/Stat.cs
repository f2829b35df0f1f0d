/// <summary>
/// Mutable record pairing a stat id with its long value.
/// </summary>
public class Stat
{
    public string id;
    public long value;
}
