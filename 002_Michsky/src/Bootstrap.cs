/// <summary>
/// One-time start-up: creates the 001_part formatters after the element formatters they capture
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
