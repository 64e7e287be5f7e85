// The Matrix4x4 and Material formatters: writes two Matrix4x4, a Matrix4x4[] and a Material[] as JSON and reads them back.
using System;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Starts from default(Matrix4x4), which is all zeros, and overwrites all four columns with
    /// SetColumn, so the result depends only on the four arguments.
    /// </summary>
    static Matrix4x4 Columns(Vector4 c0, Vector4 c1, Vector4 c2, Vector4 c3)
    {
        Matrix4x4 m = default(Matrix4x4);
        m.SetColumn(0, c0); m.SetColumn(1, c1); m.SetColumn(2, c2); m.SetColumn(3, c3);
        return m;
    }

    /// <summary>
    /// Prints the matrix column by column, so the read-back output lines up with the vectors passed
    /// to Columns.
    /// </summary>
    static string Show(Matrix4x4 m)
    {
        string s = "";
        for (int i = 0; i < 4; i++) { Vector4 c = m.GetColumn(i); s += $" col{i}=({c.x}, {c.y}, {c.z}, {c.w})"; }
        return s;
    }

    /// <summary>
    /// Writes one value with the given formatter, echoes the JSON to the console and returns the
    /// same text so a JsonReader can parse it back.
    /// </summary>
    static string Write(object value, Formatter formatter)
    {
        JsonWriter writer = new JsonWriter();
        writer.WriteValue(value, formatter);
        Console.WriteLine(writer);
        return writer.ToString();
    }

    static void Main()
    {
        // Runs once, before any writer, reader or formatter instance is used.
        Bootstrap._Init();
        Matrix4x4 scale = Columns(new Vector4(2, 0, 0, 0), new Vector4(0, 2, 0, 0), new Vector4(0, 0, 2, 0), new Vector4(0, 0, 0, 1));
        // Identity in the first three columns, with the translation (1.5, -2, 3) in column 3, as
        // Unity stores it.
        Matrix4x4 move = Columns(new Vector4(1, 0, 0, 0), new Vector4(0, 1, 0, 0), new Vector4(0, 0, 1, 0), new Vector4(1.5f, -2, 3, 1));

        foreach (Matrix4x4 m in new[] { scale, move })
            Console.WriteLine("read back:" + Show(new JsonReader(Write(m, Matrix4x4Formatter.Instance)).ReadValue<Matrix4x4>(Matrix4x4Formatter.Instance)));

        string json = Write(new[] { scale, move }, Matrix4x4ArrayFormatter.Instance);
        foreach (Matrix4x4 m in new JsonReader(json).ReadValue<Matrix4x4[]>(Matrix4x4ArrayFormatter.Instance))
            Console.WriteLine("array element read back:" + Show(m));

        // The first material leaves color at its default, so the round trip covers both a set and
        // an unset color.
        json = Write(new[] { new Material { name = "Floor" }, new Material { name = "Wall", color = new Color(0.5f, 0.25f, 1, 1) } }, MaterialArrayFormatter.Instance);
        foreach (Material m in new JsonReader(json).ReadValue<Material[]>(MaterialArrayFormatter.Instance))
            Console.WriteLine($"material read back: {m.name} ({m.color.r}, {m.color.g}, {m.color.b}, {m.color.a})");
    }
}
