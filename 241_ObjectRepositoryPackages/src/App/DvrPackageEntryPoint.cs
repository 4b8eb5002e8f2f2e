/*
 * Registers all data package types in this assembly with the type system once, when the class is
 * first used. A static entry point passes each message to a new instance. Load and unload do no
 * work and report success.
 */
using Ixdalin.Diagnostics;
using Ixdalin.RuntimeExtension;
using Ixdalin.RuntimeExtension.Attributes;
using log4net;
using ObjectRepository;
using ObjectRepository.TypeSystem;
using System;

namespace ObjectRepository.Packages.App
{
  internal class DvrPackageEntryPoint : EntryPoint
  {
    private static readonly ILog logger;

    static DvrPackageEntryPoint()
    {
      DvrPackageEntryPoint.logger = LogManager.GetLogger(typeof (DvrPackageEntryPoint));
      try
      {
        TypeManager.RegisterPackages(typeof (DvrPackageEntryPoint).Assembly);
      }
      catch (Exception ex)
      {
        string exceptionString = ExceptionString.GetExceptionString(ex);
        DvrPackageEntryPoint.logger.Fatal("Failed to register DvrDataPackages" + Environment.NewLine + exceptionString, ex);
        // Rethrowing from a static constructor leaves the type unusable, so later calls get a
        // TypeInitializationException instead of running with unregistered packages.
        throw;
      }
    }

    [RxEntryPoint]
    private static bool Entry(Message msg, object data)
    {
      return new DvrPackageEntryPoint().ProcessEntryPoint(msg, data);
    }

    protected override bool OnLoad(object data)
    {
      return true;
    }

    protected override bool OnUnload(object data)
    {
      return true;
    }
  }
}
