using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;

namespace Ixdalin.Vms.ConfigWizard.ConfigWizardApp.Tasks
{
    /// <summary>
    /// Writes the tables added to it (a title, then rows of tab-separated cells) into a text file; Done tells whether
    /// the file was written.
    /// </summary>
    public class ExportTablesTask : ExecutableTask
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ExportTablesTask));
        private readonly List<KeyValuePair<string, string[][]>> tables = new List<KeyValuePair<string, string[][]>>();

        public string ClientSideFilePath { get; set; }

        public void AddExportTable(string tableName, string[][] rows)
        {
            tables.Add(new KeyValuePair<string, string[][]>(tableName, rows));
        }

        /// <summary>Forgets the tables and the file of an earlier export.</summary>
        public void Reset()
        {
            tables.Clear();
            ClientSideFilePath = null;
        }

        protected override void RunImpl()
        {
            try
            {
                var lines = tables.SelectMany(t => new[] { t.Key }.Concat(t.Value.Select(row => string.Join("\t", row))).Concat(new[] { string.Empty }));
                File.WriteAllLines(ClientSideFilePath, lines);
                RaiseDone(true);
            }
            catch (IOException e)
            {
                Logger.Error("The tables could not be exported to " + ClientSideFilePath, e);
                RaiseDone(false);
            }
        }
    }
}
