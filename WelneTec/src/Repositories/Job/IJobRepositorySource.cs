/*
 * Loads stored data into a job that the caller supplies, and saves a job.
 */
namespace WelneTec.Repositories.Job
{
    public interface IJobRepositorySource
    {
		void Load(IJob job);		
        void Save(IJob job);
    }
}
