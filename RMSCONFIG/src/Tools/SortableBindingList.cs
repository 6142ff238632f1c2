/*
 * Adds header-click sorting to BindingList. ApplySortCore copies the items, sorts the copy with
 * PropertyComparer for the chosen property and direction, and refills the list. It then records
 * the sort state and sends bound controls a single Reset event. RemoveSortCore only clears that
 * state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RMSCONFIG.Tools
{
    /// <summary>
    /// A binding list that grids can sort by clicking a column header, ordered with PropertyComparer.
    /// </summary>
    public class SortableBindingList<T> : BindingList<T>
    {
        /// <summary>
        /// These three fields back the Core properties, which the list's public sort members and
        /// bound grids read.
        /// </summary>
        private bool _IsSorted;
        private ListSortDirection _SortDirection;
        private PropertyDescriptor _SortProperty;

        public SortableBindingList() : base() { }

        public SortableBindingList(IList<T> list) : base(list) { }

        protected override bool SupportsSortingCore { get { return true; } }
        protected override bool IsSortedCore { get { return _IsSorted; } }
        protected override ListSortDirection SortDirectionCore { get { return _SortDirection; } }
        protected override PropertyDescriptor SortPropertyCore { get { return _SortProperty; } }

        /// <summary>
        /// List.Sort is not stable, so rows that compare equal may swap places on each sort.
        /// </summary>
        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            List<T> items = Items.ToList();
            items.Sort(new PropertyComparer<T>(prop, direction));
            // Item events are silenced while the list is cleared and refilled, so a bound grid
            // does not redraw once per item. The earlier setting is restored rather than forced to
            // true.
            bool raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            ClearItems();
            foreach (T item in items)
                Add(item);
            RaiseListChangedEvents = raise;

            // The state is stored before the Reset event, so handlers reading SortProperty or
            // IsSorted already see the new sort.
            _SortProperty = prop;
            _SortDirection = direction;
            _IsSorted = true;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>
        /// Only forgets the sort state; the items keep the order the last sort gave them.
        /// </summary>
        protected override void RemoveSortCore()
        {
            _IsSorted = false;
            _SortProperty = null;
        }
    }
}
