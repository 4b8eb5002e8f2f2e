/*
 * Read-only carrier for one event tree leaf: the event node, the slash-joined path of its
 * ancestors, and its state condition, which EventingHelper sets to an empty string when the node
 * has none.
 */
namespace Ixdalin.Vms.Config.Reporting.ReportGeneration
{
    using Ixdalin.Vms.Core.EventTree;

    internal class EventTreeNodesItem
    {
        public EventTreeNodesItem(EventNode eventNode, string eventPath, string stateConditionString)
        {
            this.EventNode = eventNode;
            this.StateConditionString = stateConditionString;
            this.EventPath = eventPath;
        }

        public EventNode EventNode { get; private set; }

        public string EventPath { get; private set; }

        public string StateConditionString { get; private set; }
    }
}
