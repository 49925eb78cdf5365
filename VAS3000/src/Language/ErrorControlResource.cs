namespace VAS3000.Language
{
    /// <summary>The fault texts of myClass.ErrorMessage, from the same tables.</summary>
    public static class ErrorControlResource
    {
        public static string getString(string key)
        {
            return LocalizationXamlManager.GetString(key);
        }
    }
}
