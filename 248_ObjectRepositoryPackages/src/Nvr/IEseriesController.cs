/*
 * Declares a controller with a settable IscsiIp address string.
 */
namespace ObjectRepository.Packages.Nvr {
    using System;

    public interface IEseriesController {
        String IscsiIp { get; set; }
    }
}
