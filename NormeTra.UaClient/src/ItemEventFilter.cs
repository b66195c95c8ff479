/*
 * Builds an event filter from two parts: select clauses that list which event fields the server
 * returns, and where clauses that decide which events are reported. The GetValue overloads find a
 * field's position in the select clauses and read that same position from a returned live or
 * history field list, so the clause order must match the field order. ToEventFilter copies both
 * collections into an EventFilter structure, and the static ToString pair turns one
 * ContentFilterElement into readable text, operand by operand. SaveAll and LoadAll write and read
 * the same named fields in the same order.
 */
#region Using Directives
using System;
using System.Text;
using System.Collections.Generic;

using NormeTra.UaBase;

// disable warnings missing XML comments
#pragma warning disable 1591
#endregion

namespace NormeTra.UaClient 
{
    #region ItemEventFilter Class
    /// <summary>
    /// A class that specifies which events are sent when monitoring an event item.
    /// </summary>
    public class ItemEventFilter : ICloneable
    {
        #region Public Contructors
        /// <summary>
        /// The default constructor.
        /// </summary>
        public ItemEventFilter()
        {
            // Neither collection gets a namespace table here, unlike the constructor below.
            m_selectClauses = new SelectClauseCollection();
            m_whereClauses = new WhereClauseCollection();
        }
        
