using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace WelneTec.Interfaces
{
    /// <summary>
    /// A named line dash pattern; UID identifies it when patterns are saved and loaded.
    /// </summary>
    public interface IDashPattern : INotifyPropertyChanged
    {
        /// <summary>
        /// ID for this data object
        /// </summary>
        String UID { get; set; }

        /// <summary>
        /// This is list of dash lengths for this pattern
        /// </summary>
        ObservableCollection<Double> Dashes { get; set; }
    }
}
