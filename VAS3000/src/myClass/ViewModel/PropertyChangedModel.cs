using System.ComponentModel;

namespace VAS3000.myClass.ViewModel
{
    // Base of the paged grid sources (ErrorListResult, DevListResult, LogListResult).
    public class PropertyChangedModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
