// Stands in for I2 Localization (I2.Loc): only the LanguageSourceData type is named.
namespace I2.Loc
{
    public class LanguageSourceData { }
}
