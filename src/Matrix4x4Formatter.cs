/// <summary>
/// Serializes a Matrix4x4 as four properties, col0 to col3, each holding one column as a Vector4
/// through Vector4Formatter. The attribute lists the same names in the order Write emits them.
/// </summary>
[FormatterProperties(new string[] { "col0", "col1", "col2", "col3" })]
public class Matrix4x4Formatter : Formatter {
  public static Formatter Instance;
  public Matrix4x4Formatter() : base(typeof(UnityEngine.Matrix4x4)) {
    Instance = this;
  }
  public override void Write(object value, JsonWriter writer) {
    UnityEngine.Matrix4x4 matrix = (UnityEngine.Matrix4x4)value;
    writer.WriteProperty("col0", matrix.GetColumn(0), Vector4Formatter.Instance);
    writer.WriteProperty("col1", matrix.GetColumn(1), Vector4Formatter.Instance);
    writer.WriteProperty("col2", matrix.GetColumn(2), Vector4Formatter.Instance);
    writer.WriteProperty("col3", matrix.GetColumn(3), Vector4Formatter.Instance);
  }
  // ReadProperty is given no name, so the columns are filled by read order, and input must follow
  // Write's col0 to col3 sequence.
  public override object Read<T>(JsonReader reader) {
    // Starts from the all-zero default and overwrites all four columns.
    UnityEngine.Matrix4x4 matrix = default(UnityEngine.Matrix4x4);
    matrix.SetColumn(0, reader.ReadProperty<UnityEngine.Vector4>(Vector4Formatter.Instance));
    matrix.SetColumn(1, reader.ReadProperty<UnityEngine.Vector4>(Vector4Formatter.Instance));
    matrix.SetColumn(2, reader.ReadProperty<UnityEngine.Vector4>(Vector4Formatter.Instance));
    matrix.SetColumn(3, reader.ReadProperty<UnityEngine.Vector4>(Vector4Formatter.Instance));
    return matrix;
  }
}
