using System.Collections.Generic;

/// <summary>
/// One group ("unit"): its projector and PC rows; isUse = included in the operating sequence.
/// </summary>
[System.Serializable]
public class GroupContentData
{
    public List<ItemDatum> itemProjectorDatas = new List<ItemDatum>();
    public List<ItemDatum> itemPCDatas = new List<ItemDatum>();
    public bool isUse;
}
