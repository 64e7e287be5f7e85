/// <summary>
/// Formats Matrix4x4 arrays, each element through Matrix4x4Formatter, and publishes itself as
/// Instance.
/// </summary>
public class Matrix4x4ArrayFormatter : ArrayFormatter {
  public static Formatter Instance;
  public Matrix4x4ArrayFormatter() : base(typeof(UnityEngine.Matrix4x4[]), Matrix4x4Formatter.Instance) {
    Instance = this;
  }
}
