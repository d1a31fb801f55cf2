/*
 * Compares two T objects by one property, read through a PropertyDescriptor, for ascending or
 * descending sorts. The constructor uses reflection to fetch Comparer<P>.Default for the
 * property's type P and keeps it as a non-generic IComparer. Compare reads both property values
 * and multiplies the result by reverse, which is 1 or -1. SetPropertyAndDirection changes the
 * property and the direction on an existing instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace RALMEDEX.Utilities
{
    public class PropertyComparer<T> : IComparer<T>
    {
        private IComparer comparer;
        private PropertyDescriptor propertyDescriptor;
        private int reverse;

        public PropertyComparer( PropertyDescriptor property, ListSortDirection direction )
        {
            this.propertyDescriptor = property;

            Type comparerForPropertyType =
                typeof(Comparer<>).MakeGenericType(
                    new Type[] { property.PropertyType } );
            // The comparer is chosen for the property's type. SetPropertyAndDirection chooses it
            // anew, so a new property may have another type.
            this.comparer =
                (IComparer)comparerForPropertyType.InvokeMember(
                    "Default",
                    BindingFlags.Static | BindingFlags.GetProperty |
                    BindingFlags.Public,
                    null, null, null );
            this.SetListSortDirection( direction );
        }

        public int Compare( T x, T y )
        {
            return reverse * comparer.Compare(
                propertyDescriptor.GetValue( x ),
                propertyDescriptor.GetValue( y ) );
        }

        private void SetPropertyDescriptor( PropertyDescriptor descriptor )
        {
            this.propertyDescriptor = descriptor;
            // A temporary comparer is built only so its constructor looks up the type-specific
            // default comparer, which is then reused here.
            this.comparer = new PropertyComparer<T>( descriptor, ListSortDirection.Ascending ).comparer;
        }

        private void SetListSortDirection( ListSortDirection direction )
        {
            // Flipping the sign reverses the order: a result of -1 under Ascending becomes 1 under
            // Descending.
            reverse =
                direction == ListSortDirection.Ascending ? 1 : -1;
        }

        public void SetPropertyAndDirection(
            PropertyDescriptor descriptor,
            ListSortDirection direction )
        {
            this.SetPropertyDescriptor( descriptor );
            this.SetListSortDirection( direction );
        }
    }
}
