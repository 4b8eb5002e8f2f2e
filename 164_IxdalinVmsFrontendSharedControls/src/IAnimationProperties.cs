/*
 * Exposes how long an animation lasts, as a TimeSpan.
 */
using System;

namespace Ixdalin.Vms.Frontend.Shared.Controls.MapControl
{
    public interface IAnimationProperties
    {
        TimeSpan AnimationDuration { get; }
    }
}
