using Ixdalin.Vms.Server.LogBook.Commons.Configuration;
using log4net;

namespace Ixdalin.Vms.Server.LogBook.DataLayer.DAOs
{
    /// <summary>
    /// Base class for the different data access object classes.
    /// </summary>
    internal class DataAccessBase : IDataAccess
    {
        /// <summary>
        /// A single static logger keyed to DataAccessBase, shared by all derived classes, so their
        /// log entries carry this type's name.
        /// </summary>
        protected static readonly ILog logger =
            LogManager.GetLogger(typeof(DataAccessBase));

        /// <summary>
        /// Initializes a new instance of the <see cref="DataAccessBase"/> class.
        /// </summary>
        protected DataAccessBase()
        {
        }

        /// <summary>
        /// Gets the logger.
        /// </summary>
        /// <value>The logger.</value>
        public ILog Logger
        {
            get
            {
                return DataAccessBase.logger;
            }
        }

        /// <summary>
        /// Gets or sets the current database config.
        /// </summary>
        /// <value>The current config.</value>
        public DbConfiguration CurrentConfig
        {
            // Null until it is set; the data access members dereference it on every call, so it
            // must be assigned before any insert.
            get;
            set;
        }
    }
}
