/// <summary>
/// Formats Material arrays, each element through the MaterialFormatter instance captured at
/// construction.
/// </summary>
public class MaterialArrayFormatter : ArrayFormatter {
  public static Formatter Instance;
  public MaterialArrayFormatter() : base(typeof(UnityEngine.Material[]), MaterialFormatter.Instance) {
    Instance = this;
  }
}
