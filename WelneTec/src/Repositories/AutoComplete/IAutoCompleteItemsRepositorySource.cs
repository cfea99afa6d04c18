/*
 * Storage contract that loads and saves the full set of autocomplete items as one sequence.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Repositories.AutoComplete
{
    public interface IAutoCompleteItemsRepositorySource
    {
        IEnumerable<IAutoCompleteItem> Load();


        void Save(IEnumerable<IAutoCompleteItem> AutoCompletes);
    }
}
