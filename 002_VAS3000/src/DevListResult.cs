using System.Collections.Generic;
using System.Collections.ObjectModel;
using VAS3000.myClass.ViewModel;

namespace VAS3000
{
    /// <summary>
    /// The device grid's source: one page of devices, and the count of all for the pager.
    /// </summary>
    public class DevListResult : PropertyChangedModel
    {
        private int _Total;
        public int Total
        {
            get { return _Total; }
            set { _Total = value; OnPropertyChanged("Total"); }
        }

        public ObservableCollection<ScanDeviceInfo> DevPageResultList { get; } = new ObservableCollection<ScanDeviceInfo>();

        // Rows are rebuilt, so edited devices show their new values.
        public void setSourceWithListAray(List<ScanDeviceInfo> list)
        {
            DevPageResultList.Clear();
            foreach (ScanDeviceInfo info in list)
                DevPageResultList.Add(info);
        }
    }
}
