/*
 * Checks the recovery exception filters that sit in front of an IExceptionHandler, with
 * RecordingHandler collecting whatever a filter passes on so the tests can compare exactly which
 * exceptions get through. One test writes a temporary config file with a recovery section,
 * registers it with GartevoConfigurationManager and has RecoveryActionFactory build the handler
 * from it. The other tests build ExceptionNameFilter and ExceptionTypeFilter directly from lists
 * of type names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixdalin.Utilities;
using Ixdalin.Vms.Core.ServiceWiring;
using Ixdalin.Vms.Core.ServiceWiring.Handlers;
using Xunit;

namespace Ixdalin.Tests.ServiceWiring
{
    public class RecoveryTests
    {
        private class RecordingHandler : IExceptionHandler
        {
            public readonly List<Exception> Handled = new List<Exception>();

            public void HandleException(Exception ex)
            {
                Handled.Add(ex);
            }
        }

        [Fact]
        public void FactoryBuildsTheTypeFilterFromTheRecoverySection()
        {
            string file = Path.Combine(Path.GetTempPath(), "recovery-" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(file,
                "<configuration><configSections>" +
                "<section name=\"recovery\" type=\"Ixdalin.Vms.Core.ServiceWiring.Configuration.RecoverySection, Ixdalin.Vms.Core.ServiceWiring\" />" +
                "</configSections>" +
                "<recovery action=\"None\" type=\"type\"><exceptions>" +
                "<add key=\"oom\" type=\"System.OutOfMemoryException\" />" +
                "</exceptions></recovery></configuration>");
            try
            {
                GartevoConfigurationManager.AddConfiguration(file);

                IExceptionHandler handler = new RecoveryActionFactory().CreateRecoveryAction();

                Assert.IsType<ExceptionTypeFilter>(handler);
                // Not in the list: the (here empty) action is not reached.
                handler.HandleException(new InvalidOperationException());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void NameFilterMatchesOnlyTheFullTypeName()
        {
            var recorder = new RecordingHandler();
            // Names are compared with the exception's full type name. "System.IO.IOException"
            // passes the IOException, the short "ArgumentException" lets no ArgumentException
            // through, and FileNotFoundException is not passed even though it derives from
            // IOException.
            var filter = new ExceptionNameFilter(recorder, new[] { "System.IO.IOException", "ArgumentException" });

            var io = new IOException();
            filter.HandleException(io);
            filter.HandleException(new ArgumentException());
            filter.HandleException(new FileNotFoundException());

            Assert.Equal(new Exception[] { io }, recorder.Handled);
        }

        [Fact]
        public void TypeFilterMatchesTheThrownTypeAndTypesDerivedFromIt()
        {
            var recorder = new RecordingHandler();
            // The name is given in lower case and still resolves, so the lookup ignores case. The
            // trace shows the direction of the match: IOException, a base of the listed
            // FileNotFoundException, passes along with FileNotFoundException itself, while
            // ArgumentException does not.
            var filter = new ExceptionTypeFilter(recorder, new[] { "system.io.filenotfoundexception" });

            var io = new IOException();
            var notFound = new FileNotFoundException();
            filter.HandleException(io);
            filter.HandleException(notFound);
            filter.HandleException(new ArgumentException());

            Assert.Equal(new Exception[] { io, notFound }, recorder.Handled);
        }

        [Fact]
        public void TypeFilterWithANameThatDoesNotResolveStillHandlesTheOtherType()
        {
            var recorder = new RecordingHandler();
            // A name that resolves to no type causes no exception, either at construction or in
            // HandleException, and the remaining entry still filters.
            var filter = new ExceptionTypeFilter(recorder, new[] { "No.Such.Exception", "system.io.filenotfoundexception" });

            var notFound = new FileNotFoundException();
            filter.HandleException(notFound);

            Assert.Equal(new Exception[] { notFound }, recorder.Handled);
        }
    }
}
