namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Shorthand for <see cref="LocalizationManager.GetTranslatedText"/>.
    /// </summary>
    public static class TranslateHelper
    {
        /// <summary>
        /// The text of the key from the library's text table.
        /// </summary>
        public static string Translate(object sender, string key)
        {
            return LocalizationManager.GetTranslatedText(sender, key);
        }
    }
}
