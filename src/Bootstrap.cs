/// <summary>
/// One-time start-up: creates the Matrix4x4 and Material formatters after the element formatters they capture
/// (Vector4Formatter and MaterialFormatter are built in and made on first use).
/// </summary>
public static class Bootstrap
{
    static bool done;

    public static void _Init()
    {
        if (done) return;
        done = true;
        new Matrix4x4Formatter();
        new Matrix4x4ArrayFormatter();
        new MaterialArrayFormatter();
    }
}
