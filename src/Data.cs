using UnityEngine;

/// <summary>
/// This class holds data for the row cells
/// </summary>
public class CellData
{
    /// <summary>
    /// Shown as is by the cell's text field.
    /// </summary>
    public string Text;
}

public class CountData
{
    public int Amount;
}

public class LabelData
{
    public float Ratio;
    public string Text;
}

public class IconData
{
    public Sprite sprite;
}
