/*
 * Compares two items by the value of one property, read through a PropertyDescriptor, so a bound
 * list can be sorted on any column. The comparer for the property's type is looked up once, by
 * reflection. Each result is then multiplied by +1 or −1 to set the sort direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace RMSCONFIG.Tools
{
    // Implements IComparer<T> for a sorted generic collection.
    public class PropertyComparer<T> : IComparer<T>
    {
        private readonly IComparer comparer;
        private PropertyDescriptor propertyDescriptor;
        /// <summary>
        /// Holds 1 for ascending and −1 for descending.
        /// </summary>
        private int reverse;

        // Constructor that takes a PropertyDescriptor and a direction.
        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            propertyDescriptor = property;

            // Builds Comparer<PropertyType>.Default by reflection, because the property type is
            // only known at run time.
            Type comparerForPropertyType = typeof(Comparer<>).MakeGenericType(property.PropertyType);
            comparer = (IComparer)comparerForPropertyType.InvokeMember(
                "Default", System.Reflection.BindingFlags.GetProperty |
                System.Reflection.BindingFlags.Static |
                System.Reflection.BindingFlags.Public, null, null, null);

            SetListSortDirection(direction);
        }

        // Compare method.
        public int Compare(T x, T y)
        {
            // For example, when the default comparer returns 1 for the values 5 and 3, a
            // descending sort multiplies it to −1, so 5 comes before 3.
            return reverse * comparer.Compare(propertyDescriptor.GetValue(x), propertyDescriptor.GetValue(y));
        }

        private void SetPropertyDescriptor(PropertyDescriptor descriptor)
        {
            propertyDescriptor = descriptor;
        }

        private void SetListSortDirection(ListSortDirection direction)
        {
            reverse = direction == ListSortDirection.Ascending ? 1 : -1;
        }

        public void SetPropertyAndDirection(PropertyDescriptor descriptor, ListSortDirection direction)
        {
            SetPropertyDescriptor(descriptor);
            SetListSortDirection(direction);
        }
    }
}
