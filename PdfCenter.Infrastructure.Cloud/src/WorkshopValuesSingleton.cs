namespace PdfCenter.Infrastructure.Cloud
{
    /// <summary>
    /// Stores the workshop values in a singleton for encapsulation
    /// </summary>
    public sealed class WorkshopValuesSingleton
    {
        // The single instance of this class
        private static WorkshopValuesSingleton? _instance;

        /// <summary>
        /// Guards both lazy creation and Initialize, so a read of Instance and an Initialize call
        /// never build two instances.
        /// </summary>
        private static readonly object Lock = new();

        /// <summary>
        /// Private workshop values singleton constructor
        /// </summary>
        private WorkshopValuesSingleton()
        {
        }

        /// <summary>
        /// Gets a singleton instance of the value(s) in Advanced Storage Configuration area
        /// </summary>
        public static WorkshopValuesSingleton Instance
        {
            get
            {
                lock (Lock)
                {
                    // Created on first access with DealerCode and UseWorkshopValuesInSession still
                    // null until Initialize runs.
                    return _instance ??= new WorkshopValuesSingleton();
                }
            }
        }

        /// <summary>
        /// Gets the dealer code value for the Garritec Document Service
        /// </summary>
        public string? DealerCode { get; private set; }

        /// <summary>
        /// Gets a Boolean value if the workshop values are in use
        /// </summary>
        public bool? UseWorkshopValuesInSession { get; private set; }

        /// <summary>
        /// Initialize the singleton with workshop values
        /// </summary>
        /// <param name="useWorkshopValuesInSession">Boolean value if the workshop values are in use</param>
        /// <param name="dealerCode">Dealer code for the Garritec Document Service</param>
        public static void Initialize(bool useWorkshopValuesInSession, string dealerCode)
        {
            lock (Lock)
            {
                // Initialize may run before or after any read of Instance; it reuses the existing
                // instance so earlier readers see the new values.
                _instance ??= new WorkshopValuesSingleton();
                // Both values are set under the lock, so a reader that also locks never sees one
                // updated without the other.
                _instance.UseWorkshopValuesInSession = useWorkshopValuesInSession;
                _instance.DealerCode = dealerCode;
            }
        }
    }
}
