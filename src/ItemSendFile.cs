using System.Collections.Generic;

/// <summary>
/// The files to send to one player: the player's name and the file names.
/// </summary>
[System.Serializable]
public class ItemSendFile
{
    public string name;
    public List<string> sendfiles = new List<string>();
}
