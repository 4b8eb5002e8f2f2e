namespace Ixdalin.Vms.Server.LogBook.DataSets
{
    using System.Data;

    /// <summary>
    /// What the delete DAO reads to size the logbook database: the rows of SQL Server's sysfiles
    /// view (one per database file; sizes in 8 KB pages, maxsize -1 for unlimited), with the
    /// columns of the DAO's select.
    /// </summary>
    public class DataSetDelete : DataSet
    {
        public DataSetDelete()
        {
            DataSetName = "DataSetDelete";
            Tables.Add(sysfiles = new sysfilesDataTable());
        }

        public sysfilesDataTable sysfiles { get; }

        public class sysfilesDataTable : TypedTable<sysfilesRow>
        {
            public sysfilesDataTable()
                : base("sysfiles",
                    Column("fileid", typeof(short)),
                    Column("groupid", typeof(short)),
                    Column("size", typeof(int)),
                    Column("maxsize", typeof(int)),
                    Column("growth", typeof(int)),
                    Column("status", typeof(int)),
                    Column("perf", typeof(int)),
                    Column("name", typeof(string), 128),
                    Column("filename", typeof(string), 260))
            {
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new sysfilesRow(builder); }
        }

        public class sysfilesRow : DataRow
        {
            internal sysfilesRow(DataRowBuilder builder) : base(builder) { }

            public int size { get { return (int)this["size"]; } set { this["size"] = value; } }
            public int maxsize { get { return (int)this["maxsize"]; } set { this["maxsize"] = value; } }
            public int growth { get { return (int)this["growth"]; } set { this["growth"] = value; } }
            public int status { get { return (int)this["status"]; } set { this["status"] = value; } }
        }
    }
}
