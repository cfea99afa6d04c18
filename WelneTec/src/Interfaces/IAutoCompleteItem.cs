using System;
using System.ComponentModel;

namespace WelneTec.Interfaces
{
    /// <summary>
    /// One stored entry offered in auto-complete lists.
    /// </summary>
    public interface IAutoCompleteItem : INotifyPropertyChanged
    {
        /// <summary>
        /// This string value is what is displayed to user
        /// </summary>
        String Data { get; set; } 
    }
}
