/*
 * Pairs one display effect, fixed at construction, with a list of conditions that AddCondition
 * only appends to, without checking for null or duplicates.
 */
using System.Collections.Generic;

namespace Ixdalin.Cctv.DeviceApi.Imp
{
    public class EffectRule
    {
        public DisplayEffect DisplayEffect { get; private set; }
        public List<EffectCondition> Conditions { get; private set; }

        public EffectRule(DisplayEffect displayEffect)
        {
            DisplayEffect = displayEffect;
            Conditions = new List<EffectCondition>();
        }

        public void AddCondition(EffectCondition condition)
        {
            Conditions.Add(condition);
        }
    }
}
