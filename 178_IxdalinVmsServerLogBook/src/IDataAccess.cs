/*
 * Members shared by logbook data access: the database configuration in use and its logger.
 */
namespace Ixdalin.Vms.Server.LogBook
{
    using Ixdalin.Vms.Server.LogBook.Commons.Configuration;

    using log4net;

    internal interface IDataAccess
    {
        DbConfiguration CurrentConfig { get; set; }

        ILog Logger { get; }
    }
}
