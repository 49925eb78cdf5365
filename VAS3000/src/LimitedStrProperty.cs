using System.Windows.Controls;

namespace VAS3000
{
    // Shows a name on a button, cut to the 16 characters a device name field holds.
    public static class LimitedStrProperty
    {
        public static void SetStringContent(ContentControl d, string value)
        {
            d.Content = value.Length > 16 ? value.Substring(0, 16) : value;
        }
    }
}
