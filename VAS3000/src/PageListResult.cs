using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using VAS3000.myClass.ViewModel;

namespace VAS3000
{
    /// <summary>
    /// A grid's source: one page of rows, and the count of all for the pager.
    /// </summary>
    public class PageListResult<T> : PropertyChangedModel
    {
        private int _Total;
        public int Total
        {
            get { return _Total; }
            set { _Total = value; OnPropertyChanged("Total"); }
        }

        public ObservableCollection<T> DevPageResultList { get; } = new ObservableCollection<T>();

        // Rows are rebuilt, so edited rows show their new values.
        public void setSourceWithListAray(List<T> list)
        {
            DevPageResultList.Clear();
            foreach (T row in list)
                DevPageResultList.Add(row);
        }
    }

    // The device grid's source.
    public class DevListResult : PageListResult<ScanDeviceInfo>
    {
    }

    // The log grid's source.
    public class LogListResult : PageListResult<ExpandoObject>
    {
    }
}
