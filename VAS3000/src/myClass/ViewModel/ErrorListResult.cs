/*
 * Holds one page of error rows for the grid plus the total count for the pager, and raises change
 * notifications through PropertyChangedModel. setSourceWithListAray brings the bound collection in
 * line with a new page by removing, replacing and inserting items in place. Because the collection
 * is never replaced, the same ObservableCollection instance stays bound to the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Dynamic;

namespace VAS3000.myClass.ViewModel
{
    public class ErrorListResult : PropertyChangedModel
	{
        // Number of all records; the grid holds one page of them. The pager binds to it.
        private int _Total;
        public int Total
        {
            get { return _Total; }
            set { _Total = value; OnPropertyChanged("Total"); }
        }

        private ObservableCollection<ExpandoObject> _DevPageResultList;
        /// <summary>
        /// Created on first read, so it is never null. The setter raises a notification only when
        /// it is given a different instance.
        /// </summary>
        public ObservableCollection<ExpandoObject> DevPageResultList
        {
            get
            {
                if (_DevPageResultList == null)
                {
                    _DevPageResultList = new ObservableCollection<ExpandoObject>();
                }
                return _DevPageResultList;
            }
            set
            {
                if (value != _DevPageResultList)
                {
                    _DevPageResultList = value;
                    OnPropertyChanged("DevPageResultList");
                }
            }
        }

        /// <summary>
        /// Rows are matched by their first key/value pair, compared by both key and value; for rows
        /// built by the list page this is the Number pair. Any exception is caught and only written
        /// to debug output, which can leave the list partly updated.
        /// </summary>
        public void setSourceWithListAray(List<ExpandoObject> msgList)
        {
            try
            {
                List<ExpandoObject> ListWait2Delete = new List<ExpandoObject>();
                // First pass: removes items whose first pair appears nowhere in msgList.
                ListWait2Delete.AddRange(from c in DevPageResultList
                                      where !(from p in msgList select p.ToList()[0]).Contains(c.ToList()[0])
                                      select c);
                foreach (ExpandoObject item in ListWait2Delete)
                {
                    DevPageResultList.Remove(item);
                }

                List<ExpandoObject> outp = new List<ExpandoObject>();
                int index = 0;
                foreach (ExpandoObject cobj in msgList)
                {
                    var item_of_list = cobj.ToList();
                    var foundp = DevPageResultList.FirstOrDefault(p => p.ToList()[0].Equals(item_of_list[0]));
                    if (foundp == null)
                    {
                        // A row that is not yet present goes at the same index it has in msgList.
                        if (index == DevPageResultList.Count)
                        {
                            DevPageResultList.Add(cobj);
                        }
                        else
                        {
                            DevPageResultList.Insert(index, cobj);
                        }

                    }
                    else
                    {
                        dynamic d = foundp as dynamic;
                        dynamic s = cobj as dynamic;
                        bool isChange = false;
                        // The strings are compared by value. If any field differs, the old row is
                        // removed, and the check below inserts the new one at this index.
                        if(d.Number != s.Number
                            || d.Date != s.Date
                            || d.Time != s.Time
                            || d.DeviceName != s.DeviceName
                            || d.DeviceID != s.DeviceID
                            || d.FaultType != s.FaultType
                            || d.Note != s.Note)
                        {
                            isChange = true;
                        }
                        if (isChange == true)
                        {
                            if (foundp != null)
                            {
                                DevPageResultList.Remove(foundp);
                            }
                            outp.Add(cobj);
                        }
                    }
                    // Makes the slot at index hold this very object: any other item with the same
                    // first pair is removed and cobj is inserted there, so after the loop the list
                    // holds msgList's rows in msgList's order. For example, with list [A,B] and
                    // msgList [B,A], the slot at index 0 holds A, so B is removed and put at 0,
                    // giving [B,A].
                    if (index >= DevPageResultList.Count || DevPageResultList[index] != cobj)
                    {
                        var fp = DevPageResultList.FirstOrDefault(p => p.ToList()[0].Equals(cobj.ToList()[0]));
                        if (fp != null)
                        {
                            DevPageResultList.Remove(fp);
                        }
                        if (index == DevPageResultList.Count)
                        {
                            DevPageResultList.Add(cobj);
                        }
                        else
                        {
                            DevPageResultList.Insert(index, cobj);
                        }
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(string.Format("Error while setting DeviceAppResult source from list:{0}", ex.Message));
            }
        }
    }
}
