/*
 * Sorts the objects of a master extent by member values named in a sort expression.
 * ParseSortExpression turns text such as "Name, Address.City DESC" into one SortParameter per
 * criterion, each holding a path of member codes and a direction. SortExtent keeps the objects as
 * keys of a SortedList that uses SortExtent itself as comparer. It refills that list from the
 * master extent only when the transaction's content version has changed, then hands the list to a
 * SortEnumerator. Compare orders objects by the parameters in turn, and it can also compare an
 * object against an array of ValueAccessor keys for lookups.
 */
using System;
using System.Collections;
using ObjectRepository.Types;
using ObjectRepository.TypeSystem;
using TypeCode = ObjectRepository.Types.TypeCode;

namespace ObjectRepository
{
	public class SortExtent: ExtentBase, IComparer
	{
		private System.Collections.SortedList sortedObjects;
		private System.Collections.ArrayList parameters;
		private int contentVersion;
		private bool prepared;

		public SortExtent(ObjectBroker broker, IExtent masterExtent, Type extentType, string sortExpression) : base(broker, extentType, masterExtent) 
		{		
			// Objects are stored as keys with null values, and every comparison goes through
			// Compare below.
			sortedObjects = new System.Collections.SortedList (this);
			parameters = SortExtentUtil.ParseSortExpression(extentType, sortExpression);
		}
		
		//if the content version of the transaction didn't change since the last call,
		//the master extent doesn't have to be enumerated again.
		internal void PrepareSortedList()
		{
			if (!prepared || this.contentVersion!=broker.Transaction.ContentVersion)
			{
				this.sortedObjects.Clear();
				foreach (DataObject obj in masterExtent)
					sortedObjects.Add(obj,null);
						
				contentVersion = broker.Transaction.ContentVersion;
				prepared = true;
			}
		}
		
		#region ObjectRepository.IExtent Members

		public override bool Exists()
		{
			return masterExtent.Exists();
		}

		public override IEnumerator GetEnumerator()
		{
			PrepareSortedList();
			return new SortEnumerator(broker, sortedObjects, parameters.Count);
		}

		#endregion
		#region IDisposable Members
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				sortedObjects.Clear();
				parameters.Clear();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region IComparer Members

		public int Compare(object x, object y)
		{
            // The swap matches the parameter order of SortExtentUtil.Compare(y, x, ...). As a
            // result x here is compared against y in the usual sense, and Ascending yields
            // accX.CompareTo(accY).
            return SortExtentUtil.Compare(y, x, parameters);
		}
		#endregion
    }

    public static class SortExtentUtil
    {
        /// <summary>
        /// Space only separates tokens because Tokenizer skips it first. The other characters come
        /// back as one-character tokens, and any other run of characters is a member or class name.
        /// </summary>
        private static char[] delimiters = " ,.=$()".ToCharArray();

        internal enum SortDirection
        {
            Ascending,
            Descending,
            /// <summary>
            /// Default is an alias for Ascending, not a third value.
            /// </summary>
            Default = Ascending
        }

        internal class SortParameter
        {
            public SortDirection SortDirection;
            public ObjectRepository.Types.TypeCode[] MemberCodes;
        }

