using Microsoft.Practices.Composite.Events;

namespace LorlaLiaCommon
{
    /// <summary>
    /// Eagerly created singleton holding the one EventAggregator, so every publisher and subscriber
    /// in the process shares the same events.
    /// </summary>
    public class ConstantObjects
    {


        #region Singleton Pattern Implementation...
        
        private ConstantObjects()
        {
            eventAggregator = new EventAggregator();
        }

        private static ConstantObjects instance = new ConstantObjects();

        #endregion

        private readonly IEventAggregator eventAggregator;
        public IEventAggregator EventAgg { get { return eventAggregator; } }

        #region Public Properties

        /// <summary>
        /// Singleton Instance
        /// </summary>
        public static ConstantObjects Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion
    }
}
