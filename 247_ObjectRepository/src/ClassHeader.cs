/*
 * Keeps an element's list of dependencies as a packed byte array of fixed-size DependencyInfo
 * records in the owner element's Content. Adding appends one serialized record. Removing rewrites
 * the content from the entries the enumerator yields, marking the matching one with
 * ObjectId.MaxValue as a tombstone instead of cutting it out. DependencyEnumerator reads records
 * back in order and hides tombstones and cleared entries, so RemoveDependency and other
 * enumerating callers see only live dependencies. Records are written and read in the same field
 * order, and equality between records looks only at ObjectId and MemberId.
 */
using System;
using System.Collections;
using System.IO;
using ObjectRepository.TypeSystem;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
    internal class ClassHeader:IEnumerable
    {
        internal Element ownerElement;

        public ClassHeader(Element ownerElement)
        {
            this.ownerElement = ownerElement;
        }

        /// <summary>
        /// Null Content means there are no dependencies, so there is nothing to remove.
        /// </summary>
        public void RemoveDependency(DependencyInfo dependency)
        {
            if(ownerElement.Content == null)
                return;

            // The old length is enough capacity, because each yielded record is copied once and no
            // record is added.
            MemoryStream memStream = new MemoryStream(ownerElement.Content.Length);
            BinaryWriter writer = new BinaryWriter(memStream);

            bool dependencyRemoved = false;
            // Only entries yielded by the enumerator are copied. Earlier tombstones and cleared
            // entries therefore drop out of the rewritten content, while the newly removed entry
            // stays in as a tombstone.
            foreach(DependencyInfo entry in this)
            {
                DependencyInfo dep = entry;
                // Matching uses DependencyInfo.Equals, so only ObjectId and MemberId count; member
                // code and binding are ignored. dep is a struct copy, so marking it does not
                // change the enumerator's record.
                if(dependency.Equals(dep))
                {
                    if(dep.ObjectId == ObjectId.MaxValue)
                    { // this dependency appears to be deleted already
                        continue;
                    }
                    dependencyRemoved = true;
                    dep.SetObjectId(ObjectId.MaxValue); // mark as deleted
                }
                dep.GetObjectData(writer);
            }
            // If nothing matched, Content is left as it was. An empty result is stored as null,
            // the same state a fresh header has.
            if(dependencyRemoved)
            {
                byte[] buffer = memStream.ToArray();
                ownerElement.AssignValues(buffer.Length==0?null:buffer,ownerElement.RefId);
            }
        }

        public void AddDependency(DependencyInfo dependency)
        {
            // Pre-sizes the stream to the old content plus one SerializedSize record; for example,
            // 34 bytes for two existing entries grow to 51.
            MemoryStream memStream = ownerElement.Content == null ?
                                        new MemoryStream(DependencyInfo.SerializedSize):
                                        new MemoryStream(ownerElement.Content.Length+DependencyInfo.SerializedSize);
            BinaryWriter writer = new BinaryWriter(memStream);
            if(ownerElement.Content != null)
                writer.Write(ownerElement.Content);
            dependency.GetObjectData(writer);

            // The owner's RefId is passed back unchanged, so only the content is replaced. No
            // duplicate check is made, so adding an equal dependency twice stores two records.
            ownerElement.AssignValues(memStream.ToArray(),ownerElement.RefId);
        }

        /// <summary>
        /// Starts a header with null content, which the enumerator treats as an empty list.
        /// </summary>
        public static void CreateClassHeader(Element ownerElement)
        {
            ownerElement.AssignValues(null,ownerElement.RefId);
        }

        // IEnumerable members
        public IEnumerator GetEnumerator()
        {
            return new DependencyEnumerator(ownerElement.Content);
        }
    }



    /// <summary>
    /// Walks the packed records of a content buffer, skipping tombstones (ObjectId.MaxValue) and
    /// cleared entries (ObjectId.Null with a MemberId that is not ElementId.Null). A record equal
    /// to NullComposite is still returned.
    /// </summary>
    internal class DependencyEnumerator:IEnumerator
    {
        private byte[] content;
        private DependencyInfo current;
        private BinaryReader reader;

        public DependencyEnumerator(byte[] content)
        {
            this.content = content;
            Reset();
        }

        public void Reset()
        {
            // Null content gives a null reader, so MoveNext returns false at once. Reset rebuilds
            // the stream from position zero.
            reader = content==null?null:new BinaryReader(new MemoryStream(content));
        }

        public object Current
        {
            get { return current; }
        }

        public bool MoveNext()
        {
            if(reader == null)
                return false;

            // Reads one whole record per pass until the stream ends, so Current holds the last
            // record read.
            while(reader.BaseStream.Position < reader.BaseStream.Length)
            {
                current = new DependencyInfo(reader);
                if(current.ObjectId == ObjectId.MaxValue)
                {   // deleted entry
                    continue;
                }
                else if(current.ObjectId == ObjectId.Null
							&& !current.Equals(DependencyInfo.NullComposite)
                         )
                {   // cleared entry
                    continue;
                }
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// One dependency record: the member element id and its type code, the object id, and a
    /// binding, serialized in SerializedSize bytes.
    /// </summary>
    public struct DependencyInfo
    {
        private ObjectId objectId;
        private ElementId memberId;
        private TypeCode memberCode;
        private Binding binding;
      
        internal const int SerializedSize = 17;

        /// <summary>
        /// Record with null object and member ids; the enumerator keeps it even though its ObjectId
        /// is null.
        /// </summary>
        public static DependencyInfo NullComposite = new DependencyInfo(ObjectId.Null,ElementId.Null, TypeCode.Null,Binding.None);


        internal DependencyInfo(ObjectId objectId,ElementId memberId,TypeCode memberCode,Binding binding)
        {
            this.objectId = objectId;
            this.memberId = memberId;
            this.memberCode = memberCode;
            this.binding = binding;
        }

        public ObjectId ObjectId
        {
            get { return objectId; }
        }

        public Type ObjectType
        {
            get { return TypeManager.GetClassType(objectId.TypeCode); }
        }
    
        public Binding Binding
        {
            get { return binding; }
        }

        public bool ListMember
        {
            get { return TypeManager.GetMemberAttribute(memberCode).ListMember; }
        } 

        internal TypeCode ObjectCode
        {
            get{ return objectId.TypeCode; }
        }

        public ElementId MemberId
        {
            get { return memberId; }
        }

        public TypeCode MemberCode
        {
            get { return memberCode; }
        }
     
        internal void SetMemberId(ElementId memberId)
        {
            this.memberId = memberId;
        }

        internal void SetObjectId(ObjectId objectId)
        {
            this.objectId = objectId;
        }

        /// <summary>
        /// Reads fields in the order GetObjectData writes them: member id, member code as Int64,
        /// object id, then binding as one byte. Changing the order on either side makes stored
        /// content unreadable.
        /// </summary>
        internal DependencyInfo(BinaryReader reader)
        {
            memberId = new ElementId(reader);
            memberCode = (TypeCode)reader.ReadInt64();
            objectId = new ObjectId(reader);
            binding = (Binding)reader.ReadByte();
        }

        internal void GetObjectData(BinaryWriter writer)
        {
            memberId.GetObjectData(writer);
            writer.Write((long)memberCode);
            ObjectId.GetObjectData(writer);
            writer.Write((byte)binding);
        }

        /// <summary>
        /// Two records are equal when ObjectId and MemberId match, so records differing only in
        /// member code or binding count as the same dependency. GetHashCode XORs the same two
        /// fields to stay consistent with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj is DependencyInfo)
            {
                DependencyInfo dep = (DependencyInfo)obj;
                if(ObjectId == dep.ObjectId && MemberId == dep.MemberId)
                    return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return ObjectId.GetHashCode()^MemberId.GetHashCode();
        }
    }
}
