using System;
using System.Collections.Generic;

namespace Ixdalin.Vms.Config
{
    /// <summary>
    /// Provides the data of the recording settings tree elements
    /// </summary>
    internal interface IRecordingQualityData
    {
        /// <summary>
        /// The id of the tree node.
        /// In case of recording setting: it is id of recording setting
        /// In case of recording schedule: it is id of recording setting (quality proxy Id)<para/>
        /// For folder: is Guid.Empty
        /// </summary>
        Guid Id { get; }
        /// <summary>
        /// For a recording schedule this matches Id, since the schedule's Id is already its
        /// recording setting's id.
        /// </summary>
        Guid QualityProxyId { get; }

        /// <summary>
        /// Text display in tree
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Read-only and separate from the settable Name, so the tree text need not match Name.
        /// </summary>
        string TreeName { get; }

        bool IsPredefined { get; }

        /// <summary>
        /// Special attribute to show Node in Bold (used for root)
        /// </summary>
        bool IsRootElement { get; }

        /// <summary>
        /// true if node is a Tree root or folder node
        /// </summary>
        bool IsGroup { get; }
        /// <summary>
        /// A removed node can be flagged rather than dropped, so it may still appear among
        /// Children.
        /// </summary>
        bool IsRemoved { get; set; }
        void SortChildren();

        /// <summary>
        /// Marks unsaved edits to this node; it can be set back to false.
        /// </summary>
        bool SomethingChanged { get; set; }

        /// <summary>
        /// Clones a new IRecordingQualityData.
        /// </summary>
        /// <param name="preservePlatform">If the quality object is general and preservePlatform is false: reset ip to 0.0.0.0</param>
        /// <returns>the object derived from IRecordingQualityData</returns>
        IRecordingQualityData CreateFrom(bool preservePlatform);
        /// <summary>
        /// Returns the child nodes; group nodes (root or folder) are the ones expected to have
        /// children.
        /// </summary>
        IEnumerable<IRecordingQualityData> Children();

        /// <summary>
        /// Checks is a new name will exceed the maximum allowed length
        /// </summary>
        bool ExceedsTextLengthLimit(string newName, out int maxAllowedLength);
    }
}
