/*
 * Round-trips Unity matrices and materials through JsonWriter and JsonReader using their dedicated
 * formatters, after the constructor runs Bootstrap._Init before every test. Json writes a single
 * value with the given formatter and returns the text. Each test then reads that text back with
 * the same formatter and compares the result to the input. The matrix tests also check the order
 * of the written columns and show that the reader assigns columns by position.
 */
using UnityEngine;
using Xunit;

public class FormatterTests
{
    /// <summary>
    /// Sets the matrix one column at a time, so the first Vector4 becomes column 0;
    /// default(Matrix4x4) starts all sixteen cells at zero, and the four SetColumn calls then
    /// overwrite every one of them.
    /// </summary>
    static Matrix4x4 Columns(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3)
    {
        Matrix4x4 m = default(Matrix4x4);
        m.SetColumn(0, c0); m.SetColumn(1, c1); m.SetColumn(2, c2); m.SetColumn(3, c3);
        return m;
    }

    /// <summary>
    /// A's four columns all differ, so a swapped or transposed column breaks the equality checks; B
    /// is the diagonal 2, 2, 2, 1 matrix.
    /// </summary>
    static readonly Matrix4x4 A = Columns(new Vector4(1, 2, 3, 4), new Vector4(5, 6, 7, 8), new Vector4(9, 10, 11, 12), new Vector4(0.5f, -1, 0, 1));
    static readonly Matrix4x4 B = Columns(new Vector4(2, 0, 0, 0), new Vector4(0, 2, 0, 0), new Vector4(0, 0, 2, 0), new Vector4(0, 0, 0, 1));

    public FormatterTests() { Bootstrap._Init(); }

    static string Json(object value, Formatter formatter)
    {
        JsonWriter writer = new JsonWriter();
        writer.WriteValue(value, formatter);
        return writer.ToString();
    }

    [Fact]
    public void Matrix4x4RoundTripsAndColumnsAreReadByPosition()
    {
        string json = Json(A, Matrix4x4Formatter.Instance);
        // The writer emits the columns as the named properties col0 to col3 in that order.
        Assert.True(json.IndexOf("\"col0\"") < json.IndexOf("\"col1\"") && json.IndexOf("\"col2\"") < json.IndexOf("\"col3\""));
        Assert.Equal(A, new JsonReader(json).ReadValue<Matrix4x4>(Matrix4x4Formatter.Instance));

        // Names are not looked at: the first property fills column 0 whatever it is called.
        string swapped = "{\"col1\":{\"x\":5,\"y\":6,\"z\":7,\"w\":8},\"col0\":{\"x\":1,\"y\":2,\"z\":3,\"w\":4},"
            + "\"col2\":{\"x\":0,\"y\":0,\"z\":0,\"w\":0},\"col3\":{\"x\":0,\"y\":0,\"z\":0,\"w\":0}}";
        Matrix4x4 read = new JsonReader(swapped).ReadValue<Matrix4x4>(Matrix4x4Formatter.Instance);
        Assert.Equal(new Vector4(5, 6, 7, 8), read.GetColumn(0));
        Assert.Equal(new Vector4(1, 2, 3, 4), read.GetColumn(1));
    }

    [Fact]
    public void ArraysRoundTripWithTheirElementFormatters()
    {
        Matrix4x4[] matrices = new JsonReader(Json(new[] { A, B }, Matrix4x4ArrayFormatter.Instance)).ReadValue<Matrix4x4[]>(Matrix4x4ArrayFormatter.Instance);
        // Element-by-element equality shows that the array formatter keeps both the order and the
        // values of its items.
        Assert.Equal(new[] { A, B }, matrices);

        Material[] materials = new JsonReader(Json(new[] { new Material { name = "Floor" }, new Material { name = "Wall", color = new Color(0.5f, 0.25f, 1, 1) } }, MaterialArrayFormatter.Instance))
            .ReadValue<Material[]>(MaterialArrayFormatter.Instance);
        // The first material never had its colour set, and the test expects it to come back white;
        // the second keeps the colour it was given.
        Assert.Equal(new[] { ("Floor", Color.white), ("Wall", new Color(0.5f, 0.25f, 1, 1)) }, System.Array.ConvertAll(materials, m => (m.name, m.color)));
    }
}
