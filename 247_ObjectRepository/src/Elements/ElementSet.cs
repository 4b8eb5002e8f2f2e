using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository.Elements
{
    /// <summary>
    /// Elements kept in a doubly linked list of ElementSetItem slots (insertion order, or the
    /// order Sort made), with an index per owner and type code for Find and FindRange and one of
    /// owner elements for FindOwner. Import and Append copy the elements they are given, so a set
    /// never shares an element with another set.
    /// </summary>
    public class ElementSet : ElementData, IElementSet
    {
        private ElementSetItem[] items = new ElementSetItem[16];
        private int head = -1;
        private int tail = -1;
        private int freeSlot = -1;
        private int usedSlots;
        private int count;
        private int size;
        private int maxLookupIndex;
        private bool headerModified;

        private readonly Dictionary<RangeKey, List<Element>> ranges = new Dictionary<RangeKey, List<Element>>();
        private readonly Dictionary<ObjectId, Element> owners = new Dictionary<ObjectId, Element>();

        /// <summary>Owner and type code of a range (ObjectId equality is by guid only).</summary>
        private struct RangeKey : IEquatable<RangeKey>
        {
            private readonly ObjectId owner;
            private readonly TypeCode typeCode;

            public RangeKey(ObjectId owner, TypeCode typeCode)
            {
                this.owner = owner;
                this.typeCode = typeCode;
            }

            public bool Equals(RangeKey other)
            {
                return owner == other.owner && typeCode == other.typeCode;
            }

            public override bool Equals(object obj)
            {
                return obj is RangeKey && Equals((RangeKey)obj);
            }

            public override int GetHashCode()
            {
                return owner.GetHashCode() ^ typeCode.GetHashCode();
            }
        }

        public ElementSet(ISetKey setKey, bool readModifyOnly, object syncRoot)
            : this(setKey, readModifyOnly, ElementVersion.Invalid, ElementVersion.Invalid, syncRoot)
        {
        }

        /// <summary>
        /// fromVersion is the last version the data is current at (upper margin) and toVersion the
        /// version of the stored change it shows (lower margin).
        /// </summary>
        public ElementSet(ISetKey setKey, bool readModifyOnly, ElementVersion fromVersion, ElementVersion toVersion, object syncRoot)
            : base(setKey, readModifyOnly, toVersion, fromVersion, syncRoot)
        {
        }

        /// <summary>Reads a set as GetObjectData (or a transfer of its header and elements) wrote it.</summary>
        public ElementSet(BinaryReader reader, object syncRoot)
            : base(null, false, ElementVersion.Invalid, ElementVersion.Invalid, syncRoot)
        {
            int elementCount = ReadHeaderData(reader);
            for (int i = 0; i < elementCount; i++)
                Insert(Element.Read(reader), false);
            RestoreModified();
        }

        /// <summary>Inserting modified elements marks the set modified; a read set keeps the flag it was written with.</summary>
        private void RestoreModified()
        {
            if (!headerModified)
                AcceptChanges();
        }

        #region header and serialization

        /// <summary>
        /// Writes the set's header: its byte length, then set key, state, margins, lookup index
        /// and element count. The elements follow it, each as Element.GetHeaderData plus content.
        /// </summary>
        public void GetHeaderData(BinaryWriter writer)
        {
            MemoryStream headerStream = new MemoryStream();
            BinaryWriter header = new BinaryWriter(headerStream);
            ISetKey key = SetKey;
            header.Write(key != null);
            if (key != null)
            {
                header.Write((ulong)key._TypeCode);
                key._Owner.GetObjectData(header);
                key._Ref.GetObjectData(header);
                key._Element.GetObjectData(header);
                header.Write((int)key._Version);
                header.Write(key._History);
                header.Write(key is SetKey && ((SetKey)key)._Lookup);
                header.Write((int)key._DeltaStartVersion);
                header.Write((int)key._DeltaEndVersion);
                header.Write((int)key.Option);
                header.Write((int)key.Style);
            }
            header.Write(IsReadOnly);
            header.Write(IsModified);
            header.Write(ContentVersion);
            header.Write((int)LowerVersionMargin);
            header.Write((int)UpperVersionMargin);
            header.Write(maxLookupIndex);
            header.Write(count);
            header.Flush();
            writer.Write((int)headerStream.Length);
            writer.Write(headerStream.GetBuffer(), 0, (int)headerStream.Length);
        }

        /// <summary>Reads what GetHeaderData wrote and returns the element count that follows.</summary>
        private int ReadHeaderData(BinaryReader reader)
        {
            reader.ReadInt32(); // header length, needed only by the successive deserializer
            if (reader.ReadBoolean())
            {
                SetKey key = new SetKey();
                key._TypeCode = new TypeCode(reader.ReadUInt64());
                key._Owner = new ObjectId(reader);
                key._Ref = new ObjectId(reader);
                key._Element = new ElementId(reader);
                key._Version = (ElementVersion)reader.ReadInt32();
                key._History = reader.ReadBoolean();
                key._Lookup = reader.ReadBoolean();
                key._DeltaStartVersion = (ElementVersion)reader.ReadInt32();
                key._DeltaEndVersion = (ElementVersion)reader.ReadInt32();
                key.Option = (SetOption)reader.ReadInt32();
                SetStyle style = (SetStyle)reader.ReadInt32();
                // Only a style that was set explicitly differs from the one the keys give.
                if (key.Style != style)
                    key.Style = style;
                SetKey = key;
            }
            bool readOnly = reader.ReadBoolean();
            bool modified = reader.ReadBoolean();
            int contentVersion = reader.ReadInt32();
            ElementVersion lower = (ElementVersion)reader.ReadInt32();
            ElementVersion upper = (ElementVersion)reader.ReadInt32();
            maxLookupIndex = reader.ReadInt32();
            int elementCount = reader.ReadInt32();
            SetState(readOnly, modified, contentVersion);
            headerModified = modified;
            if (lower != ElementVersion.Invalid || upper != ElementVersion.Invalid)
            {
                UpgradeVersionMarginsAfterWrite(lower);
                if (upper != lower)
                    UpgradeVersionMarginsAfterRead(upper);
            }
            return elementCount;
        }

        /// <summary>Writes the whole set: header, then every element with its content.</summary>
        public void GetObjectData(BinaryWriter writer)
        {
            GetHeaderData(writer);
            for (int i = head; i >= 0; i = items[i].Next)
            {
                Element element = items[i].Value;
                element.GetHeaderData(writer);
                if (element.Content != null && element.Content.Length > 0)
                    writer.Write(element.Content);
            }
        }

        /// <summary>
        /// Rebuilds an element set from bytes that arrive in portions. Read consumes whatever is
        /// complete (the header, then whole elements) from the reader's position, leaves the
        /// position after the last complete piece, and returns the set once all its elements are
        /// read (and on every later call), null before that.
        /// </summary>
        public class SuccessiveDeserializer
        {
            private readonly object syncRoot;
            private ElementSet elementSet;
            private int expected;
            private int read;

            public SuccessiveDeserializer(object syncRoot)
            {
                this.syncRoot = syncRoot;
            }

            public IElementData Read(BinaryReader reader)
            {
                Stream stream = reader.BaseStream;
                if (elementSet == null)
                {
                    if (stream.Length - stream.Position < 4)
                        return null;
                    long start = stream.Position;
                    int headerLength = reader.ReadInt32();
                    stream.Position = start;
                    if (stream.Length - start < 4 + headerLength)
                        return null;
                    ElementSet set = new ElementSet(null, false, syncRoot);
                    expected = set.ReadHeaderData(reader);
                    elementSet = set;
                }
                while (read < expected)
                {
                    long start = stream.Position;
                    if (stream.Length - start < Element.HeaderSize)
                        return null;
                    int contentLength;
                    Element element = Element.ReadHeader(reader, out contentLength);
                    if (contentLength > 0 && stream.Length - stream.Position < contentLength)
                    {
                        stream.Position = start;
                        return null;
                    }
                    stream.Position = start;
                    elementSet.Insert(Element.Read(reader), false);
                    read++;
                }
                elementSet.RestoreModified();
                return elementSet;
            }
        }

        #endregion

        #region storage of elements

        /// <summary>Puts element into a slot at the end of the list and into the indexes.</summary>
        private void Insert(Element element, bool replace)
        {
            if (replace)
            {
                Element existing = Find(element.OwnerId, element.TypeCode, element.Id);
                if (existing != null)
                    Unlink(existing);
            }
            int slot;
            if (freeSlot >= 0)
            {
                slot = freeSlot;
                freeSlot = items[slot].Next;
            }
            else
            {
                if (usedSlots == items.Length)
                    Array.Resize(ref items, items.Length * 2);
                slot = usedSlots++;
            }
            items[slot].Value = element;
            items[slot].Prev = tail;
            items[slot].Next = -1;
            if (tail >= 0)
                items[tail].Next = slot;
            else
                head = slot;
            tail = slot;
            element.slot = slot;
            element.Owner = this;
            count++;
            size += ElementSize(element);

            RangeKey key = new RangeKey(element.OwnerId, element.TypeCode);
            List<Element> range;
            if (!ranges.TryGetValue(key, out range))
            {
                range = new List<Element>(1);
                ranges.Add(key, range);
            }
            range.Add(element);
            if (element.Id == element.OwnerId && element.Id != ElementId.Null)
            {
                Element owner;
                if (!owners.TryGetValue(element.OwnerId, out owner) || owner.Version < element.Version)
                    owners[element.OwnerId] = element;
            }
            if (element.IsModified)
                MarkModified();
        }

        private void Unlink(Element element)
        {
            int slot = element.slot;
            if (slot < 0 || items[slot].Value != element)
                return;
            int prev = items[slot].Prev;
            int next = items[slot].Next;
            if (prev >= 0) items[prev].Next = next; else head = next;
            if (next >= 0) items[next].Prev = prev; else tail = prev;
            items[slot].Value = null;
            items[slot].Prev = -1;
            items[slot].Next = freeSlot;
            freeSlot = slot;
            element.slot = -1;
            count--;
            size -= ElementSize(element);

            RangeKey key = new RangeKey(element.OwnerId, element.TypeCode);
            List<Element> range;
            if (ranges.TryGetValue(key, out range))
            {
                range.Remove(element);
                if (range.Count == 0)
                    ranges.Remove(key);
            }
            Element owner;
            if (owners.TryGetValue(element.OwnerId, out owner) && owner == element)
            {
                owners.Remove(element.OwnerId);
                foreach (Element other in FindAll(element.OwnerId, element.TypeCode))
                    if (other.Id == other.OwnerId && (!owners.TryGetValue(other.OwnerId, out owner) || owner.Version < other.Version))
                        owners[other.OwnerId] = other;
            }
        }

        private static int ElementSize(Element element)
        {
            return Element.HeaderSize + (element.Content == null ? 0 : element.Content.Length);
        }

        private List<Element> FindAll(ObjectId ownerId, TypeCode type)
        {
            List<Element> range;
            ranges.TryGetValue(new RangeKey(ownerId, type), out range);
            return range ?? new List<Element>(0);
        }

        #endregion

        #region creating and changing elements

        /// <summary>A new element of this set that is not yet in it; Add puts it in.</summary>
        public Element CreateNewElement(ElementId id, TypeCode typeCode, ObjectId ownerId)
        {
            return new Element(this, id, ownerId, typeCode, ElementVersion.Invalid, null, ObjectId.Null, false, ElementState.Added);
        }

        /// <summary>
        /// Adds a new element as a change: the set must be writeable, and the transaction is told
        /// about the element with its current values.
        /// </summary>
        public void Add(Element element)
        {
            CheckWriteable();
            element.SetState(ElementState.Added);
            NotifyModification(element, element.Content, element.RefId);
            Insert(element, true);
            MarkModified();
        }

        /// <summary>Adds a copy of element, replacing an element of the same owner, type and id.</summary>
        public Element Import(Element element)
        {
            if (element == null)
                return null;
            Element copy = (Element)element.Clone();
            Insert(copy, true);
            return copy;
        }

        public Element Import(ElementId id, ObjectId ownerId, TypeCode typeCode, ElementVersion version, bool isDeleted, ObjectId refId, byte[] content, ElementState state = ElementState.Unchanged)
        {
            Element element = new Element(this, id, ownerId, typeCode, version, content, refId, isDeleted, state);
            Insert(element, true);
            return element;
        }

        /// <summary>Adds a copy of element without looking for one of the same id (history reads keep every version).</summary>
        public Element Append(IElement element)
        {
            Element copy = (Element)((Element)element).Clone();
            Insert(copy, false);
            return copy;
        }

        public Element Append(ElementId id, ObjectId ownerId, TypeCode typeCode, ElementVersion version, bool isDeleted, ObjectId refId, byte[] content, ElementState state)
        {
            Element element = new Element(this, id, ownerId, typeCode, version, content, refId, isDeleted, state);
            Insert(element, false);
            return element;
        }

        public void Remove(ObjectId ownerId, TypeCode typeCode, ElementId id)
        {
            foreach (Element element in FindAll(ownerId, typeCode).ToArray())
                if (element.Id == id)
                    Unlink(element);
        }

        public void RemoveRange(ObjectId ownerId, TypeCode typeCode)
        {
            foreach (Element element in FindAll(ownerId, typeCode).ToArray())
                Unlink(element);
        }

        /// <summary>
        /// Mirrors a change made elsewhere in the transaction: the element of the same id takes
        /// its values and deleted flag, or a copy of it is added.
        /// </summary>
        public void SyncWith(Element modifiedElement)
        {
            Element element = Find(modifiedElement.OwnerId, modifiedElement.TypeCode, modifiedElement.Id);
            if (element == null)
            {
                Import(modifiedElement);
                return;
            }
            if (element == modifiedElement)
                return;
            element.SetValues(modifiedElement.Content, modifiedElement.RefId);
            element.SetDeleted(modifiedElement.IsDeleted);
        }

        /// <summary>Orders the elements by type code, owner and id, newest version first.</summary>
        public void Sort()
        {
            List<Element> all = new List<Element>(count);
            for (int i = head; i >= 0; i = items[i].Next)
                all.Add(items[i].Value);
            all.Sort(CompareElements);
            bool modified = IsModified;
            Clear();
            foreach (Element element in all)
                Insert(element, false);
            if (!modified)
                AcceptChanges();
        }

        private static int CompareElements(Element a, Element b)
        {
            int c = a.TypeCode.CompareTo(b.TypeCode);
            if (c == 0) c = a.OwnerId.CompareTo(b.OwnerId);
            if (c == 0) c = a.Id.CompareTo(b.Id);
            if (c == 0) c = -((int)a.Version).CompareTo((int)b.Version);
            return c;
        }

        private void Clear()
        {
            for (int i = head; i >= 0; i = items[i].Next)
                items[i].Value.slot = -1;
            items = new ElementSetItem[Math.Max(16, items.Length)];
            head = tail = freeSlot = -1;
            usedSlots = count = size = 0;
            ranges.Clear();
            owners.Clear();
        }

        /// <summary>Highest lookup index in use; lookup sets hand out the next one.</summary>
        public int MaxLookupIndex
        {
            get { return maxLookupIndex; }
            set { maxLookupIndex = value; }
        }

        #endregion

        #region IElementData / ICollection

        /// <summary>The elements in list order, as a new array.</summary>
        public override object Data
        {
            get
            {
                Element[] data = new Element[count];
                int n = 0;
                for (int i = head; i >= 0; i = items[i].Next)
                    data[n++] = items[i].Value;
                return data;
            }
        }

        public override int Size
        {
            get { return size; }
        }

        public override int Count
        {
            get { return count; }
        }

        public override void CopyTo(Array array, int index)
        {
            ((Element[])Data).CopyTo(array, index);
        }

        /// <summary>Enumerates a snapshot, so the set may change while it is walked.</summary>
        public override IEnumerator GetEnumerator()
        {
            return ((Element[])Data).GetEnumerator();
        }

        /// <summary>
        /// A copy with copies of the elements, the same key, state, margins and sync root, but no
        /// transaction and content version 0.
        /// </summary>
        public override object Clone()
        {
            ElementSet clone = new ElementSet(SetKey == null ? null : (ISetKey)SetKey.Clone(), false, SyncRoot);
            CopyStateTo(clone);
            clone.maxLookupIndex = maxLookupIndex;
            for (int i = head; i >= 0; i = items[i].Next)
                clone.Insert((Element)items[i].Value.Clone(), false);
            if (!IsModified)
                clone.AcceptChanges();
            return clone;
        }

        #endregion

        #region IElementSet

        public Element Find(ObjectId ownerId, TypeCode type, ElementId id, ElementVersion version)
        {
            if (version == ElementVersion.Latest)
                return Find(ownerId, type, id);
            foreach (Element element in FindAll(ownerId, type))
                if (element.Id == id && element.Version == version)
                    return element;
            return null;
        }

        /// <summary>The newest element of that id.</summary>
        public Element Find(ObjectId ownerId, TypeCode type, ElementId id)
        {
            Element found = null;
            foreach (Element element in FindAll(ownerId, type))
                if (element.Id == id && (found == null || found.Version < element.Version))
                    found = element;
            return found;
        }

        /// <summary>The first element of the owner's member (the member for single-valued ones).</summary>
        public Element Find(ObjectId ownerId, TypeCode type)
        {
            List<Element> range = FindAll(ownerId, type);
            return range.Count == 0 ? null : range[0];
        }

        IElement IElementSet.Find(ObjectId ownerId, TypeCode type, ElementId id, ElementVersion version)
        {
            return Find(ownerId, type, id, version);
        }

        IElement IElementSet.Find(ObjectId ownerId, TypeCode type, ElementId id)
        {
            return Find(ownerId, type, id);
        }

        IElement IElementSet.Find(ObjectId ownerId, TypeCode type)
        {
            return Find(ownerId, type);
        }

        /// <summary>The owner element (id equal to the owner id) of ownerId; its type code need not be known.</summary>
        public IElement FindOwner(ObjectId ownerId)
        {
            Element owner;
            owners.TryGetValue(ownerId, out owner);
            return owner;
        }

        public IEnumerator FindRange(ObjectId ownerId, TypeCode type)
        {
            return FindAll(ownerId, type).ToArray().GetEnumerator();
        }

        public int CountRange(ObjectId ownerId, TypeCode type)
        {
            return FindAll(ownerId, type).Count;
        }

        /// <summary>
        /// Elements of the type whose value lies from beginValue to endValue (both included),
        /// ascending. Values are compared as the kind of value the bounds hold.
        /// </summary>
        public IEnumerator FindValueRange(TypeCode type, ValueAccessor beginValue, ValueAccessor endValue)
        {
            return ValueRange(type, beginValue, endValue).GetEnumerator();
        }

        public IEnumerator FindValueRangeReverse(TypeCode type, ValueAccessor beginValue, ValueAccessor endValue)
        {
            List<Element> range = ValueRange(type, beginValue, endValue);
            range.Reverse();
            return range.GetEnumerator();
        }

        private List<Element> ValueRange(TypeCode type, ValueAccessor beginValue, ValueAccessor endValue)
        {
            List<Element> result = new List<Element>();
            for (int i = head; i >= 0; i = items[i].Next)
            {
                Element element = items[i].Value;
                if (element.TypeCode != type)
                    continue;
                if (beginValue.CompareTo(element.Content, element.RefId, beginValue.valueDataType) > 0)
                    continue;
                if (endValue.CompareTo(element.Content, element.RefId, beginValue.valueDataType) < 0)
                    continue;
                result.Add(element);
            }
            ValueDataType valueDataType = beginValue.valueDataType;
            result.Sort((a, b) => a.GetValue(valueDataType).CompareTo(b.GetValue(valueDataType)));
            return result;
        }

        #endregion
    }
}
