/*
 * Contract for a disposable reader that lists attribute info for archived additional data,
 * localized by culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixdalin.Vms.Shared.AdditionalData;

namespace Ixdalin.Vms.Frontend.Shared.AdditionalData.ArchiveSearch
{
    public interface IAdditionalDataAttributeReader : IDisposable
    {
        IEnumerable<AttributeInfo> GetAdditionalDataInfo(CultureInfo cultureInfo);
    }
}
