using System.Windows;

namespace VAS3000
{
    public partial class App : Application
    {
    }
}