        /// <summary>
        /// Construcs a filter using the specified namespace table.
        /// </summary>
        /// <param name="namespaceUris">The namespace URI's.</param>
        public ItemEventFilter(StringTable namespaceUris)
        {
            // Both collections receive the same namespace table instance.
            m_selectClauses = new SelectClauseCollection(namespaceUris);
            m_whereClauses = new WhereClauseCollection(namespaceUris);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the default filter.
        /// </summary>
        public void SetDefault()
        {
            // These are appended to any existing select clauses without clearing them, so each
            // field's position depends on what was added before.
            m_selectClauses.Add("EventId");
            m_selectClauses.Add("EventType");
            m_selectClauses.Add("SourceNode");
            m_selectClauses.Add("SourceName");
            m_selectClauses.Add("Time");
            m_selectClauses.Add("Severity");
            m_selectClauses.Add("Message");
        }

        /// <summary>
        /// Returns the value of a event field.
        /// </summary>
        public T GetValue<T>(EventFieldList e, QualifiedName browseName, T defaultValue)
        {
            // Forwards a null type id to the typed overload, which does the lookup and all the
            // range checks.
            return GetValue<T>(e, (ExpandedNodeId)null, browseName, defaultValue);
        }

        /// <summary>
        /// Returns the value of an event field that matches a specified browse path.
        /// </summary>
        public T GetValue<T>(EventFieldList e, QualifiedName[] browsePath, T defaultValue)
        {
            return GetValue<T>(e, (ExpandedNodeId)null, browsePath, defaultValue);
        }

        /// <summary>
        /// Finds the object with the specified value.  
        /// </summary>
        public T GetValue<T>(EventFieldList e, ExpandedNodeId typeId, QualifiedName browseName, T defaultValue)
        {
            // A missing field list yields the caller's default rather than an exception.
            if (e == null || e.EventFields == null)
            {
                return defaultValue;
            }

            // Find gives the position of the matching select clause, and that position indexes the
            // returned fields. For example, after SetDefault on an empty filter, "Severity" is at
            // position 5; if the server sent only 3 fields, 5 >= 3 and the default is returned.
            int index = m_selectClauses.Find(typeId, browseName);

            if (index < 0 || index >= e.EventFields.Count)
            {
                return defaultValue;
            }

            // The field's own GetValue<T> converts to T and uses the default when it cannot.
            return e.EventFields[index].GetValue<T>(defaultValue);
        }

        /// <summary>
        /// Finds the object with the specified value.  
        /// </summary>
        public T GetValue<T>(HistoryEventFieldList e, QualifiedName browseName, T defaultValue)
        {
            return GetValue<T>(e, (ExpandedNodeId)null, browseName, defaultValue);
        }

        /// <summary>
        /// Returns the value of an history event field that matches a specified browse path.
        /// </summary>
        public T GetValue<T>(HistoryEventFieldList e, QualifiedName[] browsePath, T defaultValue)
        {
            return GetValue<T>(e, (ExpandedNodeId)null, browsePath, defaultValue);
        }

        /// <summary>
        /// Finds the object with the specified value.  
        /// </summary>
        public T GetValue<T>(HistoryEventFieldList e, ExpandedNodeId typeId, QualifiedName browseName, T defaultValue)
        {
            if (e == null || e.EventFields == null)
            {
                return defaultValue;
            }

            // History field lists are indexed by the same select clause order as live events.
            int index = m_selectClauses.Find(typeId, browseName);

            if (index < 0 || index >= e.EventFields.Count)
            {
                return defaultValue;
            }

            return e.EventFields[index].GetValue<T>(defaultValue);
        }

        /// <summary>
        /// Finds the object with the specified value.  
        /// </summary>
        public T GetValue<T>(EventFieldList e, ExpandedNodeId typeId, QualifiedName[] browsePath, T defaultValue)
        {
            if (e == null || e.EventFields == null)
            {
                return defaultValue;
            }

            // The browse-path form of Find matches a path of names, for fields nested below the
            // event's top level.
            int index = m_selectClauses.Find(typeId, browsePath);

            if (index < 0 || index >= e.EventFields.Count)
            {
                return defaultValue;
            }

            return e.EventFields[index].GetValue<T>(defaultValue);
        }

        /// <summary>
        /// Finds the object with the specified value.  
        /// </summary>
        public T GetValue<T>(HistoryEventFieldList e, ExpandedNodeId typeId, QualifiedName[] browsePath, T defaultValue)
        {
            if (e == null || e.EventFields == null)
            {
                return defaultValue;
            }

            int index = m_selectClauses.Find(typeId, browsePath);

            if (index < 0 || index >= e.EventFields.Count)
            {
                return defaultValue;
            }

            return e.EventFields[index].GetValue<T>(defaultValue);
        }

        /// <summary>
        /// Converts the object to an EventFilter structure.
        /// </summary>
        public EventFilter ToEventFilter()
        {
            // A new EventFilter is built on each call. Select clauses fill its SelectClauses, and
            // where clauses fill the element list of its WhereClause.
            EventFilter filter = new EventFilter();

            filter.SelectClauses.AddRange(m_selectClauses);
            filter.WhereClause.Elements.AddRange(m_whereClauses);

            return filter;
        }
        #endregion
        
        #region Public Properties
        /// <summary>
        /// A list of operands that identify the event fields to return.
        /// </summary>
        public SelectClauseCollection SelectClauses
        {
            get { return m_selectClauses; }
            private set { m_selectClauses = value; }
        }
            
        /// <summary>
        /// A list of elements that determine which events are reported.
        /// </summary>
        public WhereClauseCollection WhereClauses
        {
            get { return m_whereClauses; }
            private set { m_whereClauses = value; }
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Formats the filter element.
        /// </summary>
        public static string ToString(Session session, ContentFilterElement element)
        {
            // The layout depends on how many operands the operator takes. Unary operators print as
            // "Op(a)", binary ones infix as "a Op b", Cast as "Cast(a) as b", and Between as "a
            // Between (b, c)". Each operand is formatted by the index overload below.
            switch (element.FilterOperator)
            {
                case FilterOperator.Not:
                case FilterOperator.IsNull:
                case FilterOperator.InView:
                case FilterOperator.OfType:
                {
                    return String.Format("{0}({1})", element.FilterOperator, ToString(session, element, 0));
                }

                case FilterOperator.Equals:
                case FilterOperator.GreaterThan:
                case FilterOperator.GreaterThanOrEqual:
                case FilterOperator.LessThan:
                case FilterOperator.LessThanOrEqual:
                case FilterOperator.Like:
                case FilterOperator.And:
                case FilterOperator.Or:
                case FilterOperator.BitwiseAnd:
                case FilterOperator.BitwiseOr:
                {
                    return String.Format("{1} {0} {2}", element.FilterOperator, ToString(session, element, 0), ToString(session, element, 1));
                }

                case FilterOperator.Cast:
                {
                    return String.Format("{0}({1}) as {2}", element.FilterOperator, ToString(session, element, 0), ToString(session, element, 1));
                }

                case FilterOperator.Between:
                {
                    return String.Format("{1} {0} ({2}, {3})", element.FilterOperator, ToString(session, element, 0), ToString(session, element, 1), ToString(session, element, 2));
                }

                // InList prints the first operand, then every remaining operand inside
                // parentheses.
                case FilterOperator.InList:
                {
                    StringBuilder buffer = new StringBuilder();

                    buffer.Append(ToString(session, element, 0));
                    buffer.Append(" (");

                    // Starts at 1 because operand 0 is already written before the parenthesis. The
                    // separator goes before each operand after the first, so four operands give "a
                    // (b, c, d)".
                    for (int i = 1; i < element.FilterOperands.Count; i++)
                    {
                        if (i > 1)
                        {
                            buffer.Append(", ");
                        }

                        buffer.Append(ToString(session, element, i));
                    }

                    buffer.Append(")");
                    return buffer.ToString();
                }
            }

            // Any operator not listed above falls back to the element's own ToString.
            return element.ToString();
        }

        /// <summary>
        /// Formats the filter operand.
        /// </summary>
        public static string ToString(Session session, ContentFilterElement element, int index)
        {
            // An index past the operand list gives "(unknown)" instead of throwing, so an element
            // with too few operands still formats.
            if (index < 0 || element.FilterOperands.Count <= index)
            {
                return "(unknown)";
            }

            // If no operand is obtained, or it is none of the three kinds handled below, the
            // result is "(invalid)".
            FilterOperand operand = ExtensionObject.GetObject<FilterOperand>(element.FilterOperands[index]);

            if (operand != null)
            {
                LiteralOperand literal = operand as LiteralOperand;

                if (literal != null)
                {
                	// display friendly name if value is a node id.
                	if (session != null)
                	{      
                		// NodeId literals are shown by their display text from the session cache
                		// only when a session is supplied. Otherwise, and for all other literal
                		// types, the value's own string is used.
                		if (literal.Value.TypeInfo.BuiltInType == BuiltInType.NodeId)
                		{
                			return session.Cache.GetDisplayText(literal.Value.ToNodeId());
                		}
                	}
                	
                    return literal.Value.ToString();
                }

                ElementOperand reference = operand as ElementOperand;

                if (reference != null)
                {
                    // Brackets mark an element operand, a reference to another filter element,
                    // apart from a literal.
                    return "[" + reference.ToString() + "]";
                }

                SimpleAttributeOperand attribute = operand as SimpleAttributeOperand;

                if (attribute != null)
                {
                    // Attribute operands are shown by their browse path.
                    return AbsoluteName.ToString(attribute.BrowsePath);
                }
            }

            return "(invalid)";
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a deep copy of the filter.
        /// </summary>
        public object Clone()
        {
            // The clone comes from the parameterless constructor, so it does not receive the
            // source's namespace table.
            ItemEventFilter clone = new ItemEventFilter();
            
            foreach (SimpleAttributeOperand clause in this.SelectClauses)
            {
                // Each clause is cloned one by one, so the copy and the source share no clause
                // objects.
                clone.SelectClauses.Add((SimpleAttributeOperand)((FilterOperand)clause).Clone());
            }

            foreach (ContentFilterElement clause in this.WhereClauses)
            {
                clone.WhereClauses.Add((ContentFilterElement)clause.Clone());
            }

            return clone;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the filter to an encoder.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        public void SaveAll(IEncoder encoder)
        {
            // All field names below are written under this namespace. The order SelectClauses,
            // NamespaceUris, WhereClauses must stay the same as the order LoadAll reads them.
            encoder.PushNamespace("http://opcfoundation.org/UA/");

            // split clauses into specific types before save.

            List<IEncodeable> selectClauses = new List<IEncodeable>();
            List<IEncodeable> whereClauses = new List<IEncodeable>();

            // The typed foreach casts each entry, so an entry that is not a SimpleAttributeOperand
            // throws here.
            foreach (SimpleAttributeOperand clause in m_selectClauses)
            {
                selectClauses.Add(clause);
            }

            foreach (ContentFilterElement clause in m_whereClauses)
            {
                whereClauses.Add(clause);
            }

            encoder.WriteEncodeableArray("SelectClauses", selectClauses, typeof(SimpleAttributeOperand));
            // Only the where collection's namespace table is stored; the select clauses are saved
            // without one.
            encoder.WriteStringArray("NamespaceUris", m_whereClauses.NamespaceUris);
            encoder.WriteEncodeableArray("WhereClauses", whereClauses, typeof(ContentFilterElement));

            encoder.PopNamespace();
        }

        /// <summary>
        /// Loads the filter from a decoder.
        /// </summary>
        /// <param name="decoder">The decoder.</param>
        public void LoadAll(IDecoder decoder)
        {
            decoder.PushNamespace("http://opcfoundation.org/UA/");

            // read the select clauses.
            Array selectClauses = decoder.ReadEncodeableArray("SelectClauses", typeof(SimpleAttributeOperand));
            // Select clauses are cleared and refilled in place and keep their existing namespace
            // table. The where collection, by contrast, is replaced below.
            this.SelectClauses.Clear();

            foreach (SimpleAttributeOperand clause in selectClauses)
            {
                this.SelectClauses.Add(clause);
            }

            // read the where clause namespace table.
            StringCollection namespaceUris = decoder.ReadStringArray("NamespaceUris");

            // A stored table rebuilds the where collection around it. A null array gives a
            // collection with no table.
            if (namespaceUris != null)
            {
                this.WhereClauses = new WhereClauseCollection(new StringTable(namespaceUris));
            }
            else
            {
                this.WhereClauses = new WhereClauseCollection();
            }

            // read the where clauses.
            Array whereClauses = decoder.ReadEncodeableArray("WhereClauses", typeof(ContentFilterElement));

            // Each decoded entry is cast to ContentFilterElement by the typed foreach before it is
            // added.
            foreach (ContentFilterElement clause in whereClauses)
            {
                this.WhereClauses.Add(clause);
            }

            decoder.PopNamespace();
        }
        #endregion
        
        #region Private Fields
        private SelectClauseCollection m_selectClauses;
        private WhereClauseCollection m_whereClauses;
        #endregion
    }
    #endregion
}
#pragma warning restore 1591
