/*
 * Chooses how several conditions combine, with AND stored as 1 and OR as 0.
 */
namespace ObjectRepository.Packages.EventsAndAlarms
{
    using ObjectRepository.Types;
    using ObjectRepository.Details;
    using ObjectRepository.Details.Serializing;
    using System;
    using ObjectRepository.Packages.Schedules;
    using ObjectRepository.Packages.Network;
    using ObjectRepository.Packages.Core;
    using ObjectRepository.Packages.EventsAndAlarms;
    using ObjectRepository.Packages.Resources;
    using ObjectRepository.Packages.Nvr;
    using ObjectRepository.Packages.Vms;

   /// <summary>
   /// OR is 0, so default(Gating) and any unset field are OR. The keys list AND first, so their
   /// order differs from the numeric order.
   /// </summary>
   [StaticEnum( Keys = new Int32[]{(int)Gating.AND,(int)Gating.OR} )]
   public enum Gating
   {
      // The display text is given per member rather than in arrays on the type.
      [EnumFormats(FormatWithPrefix="Or (all conditions must be valid)", FormatWithoutPrefix="Or (all conditions must be valid)")]
      AND = 1,    // only here to get correct enum naming
      [EnumFormats(FormatWithPrefix="And (at least one condition must be valid)", FormatWithoutPrefix="And (at least one condition must be valid)")]
      OR  = 0,    // only here to get correct enum naming
   }
}
