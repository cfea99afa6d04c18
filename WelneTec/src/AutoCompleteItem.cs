/*
 * Holds one bindable text value for an autocomplete list and raises PropertyChanged when it is
 * assigned; the constructor starts Data as an empty string rather than null.
 */
using System;
using System.ComponentModel;
using WelneTec.Interfaces;
using LorlaLiaCommon.Services;

namespace WelneTec
{
    public class AutoCompleteItem : IAutoCompleteItem, INotifyPropertyChanged
    {
        public AutoCompleteItem()
        {
            Data = "";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        string _Data;
        [MappableProperty]
        public string Data {
            get { return _Data; }
            // Raises the event on every assignment, even when the value is unchanged.
            set { _Data = value; OnPropertyChanged("Data"); }
        }
    }
}
