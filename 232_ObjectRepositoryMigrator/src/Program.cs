using System;

namespace ObjectRepository.Migrator
{
    class Program
    {
        /// <summary>
        /// Performs a schema migration or validation on a given database.
        /// </summary>
        /// <param name="args">[pluginList.xml] [database.gartevo]</param>
        static int Main(string[] args)
        {
            // Exactly two arguments are required, and "/?" in either position shows the usage
            // text. Usage is reported with exit code 0, the same as success, so a caller cannot
            // tell a help request from a completed run.
            if ((2 != args.Length) ||
                ("/?" == args[0]) ||
                ("/?" == args[1]))
            {
                Console.WriteLine("ObjectRepository Migrator");
                Console.WriteLine();
                Console.WriteLine("Syntax: Migrator.exe [plugins.xml] [database.gartevo]...");
                return 0;
            }

            var pluginsXml = args[0];
            var databaseGartevo = args[1];

            // Set the flag to ignore optional packages that have a higher package version than the 
            // built-in schema on OpsConfig 
            Tools.SchemaTool.IgnoreHigherPackageVersions = true;

            // The database connection is set before any plug-in is loaded, since loading a plug-in
            // migrates or validates its schema against this file.
            Ixdalin.Configuration.ConfigurationMode.SetFileConnection(databaseGartevo);

            var loader = new Ixdalin.RuntimeExtension.XmlBatchLoader();

            // The first plug-in that throws stops the run, so later plug-ins in the list are never
            // loaded. Only the exception message is printed, and the run exits with -1.
            try
            {
                var pluginList = loader.LoadPlugInList(pluginsXml);
                foreach (var p in pluginList)
                {
                    Console.WriteLine("Loading Plugin: " + p);
                    loader.LoadPlugIn(p);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return -1;
            }

            Console.WriteLine("SUCCESS!");
            return 0;
        }
    }
}
