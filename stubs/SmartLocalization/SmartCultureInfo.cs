// Stands in for Smart Localization's SmartCultureInfo: one language the game ships texts for.
namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
        public string nativeName;
    }
}