        static public ArrayList ParseSortExpression(Type extentType, string sortExpression)
        {
            ArrayList parameters = new ArrayList();
            Tokenizer tok = new Tokenizer(sortExpression, delimiters);

            string token;
            while ((token = tok.GetNext()) != null)
            {
                TypeCode code = TypeManager.GetMemberCode(extentType, token);

                if (TypeManager.GetMemberAttribute(code).ListMember)
                    throw new RepositoryException("sort is not allowed on list members!");

                SortParameter par = new SortParameter();
                parameters.Add(par);

                ArrayList nestedCodes = new ArrayList();
                nestedCodes.Add(code);

                // Each dot extends the path: the next name is looked up on the value type of the
                // previous member. It can instead be looked up on a class named in parentheses, as
                // in Owner.(Person)Name, which is accepted only for reference members.
                while (tok.PeekNext() == ".")
                {
                    tok.GetNext();

                    DataMemberAttribute attr = TypeManager.GetMemberAttribute(code);
                    Type valueType = attr.ValueType;
                    if (tok.PeekNext() == "(")
                    {
                        tok.GetNext();
                        if (attr.ValueDataType != ValueDataType.Reference)
                            throw new RepositoryException("syntax error: '" + tok.Current + "' type overrides are just allowed for references!");

                        string forcedClass = tok.GetNext();
                        valueType = TypeManager.GetClassType(forcedClass);

                        if (tok.GetNext() != ")")
                            throw new RepositoryException("syntax error: '" + tok.Current + "' after '" + forcedClass + " !");
                    }
                    token = tok.GetNext();
                    code = TypeManager.GetMemberCode(valueType, token);
                    nestedCodes.Add(code);
                }

                par.SortDirection = SortDirection.Ascending;
                par.MemberCodes = (nestedCodes.ToArray(typeof(TypeCode)) as TypeCode[]);

                // After the path, a comma starts the next criterion. Otherwise an optional ASC or
                // DESC may follow, then a comma or the end of input, and any other token is a
                // syntax error. For example, "Name DESC, Age" gives two parameters, Descending
                // then Ascending. The break at the bottom of the loop ends parsing once no comma
                // follows.
                switch (tok.GetNext())
                {
                    case ",":
                        continue;
                    default:
                        if (tok.Current != null)
                        {
                            switch (tok.Current.ToUpper())
                            {
                                case "ASC":
                                    par.SortDirection = SortDirection.Ascending;
                                    tok.GetNext();
                                    break;
                                case "DESC":
                                    par.SortDirection = SortDirection.Descending;
                                    tok.GetNext();
                                    break;
                            }
                            switch (tok.Current)
                            {
                                case ",":
                                    continue;
                                default:
                                    if (tok.Current != null) throw new RepositoryException("syntax error: '" + tok.Current + "' !");
                                    break;
                            }
                        }
                        break;
                }
                break;
            }

            return parameters;
        }

        /// <summary>
        /// For two broker objects, each criterion is compared in turn until one differs. For a
        /// lookup, y is a ValueAccessor array, and only as many criteria as it has values are
        /// compared, so a shorter key gives 0 for any object sharing those leading values.
        /// </summary>
        static public int Compare(object y, object x, System.Collections.ArrayList sortParameters)
        {
            ValueAccessor accX, accY;
            int comp = 0;
            if (y is IBrokerObject)
            {
                for (int i = 0; i < sortParameters.Count; i++)
                {
                    SortParameter par = sortParameters[i] as SortParameter;

                    accX = DataObject.GetNestedValue((DataObject)x, par.MemberCodes);
                    accY = DataObject.GetNestedValue((DataObject)y, par.MemberCodes);

                    if (par.SortDirection == SortDirection.Ascending)
                        comp = accX.CompareTo(accY);
                    else
                        comp = accY.CompareTo(accX);

                    if (comp != 0) break;
                }
                // Equal broker objects are reported as -1, so SortedList.Add never sees two keys
                // as equal and does not throw on duplicate sort values.
                if (comp == 0) comp = -1;
            }
            else
            {
                for (int i = 0; i < ((ValueAccessor[])y).Length; i++)
                {
                    SortParameter par = sortParameters[i] as SortParameter;

                    accX = (ValueAccessor)(byte[])DataObject.GetNestedValue((DataObject)x, par.MemberCodes);
                    accY = ((ValueAccessor[])y)[i];

                    if (par.SortDirection == SortDirection.Ascending)
                        comp = accX.CompareTo(accY);
                    else
                        comp = accY.CompareTo(accX);

                    if (comp != 0) break;
                }
            }
            return comp;
        }
    }
}
