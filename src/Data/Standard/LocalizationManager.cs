using System.Collections.Generic;
using System.Text.Json;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Gives the English text of a key from the text table that ships in the library
    /// (Data/Standard/Texts.json, embedded as a resource).
    /// </summary>
    public static class LocalizationManager
    {
        private static Dictionary<string, string> texts;

        /// <summary>
        /// The text of the key; a key that is not in the table comes back as it is. The type or
        /// object that asks is accepted for its callers' sake: there is one table for all.
        /// </summary>
        public static string GetTranslatedText(object typeOrObject, string key)
        {
            if (texts == null)
            {
                using (var stream = typeof(LocalizationManager).Assembly.GetManifestResourceStream("Quarovan.WTIStability.Texts.json"))
                {
                    texts = JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
                }
            }

            string text;
            return key != null && texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
