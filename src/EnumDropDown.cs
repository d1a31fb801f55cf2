/*
 * A ComboBox that lists the values of enum type T, optionally narrowed by a Filter predicate, and
 * exposes the chosen value as a nullable T. Each item is an EnumListEntry that wraps one value and
 * gets its display text from DescriptionAttributeCoder<T>. The constructor and the EnumFilter
 * setter both rebuild the items through PopulateList. SelectedEnum selects a value by building a
 * new entry that compares equal, by value alone, to the matching item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RALMEDEX.Utilities
{
    public class EnumDropDown<T> : ComboBox where T : struct, IComparable
    {
        public delegate bool Filter( T enumEntry );

        protected Filter _EnumFilter;
        public Filter EnumFilter
        {
            set
            {
                // The field is stored before PopulateList runs because PopulateList reads it; the
                // rebuild also clears the current items.
                _EnumFilter = value;
                PopulateList();
            }
        }
        
        public class EnumListEntry : IComparable< EnumListEntry >
        {
            public T Value {
                get;
                set;
            }


            /// <summary>
            /// The ComboBox shows each item through ToString, so this is the text the user sees.
            /// </summary>
            public override string ToString()
            {
                DescriptionAttributeCoder<T> coder = new DescriptionAttributeCoder<T>();
                return coder.DecodeAttributeValue( Value );
            }

            public EnumListEntry( T val )
            {
                Value = val;
            }

            public int CompareTo( EnumListEntry other )
            {
                return Value.CompareTo( other.Value );
            }

            public override bool Equals( object obj )
            {
                // The runtime types must match exactly, so castObj below is never null.
                if ( obj == null || !Equals( GetType(), obj.GetType() ) )
                {
                    return false;
                }
                EnumListEntry castObj = obj as EnumListEntry;
                return Value.Equals( castObj.Value );
            }

            public override int GetHashCode()
            {
                return Value.GetHashCode();
            }

        }

        public EnumDropDown( Filter defaultFilter )
        {
            this._EnumFilter = defaultFilter;
            PopulateList();
        }

        public void PopulateList()
        {
            Array vals = Enum.GetValues( typeof( T ) );
            List<EnumListEntry> entries = new List<EnumListEntry>();

            foreach ( T val in vals )
            {
                // A null filter keeps every value, and items keep the order that Enum.GetValues
                // returns.
                if ( _EnumFilter == null || _EnumFilter( val ) )
                {
                    entries.Add( new EnumListEntry( val ) );
                }
            }

            Items.Clear();
            Items.AddRange( entries.ToArray() );
        }

        public EnumListEntry SelectedEntry
        {
            get
            {
                return (EnumListEntry)SelectedItem;
            }
            set
            {
                SelectedItem = value;
            }
        }

        public T? SelectedEnum
        {
            get
            {
                if ( SelectedEntry == null )
                {
                    return null;
                }
                else
                {
                    return SelectedEntry.Value;
                }
            }
            set
            {
                // The new entry selects the existing item because Equals and GetHashCode compare
                // only Value.
                if ( value != null )
                {
                    SelectedEntry = new EnumListEntry( (T)value );
                }
                else
                {
                    SelectedEntry = null;
                }
            }
        }
    }
}
