/// <summary>
/// A record that carries one public integer ID and nothing else.
/// </summary>
public class BlobRecord
{
    public int ID;
}
