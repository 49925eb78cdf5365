using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using VAS3000.myClass.ViewModel;

namespace VAS3000
{
    /// <summary>
    /// The log grid's source: one page of log rows, and the count of all for the pager.
    /// </summary>
    public class LogListResult : PropertyChangedModel
    {
        private int _Total;
        public int Total
        {
            get { return _Total; }
            set { _Total = value; OnPropertyChanged("Total"); }
        }

        public ObservableCollection<ExpandoObject> DevPageResultList { get; } = new ObservableCollection<ExpandoObject>();

        public void setSourceWithListAray(List<ExpandoObject> list)
        {
            DevPageResultList.Clear();
            foreach (ExpandoObject row in list)
                DevPageResultList.Add(row);
        }
    }
}
