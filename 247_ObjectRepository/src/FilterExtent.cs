/*
 * Filters an extent by one or more member criteria, all of which must hold. The filter text is
 * parsed once into one path of member type codes per criterion, each paired with the value at the
 * same position. When the master is a TypeExtent, matches come from the stored elements: each
 * criterion yields a set of matching owner ids, walked from the last member of its path back to
 * the extent's own objects. The sets are then intersected by counting hits per id. Otherwise
 * FilterSequenceEnumerator checks the master's objects one at a time against every criterion.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ObjectRepository.TypeSystem;
using ObjectRepository.Elements;
using ObjectRepository.Types;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
    public class FilterExtent: ExtentBase
    {
        /// <summary>
        /// Contains the delimiter characters for the filter expression.
        /// </summary>
        private static char[] delimiters = " ,.=$()".ToCharArray();
        /// <summary>
        /// One ArrayList of TypeCodes per criterion, ordered from the extent's member to the member
        /// finally compared; "Address.City" gives [Address code, City code]. Entry i pairs with
        /// filterValues[i].
        /// </summary>
        private ArrayList filterCodes;
        private ArrayList filterValues;
        /// <summary>
        /// Cached GetFilterHash result mapping ObjectId to hit count, built on the first index
        /// enumeration and reused afterwards. A null result is not cached and is recomputed on each
        /// enumeration.
        /// </summary>
        private Hashtable filterHash = null;

        public FilterExtent(ObjectBroker broker,IExtent masterExtent,Type extentType,string filterExpression,object[] filterValues)
            : base(broker,extentType,masterExtent)
        {
           ParseFilterExpression(filterExpression,filterValues);
        }

        /// <summary>
        /// Accepted form: criteria separated by commas, each a member path with '.' between
        /// members, optionally followed by '=$'. A '(TypeName)' right after a dot picks the class
        /// used for the next member of a reference member. For example,
        /// "Name=$,Owner.(Person)Age=$" with two values gives paths [Name] and [Owner, Age], with
        /// Age looked up on Person.
        /// </summary>
        private void ParseFilterExpression(string filterExpression,object[] filterValues)
        {
            this.filterValues = new ArrayList(filterValues);
            filterCodes = new ArrayList(filterValues.Length);

            Tokenizer tokenizer = new Tokenizer(filterExpression,delimiters);
            string token;
            while((token = tokenizer.GetNext()) != null)
            {
                // The first member of each path is looked up on the extent's own type.
                TypeCode code = TypeManager.GetMemberCode(extentType,token);
                ArrayList filterMember = new ArrayList();
                filterMember.Add(code);
                filterCodes.Add(filterMember);
                while(tokenizer.PeekNext() == ".")
                {
                    tokenizer.GetNext(); // skip '.'
                    DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(code);
                    // Without an override, the next member is looked up on the declared value type
                    // of the previous member.
                    Type memberType = memberAttr.ValueType;

                    if(tokenizer.PeekNext() == "(") // nested type override
                    {
                        tokenizer.GetNext(); // skip '('
                        if(memberAttr.ValueDataType != ValueDataType.Reference)
                            throw new RepositoryException("syntax error: '"+tokenizer.Current+"' type overrides are just allowed for references!");
                        string overrideTypeName = tokenizer.GetNext();
                        memberType = TypeManager.GetClassType(overrideTypeName);
                        if(tokenizer.GetNext() != ")")
                            throw new RepositoryException("syntax error: '"+tokenizer.Current+"' after '"+overrideTypeName+" !");
                    }
                    token = tokenizer.GetNext();
                    code = TypeManager.GetMemberCode(memberType,token);
                    filterMember.Add(code);
                }

                // A comma right after the path starts the next criterion without '=$'.
                if(tokenizer.PeekNext() == ",")
                {
                    tokenizer.GetNext();
                    continue; // continue with next filter expression
                }
                else if(tokenizer.PeekNext() != null)
                {
                    if(tokenizer.GetNext() != "=")
                        throw new RepositoryException("syntax error: '"+tokenizer.Current+"' !");
                    if(tokenizer.GetNext() != "$")
                        throw new RepositoryException("syntax error: '"+tokenizer.Current+"' !");
                    // After '=$', only a comma or the end of the text may follow. At the end,
                    // Current is null and the loop stops.
                    if(tokenizer.GetNext() == ",")
                        continue;
                    else if(tokenizer.Current != null)
                        throw new RepositoryException("syntax error: '"+tokenizer.Current+"' !");
                }
                // Reached when the path or its '=$' ends the text.
                break; // filter expression parsed all right
            }

            // Each criterion needs exactly one value; for example, two paths with three values
            // throw.
            if(filterCodes.Count != this.filterValues.Count)
                throw new RepositoryException("filter criteria does not match value parameter count!");
        }

        /// <summary>
        /// Intersects the per-criterion hit sets. The first set becomes the base with every id at
        /// 1, and each later set raises the count of ids already in the base. With three criteria,
        /// an id counted 3 matched all of them, and FilterIndexEnumerator keeps only those. Ids
        /// outside the first set are never added, and any empty criterion makes the whole result
        /// null.
        /// </summary>
        private Hashtable GetFilterHash()
        {
            Hashtable interSectHash = null;
            for(int i=0;i<filterCodes.Count;i++)
            {
                Hashtable currentHash = FilterSingleValue(filterCodes[i] as IList,filterValues[i]);
                if(currentHash == null || currentHash.Count == 0)
                { // result is empty, intersection can't be either
                    return null;
                }
                if(interSectHash != null)
                {
                    foreach(ObjectId objectId in currentHash.Keys)
                    {
                        if(interSectHash.Contains(objectId))
                            interSectHash[objectId] = (int)interSectHash[objectId]+1; // count number of hits per objectId
                    }
                }
                else
                {
                    interSectHash = currentHash; // first hash is the base for all other hashes...
                }
            }
            return interSectHash;
        }

        /// <summary>
        /// Finds the objects for one criterion. The last member of the path is matched against
        /// value according to its storage mode, giving the owners of matching members. Each earlier
        /// path member then turns those ids into the ids of objects that reference them, ending at
        /// the extent's objects. Every hit is stored with value 1, which GetFilterHash relies on
        /// for counting.
        /// </summary>
        private Hashtable FilterSingleValue(IList memberCodes,object value)
        {
            Hashtable tempHash = new Hashtable(); // contains all objectIds of objects that fit the current filter value

            int memberLevel = memberCodes.Count-1;
            TypeCode memberCode = (TypeCode)memberCodes[memberLevel];
            DataMemberAttribute memberAttr = TypeManager.GetMemberAttribute(memberCode);

            // Embedded members keep the value itself in the reserved bits, so the filter value
            // converted to int is the only bit value looked for. If the conversion throws
            // InvalidCastException, the set stays empty and nothing matches.
            if(memberAttr.StorageMode == StorageMode.Embed)
            {
                HashSet<int> bitHits = new HashSet<int>();
                try { int intValue = Convert.ToInt32(value); bitHits.Add(intValue); }
                catch(InvalidCastException) { }

                // Every class code of the declaring class is scanned, since each has its own
                // reserved bits for the member.
                foreach(TypeCode classCode in TypeManager.GetClassCodes(memberAttr.DeclaringClass))
                    CollectBitMemberHits(classCode,memberCode,bitHits,tempHash);
            }
            else if(memberAttr.StorageMode == StorageMode.BitIndex)
            {
                // Bit-indexed members store an index into a lookup set. The lookup elements equal
                // to the value supply the indices, taken from their element ids.
                TypeCode lookupCode = TypeManager.GetLookupCode(memberCode);
                IEnumerator elementEnumerator = GetMatchingElementsEnumerator(lookupCode,memberAttr,value);

                HashSet<int> bitIndices = new HashSet<int>();
                while(elementEnumerator.MoveNext())
                {
                    Element elem = (Element)elementEnumerator.Current;
                    if(elem.IsDeleted)
                        continue;
                    int bitIndex = ElementId.ToInt(elem.Id);
                    bitIndices.Add(bitIndex);
                }

                foreach(TypeCode classCode in TypeManager.GetClassCodes(memberAttr.DeclaringClass))
                    CollectBitMemberHits(classCode,memberCode,bitIndices,tempHash);
            }
            else
            {
                // Other members are stored as elements of their own, and the owner ids of live
                // matches are the matching objects.
                IEnumerator elementEnumerator = GetMatchingElementsEnumerator(memberCode,memberAttr,value);
                while(elementEnumerator.MoveNext())
                {
                    Element elem = (Element)elementEnumerator.Current;
                    if(elem.IsDeleted == false)
                        tempHash[elem.OwnerId] = 1; // element qualifies.
                }
            }

            // Walks the path backwards. For [Address, City], the City hits are address objects,
            // and one step finds the owners whose Address member references them. A null set from
            // ResolveNestedMembers ends the walk with no match.
            while(--memberLevel >= 0 && tempHash != null) // resolve all nested members
                tempHash = ResolveNestedMembers(tempHash.Keys.GetEnumerator(),(TypeCode)memberCodes[memberLevel]);

            return tempHash;
        }

        /// <summary>
        /// Reads the member's bit value from every live bit-data element of classCode, using the
        /// same reserved bits BitMemberAccessor reads, and records the owner when that value is in
        /// bitIndices. Returns early when there is nothing to look for.
        /// </summary>
        private void CollectBitMemberHits(TypeCode classCode,TypeCode memberCode,HashSet<int> bitIndices,Hashtable distinctOwnerIds)
        {
            if(bitIndices.Count == 0)
                return;

            int[] reservedBits = broker.BitAllocationMgr.GetReservedBits(classCode,memberCode);
            TypeCode bitDataCode = TypeManager.GetBitDataCode(classCode);
            IElementSet members = ((IElementQuery)broker.Transaction).GetTypeSet(bitDataCode);
            foreach(Element memberData in members)
            {
                if(memberData.IsDeleted)
                    continue;
                BitVector bitVector = new BitVector(memberData.Content);
                int bitIndex = bitVector.GetValue(reservedBits);
                if(bitIndices.Contains(bitIndex))
                    distinctOwnerIds[memberData.OwnerId] = 1;
            }
        }

        /// <summary>
        /// Returns the latest elements of memberCode that match value, in one of three ways.
        /// Case-insensitive strings use the range between the lower- and upper-case bounds of the
        /// value. A Type value keeps elements whose RefId type code is one of that type's class
        /// codes and whose owner the broker can load. Anything else is an exact range with value as
        /// both bounds; an ObjectId for a reference member is wrapped in a RefAccessor first.
        /// </summary>
        private IEnumerator GetMatchingElementsEnumerator(TypeCode memberCode,DataMemberAttribute memberAttr,object value)
        {
            SetKey key = new SetKey();
            key._Version = ElementVersion.Latest;
            key._TypeCode = memberCode;
            // One set key yields one element set, read at its latest version.
            IElementData elements = broker.Transaction.GetElementData(new ISetKey[]{key}).ElementData[0];
            ElementSet elementSet = elements as ElementSet;

            IEnumerator elementEnumerator;
            if(memberAttr.CaseInsensitive && memberAttr.ValueDataType == ValueDataType.String)
            {
                string lowerCaseFilterValue = value as string;
                elementEnumerator = elementSet.FindValueRange(key._TypeCode,ValueAccessor.LowerCaseBound(lowerCaseFilterValue),ValueAccessor.UpperCaseBound(lowerCaseFilterValue));
            }
            else if(value is Type)
            {
                Hashtable typeCodeHash = new Hashtable();
                foreach(TypeCode typeCode in TypeManager.GetClassCodes(value as Type))
                    typeCodeHash.Add(typeCode,null); // element types they reference must be in this hashtable
                ArrayList matchRefs = new ArrayList();
                foreach(Element valueData in elementSet)
                {
                    TypeCode refTypeCode = valueData.RefId.TypeCode;
                    if(typeCodeHash.Contains(refTypeCode) && broker.GetObject(valueData.OwnerId,null) != null)
                        matchRefs.Add(valueData);// referenced object does exist and type of value is as expected
                }
                elementEnumerator = matchRefs.GetEnumerator();
            }
            else
            {
                ValueAccessor valueAccessor;
                if(value is ObjectId && memberAttr.ValueDataType == ValueDataType.Reference)
                    valueAccessor = new RefAccessor((ObjectId)value);
                else
                    valueAccessor = new ValueAccessor(value);
                elementEnumerator = elementSet.FindValueRange(key._TypeCode,valueAccessor,valueAccessor);
            }
            return elementEnumerator;
        }

        /// <summary>
        /// Maps ids to owners: for each id it finds elements of memberCode that reference it and
        /// collects their live owners once each. An empty input returns null, which
        /// FilterSingleValue treats as no match.
        /// </summary>
        private Hashtable ResolveNestedMembers(IEnumerator ownerIds,TypeCode memberCode)
        {
            if(!ownerIds.MoveNext()) // last level 
                return null;
            Hashtable distinctOwnerIds = new Hashtable();

            SetKey key = new SetKey();
            key._Version = ElementVersion.Latest;
            key._TypeCode = memberCode;
            IElementData elements = broker.Transaction.GetElementData(new ISetKey[]{key}).ElementData[0];
            ElementSet elementSet = elements as ElementSet;

            // One RefAccessor is reused for every id, with refId set before each lookup.
            RefAccessor refValue = new RefAccessor(ObjectId.Null);
            do
            {
                refValue.refId = (ObjectId)ownerIds.Current;
                IEnumerator elementEnumer = elementSet.FindValueRange(key._TypeCode,refValue,refValue);
                while(elementEnumer.MoveNext())
                {
                    Element elem = elementEnumer.Current as Element;
                    if(elem.IsDeleted)
                        continue;
                    distinctOwnerIds[elem.OwnerId] = 1;
                }
            }
            while(ownerIds.MoveNext());
            return distinctOwnerIds;
        }


        /// <summary>
        /// A TypeExtent master allows the index path over stored elements. Any other master, such
        /// as a sort or another filter, is filtered object by object. A null hash gives
        /// NullEnumerator.Instance.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            if(masterExtent is TypeExtent)
            {
                if(filterHash == null)
                    filterHash = GetFilterHash();
                if(filterHash != null)
                    return new FilterIndexEnumerator(prefetch,broker,this.filterCodes.Count,filterHash.GetEnumerator(),extentType);
                else
                    return NullEnumerator.Instance;
            }
            else
            {
                return new FilterSequenceEnumerator(base.GetEnumerator() as IExtentEnumerator,filterCodes,(object[])filterValues.ToArray(typeof(object)));
            }
        }
    }

    /// <summary>
    /// Yields objects from the filter hash whose hit count equals filterLevel, the number of
    /// criteria, and whose type is the extent type or a subclass of it.
    /// </summary>
    internal class FilterIndexEnumerator:IExtentEnumerator
    {
        private ObjectBroker broker;
        private int prefetch;
        private int filterLevel;
        private Type extentType;
        private IEnumerator hashEnumerator;
        private DataObject current;

        public FilterIndexEnumerator(int prefetch,ObjectBroker broker,int filterLevel,
              IEnumerator hashEnumerator,Type extentType)
        {
            this.prefetch = prefetch;
            this.broker = broker;
            this.filterLevel = filterLevel;
            this.hashEnumerator = hashEnumerator;
            this.extentType = extentType;
        }
		
        #region IExtentEnumerator members
        public int Prefetch
        {
            get { return prefetch; }
            set { prefetch = value; }
        }
        #endregion 


        #region IEnumerator member
        public void Reset()
        {
            hashEnumerator.Reset();
            current = null;
        }

        public object Current
        {
            get { return current; }
        }

        public bool MoveNext()
        {
            while(hashEnumerator.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)hashEnumerator.Current;
                // Skips ids that missed at least one criterion, for example a count of 1 out of 2.
                if((int)entry.Value != filterLevel)
                    continue;
                // Ids whose object cannot be loaded give null and are skipped.
                current = broker.GetObjectById((ObjectId)entry.Key);
                if(current != null &&
                    (
                    current.GetType() == extentType
                    ||  current.GetType().IsSubclassOf(extentType))
                   )
                    return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Checks each object of the master enumeration against all criteria in order and stops at the
    /// first that passes them all. Current and Prefetch are the master's.
    /// </summary>
    internal class FilterSequenceEnumerator:IExtentEnumerator
    {
        private IExtentEnumerator masterEnumerator;
        private ArrayList filterCodes;
        private object[] filterValues;

        public FilterSequenceEnumerator(IExtentEnumerator masterEnumerator,ArrayList filterCodes,object[] filterValues)
        {
            this.masterEnumerator = masterEnumerator;
            this.filterCodes = filterCodes;
            this.filterValues = filterValues;
        }

        #region IExtentEnumerator members
        public int Prefetch
        {
            get { return masterEnumerator.Prefetch; }
            set { masterEnumerator.Prefetch = value; }
        }
        #endregion 

        #region IEnumerator member
        public void Reset()
        {
            masterEnumerator.Reset();
        }

        public object Current
        {
            get { return masterEnumerator.Current; }
        }

        public bool MoveNext()
        {
            while(masterEnumerator.MoveNext())
            {
                bool match = true;
                for(int filterLevel = 0;filterLevel < filterCodes.Count;filterLevel++)
                {
                    DataObject current = masterEnumerator.Current as DataObject;
                    int memberLevel = 0;
                    // Follows the path through every member but the last, taking only the first
                    // item of each list member. An empty list fails the criterion.
                    for(;memberLevel < ((ArrayList)filterCodes[filterLevel]).Count-1;memberLevel++)
                    {
                        IValueList currentMembers = current.GetListMember((TypeCode)((ArrayList)filterCodes[filterLevel])[memberLevel]);
                        IEnumerator membersEnumerator = currentMembers.GetEnumerator();
                        if(!membersEnumerator.MoveNext())
                        { // member list is empty
                            match = false;
                            break;
                        }
                        current = membersEnumerator.Current as DataObject;		
                    }
                    if(!match)
                        break;

                    TypeCode masterMemberCode = ((TypeCode)((ArrayList)filterCodes[filterLevel])[memberLevel]);
                    ValueAccessor currentLevelMember = ((IBrokerObject)current).GetValue(masterMemberCode);
                    // List members pass when the list contains the filter value.
                    if(currentLevelMember is ListAccessor)
                    {
                        IValueList controlledValueList = (ValueList)(ListAccessor)currentLevelMember;
                        if(!controlledValueList.Contains(filterValues[filterLevel]))
                            match = false;
                    }
                    else if(currentLevelMember is RefAccessor)
                    {
                        DataObject memberObject = (DataObject)currentLevelMember;
                        // With a Type value, a reference passes if its object is of that type or a
                        // subclass. Otherwise the referenced object is compared to the value with
                        // the object reference operator.
                        if(memberObject != null
                            && filterValues[filterLevel] is Type)
                        {
                            if(memberObject.GetType() != (Type)filterValues[filterLevel]
                             && !memberObject.GetType().IsSubclassOf((Type)filterValues[filterLevel]))
                                match = false;
                        }
                        else
                            if(memberObject != filterValues[filterLevel])
                                match = false;
                    }
                    else
                    {
                        DataMemberAttribute memberAttribute = TypeManager.GetMemberAttribute(masterMemberCode);
                        // Case-sensitive values must compare equal to the filter value.
                        // Case-insensitive ones are checked with Contains on the member's value
                        // list.
                        if(memberAttribute.CaseInsensitive == false)
                        {
                            if(currentLevelMember.CompareTo(new ValueAccessor(filterValues[filterLevel])) != 0)
                                match = false;
                        }
                        else
                        {
                            IValueList memberValues = current.GetListMember(masterMemberCode);
                            if(!memberValues.Contains(filterValues[filterLevel]))
                                match = false;
                        }
                    }
                    // Criteria are all required, so the first failing one ends the check for this
                    // object.
                    if(!match)
                        break;
                }
                if(match)
                    return true;
            }
            return false;
        }
        #endregion
    }
}
