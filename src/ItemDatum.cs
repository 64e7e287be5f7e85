using System.Collections.Generic;

/// <summary>
/// One table row (projector or PC); datas holds the row's cells, isOn the kept power state.
/// </summary>
[System.Serializable]
public class ItemDatum
{
    public List<string> datas = new List<string>();
    public bool isOn;
}
