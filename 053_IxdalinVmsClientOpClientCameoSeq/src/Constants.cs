/*
 * Holds five string constants for sequence playback modes and steps, each equal to its own name.
 */
using System;

namespace Ixdalin.Vms.Client.OpClient.CameoSequences.Controller
{
    class Constants
    {
        public const String PlayForward = "PlayForward";
        public const String PlayBackward = "PlayBackward";
        public const String Pause = "Pause";
        public const String StepForward = "StepForward";
        public const String StepBackward = "StepBackward";
    }
}
