// Stands in for the serializer framework that the Matrix4x4 and Material formatters (src) plug into (global namespace):
// Formatter, ArrayFormatter, FormatterPropertiesAttribute, JsonWriter, JsonReader and
// the built-in Vector4Formatter and MaterialFormatter. Real JSON text through System.Text.Json.
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

public abstract class Formatter
{
    public readonly Type type;

    protected Formatter(Type type)
    {
        this.type = type;
    }

    // An object formatter writes the value's properties; the writer puts the braces around them.
    public abstract void Write(object value, JsonWriter writer);

    // Reads the properties back in the order Write wrote them.
    public abstract object Read<T>(JsonReader reader);
}

// Writes an array as a JSON array, each element with the element formatter captured here.
public class ArrayFormatter : Formatter
{
    readonly Formatter elementFormatter;

    public ArrayFormatter(Type arrayType, Formatter elementFormatter) : base(arrayType)
    {
        this.elementFormatter = elementFormatter;
    }

    public override void Write(object value, JsonWriter writer)
    {
        writer.json.WriteStartArray();
        foreach (object e in (Array)value) writer.WriteValue(e, elementFormatter);
        writer.json.WriteEndArray();
    }

    public override object Read<T>(JsonReader reader)
    {
        JsonElement array = reader.current;
        Array result = Array.CreateInstance(type.GetElementType(), array.GetArrayLength());
        int i = 0;
        foreach (JsonElement e in array.EnumerateArray()) result.SetValue(reader.ReadValue<object>(e, elementFormatter), i++);
        return result;
    }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class FormatterPropertiesAttribute : Attribute
{
    public FormatterPropertiesAttribute(string[] properties) { }
}

public class JsonWriter
{
    readonly MemoryStream stream = new MemoryStream();
    internal readonly Utf8JsonWriter json;

    public JsonWriter()
    {
        json = new Utf8JsonWriter(stream);
    }

    public void WriteProperty(string name, object value, Formatter formatter)
    {
        json.WritePropertyName(name);
        WriteValue(value, formatter);
    }

    // A value with its formatter; without a formatter a plain JSON value (number, text, number array).
    public void WriteValue(object value, Formatter formatter)
    {
        if (formatter == null) JsonSerializer.Serialize(json, value, value.GetType());
        else if (formatter is ArrayFormatter) formatter.Write(value, this);
        else
        {
            json.WriteStartObject();
            formatter.Write(value, this);
            json.WriteEndObject();
        }
    }

    // The JSON text written so far.
    public override string ToString()
    {
        json.Flush();
        return Encoding.UTF8.GetString(stream.ToArray());
    }
}

public class JsonReader
{
    readonly JsonElement root;
    internal JsonElement current;
    JsonElement.ObjectEnumerator properties;

    public JsonReader(string text)
    {
        root = JsonDocument.Parse(text).RootElement;
    }

    public T ReadValue<T>(Formatter formatter)
    {
        return ReadValue<T>(root, formatter);
    }

    // The next property of the object being read, by position (its name is not looked at).
    public T ReadProperty<T>(Formatter formatter)
    {
        properties.MoveNext();
        return ReadValue<T>(properties.Current.Value, formatter);
    }

    internal T ReadValue<T>(JsonElement e, Formatter formatter)
    {
        if (formatter == null) return e.Deserialize<T>();
        JsonElement outer = current;
        JsonElement.ObjectEnumerator outerProperties = properties;
        current = e;
        if (e.ValueKind == JsonValueKind.Object) properties = e.EnumerateObject();
        T value = (T)formatter.Read<T>(this);
        current = outer;
        properties = outerProperties;
        return value;
    }
}

public class Vector4Formatter : Formatter
{
    public static Formatter Instance = new Vector4Formatter();

    public Vector4Formatter() : base(typeof(Vector4)) { }

    public override void Write(object value, JsonWriter writer)
    {
        Vector4 v = (Vector4)value;
        writer.WriteProperty("x", v.x, null);
        writer.WriteProperty("y", v.y, null);
        writer.WriteProperty("z", v.z, null);
        writer.WriteProperty("w", v.w, null);
    }

    public override object Read<T>(JsonReader reader)
    {
        float x = reader.ReadProperty<float>(null), y = reader.ReadProperty<float>(null);
        float z = reader.ReadProperty<float>(null), w = reader.ReadProperty<float>(null);
        return new Vector4(x, y, z, w);
    }
}

// A material is kept by its name and colour.
public class MaterialFormatter : Formatter
{
    public static Formatter Instance = new MaterialFormatter();

    public MaterialFormatter() : base(typeof(Material)) { }

    public override void Write(object value, JsonWriter writer)
    {
        Material m = (Material)value;
        writer.WriteProperty("name", m.name, null);
        writer.WriteProperty("color", new[] { m.color.r, m.color.g, m.color.b, m.color.a }, null);
    }

    public override object Read<T>(JsonReader reader)
    {
        Material m = new Material { name = reader.ReadProperty<string>(null) };
        float[] c = reader.ReadProperty<float[]>(null);
        m.color = new Color(c[0], c[1], c[2], c[3]);
        return m;
    }
}
