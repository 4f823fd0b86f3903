using System.Globalization;

namespace Bravarel
{
    /// <summary>
    /// Picks the suffix of the string resources for the device language: "_fr", "_es", else "_en".
    /// </summary>
    public class Langue
    {
        public Langue()
        {
        }

        public string QuelleLangue()
        {
            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                case "fr":
                    return "_fr";
                case "es":
                    return "_es";
                default:
                    return "_en";
            }
        }
    }
}
