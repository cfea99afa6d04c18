/*
 * Storage contract that loads and saves the full set of dash patterns as one sequence.
 */
using System.Collections.Generic;
using WelneTec.Interfaces;

namespace WelneTec.Repositories.DashPatterns
{
    public interface IDashPatternRepositorySource
    {
        IEnumerable<IDashPattern> Load();

        void Save(IEnumerable<IDashPattern> dashPatterns);
    }
}
