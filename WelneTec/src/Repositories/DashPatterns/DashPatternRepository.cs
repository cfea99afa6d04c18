using System.Collections.Generic;

using WelneTec.Interfaces;

namespace WelneTec.Repositories.DashPatterns
{
    /// <summary>
    /// Passes dash patterns to and from the source it is given, without changing them.
    /// </summary>
    public class DashPatternRepository
    {
        IDashPatternRepositorySource sourceRepository;

        public DashPatternRepository(IDashPatternRepositorySource dashPatternRepositorySource)
        {
            sourceRepository = dashPatternRepositorySource;
        }

        public void Save(List<IDashPattern> dashPatterns)
        {
            sourceRepository.Save(dashPatterns);
        }

        public IEnumerable<IDashPattern> Load()
        {
            return sourceRepository.Load();
        }
    }
}
