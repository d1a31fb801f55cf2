using System;
using System.Collections.Generic;
using System.Linq;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Responsible for providing a list that can be updated with notification of addition/removal of objects from the list
    /// </summary>
    /// <remarks>
    /// <para>IMPORTANT NOTE: this class does not do anything in the way of thread synchronization and so multi-threaded
    /// applications should practice safe threading while dealing with this class</para>
    /// </remarks>
    /// <typeparam name="T">the kind of object assigned to the active update list</typeparam>
    public class ActiveUpdateList<T> : ExceptionalList<T>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ActiveUpdateList()
            : base()
        {
            // All three constructors only pass through to the base list. Items given to the
            // collection constructor enter the list without raising OnItemsAdded, and no handler
            // can be attached that early anyway.
            return;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ActiveUpdateList(int capacity)
            : base(capacity)
        {
            return;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ActiveUpdateList(IEnumerable<T> collection)
            : base(collection)
        {
            return;
        }

        #region public delegate
        /// <summary>
        /// Provides specification for list change notification event handler function interface
        /// </summary>
        /// <param name="sender">object generating the event</param>
        /// <param name="args">EventArgs object containing pertinent event data</param>
        public delegate void EventHandler(object sender, EventArgs args);
        #endregion //public delegate

        #region public class
        /// <summary>
        /// Provides the mechanism by which list modification information is communicated to clients
        /// </summary>
        public class EventArgs : System.EventArgs
        {
            /// <summary>
            /// Default constructor
            /// </summary>
            public EventArgs()
            {
                return;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="items">the collection of items affected by the list modification</param>
            public EventArgs(IEnumerable<T> items)
            {
                Items = items;
                return;
            }
            
            /// <summary>
            /// Provides the collection of items affected by the list modification
            /// </summary>
            public IEnumerable<T> Items
            {
                get;
                private set;
            }
        }
        #endregion //public class

        #region public event
        /// <summary>
        /// Notifies clients when the above defined list has had items added to it.
        /// </summary>
        public event EventHandler OnItemsAdded;

        /// <summary>
        /// Notifies clients when the above defined list has had items removed from it.
        /// </summary>
        public event EventHandler OnItemsRemoved;
        #endregion //public event

        #region public method
        /// <summary>
        /// Use this function in place of the 'Add' method of <see cref="ExceptionalList&lt;T&gt;"/>, 
        /// if you would like to have event notification triggered upon item addition
        /// </summary>
        /// <param name="item">the item being added</param>
        public new void Add(T item)
        {
            try
            {
                // These methods hide the base ones rather than override them. A call made through
                // a reference typed as ExceptionalList<T> therefore runs the base method and
                // raises no event. The base call comes first, so handlers see the list already
                // changed.
                base.Add(item);

                // Handlers receive a one-item list of their own rather than a reference into this
                // list.
                var itemList = new List<T>();
                itemList.Add(item);
                // when an item is added notify clients by invoking any event handlers with an OnItemsAdded event
                if (this.OnItemsAdded != null)
                {
                    this.OnItemsAdded(this, new ActiveUpdateList<T>.EventArgs(itemList));
                }
            }
            catch (System.Exception e)
            {
                // Any failure here is rewrapped, including one thrown by a handler. By then the
                // item has already been added and stays in the list.
                throw new ExceptionalList<T>.Exception("encountered problem adding item to active update list", e);
            }
            return;
        }

        /// <summary>
        /// Use this function in place of the 'AddRange' method of <see cref="ExceptionalList&lt;T&gt;"/>, 
        /// if you would like to have event notification triggered upon range addition
        /// </summary>
        /// <param name="collection">the collection of items to add to the list</param>
        public new void AddRange(IEnumerable<T> collection)
        {
            try
            {
                // If the base call throws, no event is raised. OnItemsAdded fires only after the
                // whole range is in.
                base.AddRange(collection);
                // when a range of items is added notify clients by invoking any event handlers with an OnItemsAdded event
                if (this.OnItemsAdded != null)
                {
                    // Handlers get the caller's collection itself, not a copy, so a lazy sequence
                    // is enumerated again by each handler that reads it. An empty collection still
                    // raises the event.
                    this.OnItemsAdded(this, new ActiveUpdateList<T>.EventArgs(collection));
                }
            }
            catch (System.Exception e)
            {
                throw new ExceptionalList<T>.Exception("encountered problem adding range to active update list", e);
            }
            return;
        }

        /// <summary>
        /// Use this function in place of the 'Clear' method of <see cref="ExceptionalList&lt;T&gt;"/>, 
        /// if you would like to have event notification triggered upon list clearing
        /// </summary>
        public new void Clear()
        {
            try
            {
                // The snapshot must be taken before base.Clear, because afterwards there is
                // nothing left to report. Clearing an already empty list still raises
                // OnItemsRemoved, with an empty item list.
                var clearedItemList = new List<T>();
                // when the list is cleared of items notify clients by invoking any event handlers with an OnItemsRemoved event
                // but first record the items being removed that are defined as part of this list
                foreach (T listItem in this)
                {
                    clearedItemList.Add(listItem);
                }
                // now clear the list               
                base.Clear();

                if (this.OnItemsRemoved != null)
                {
                    this.OnItemsRemoved(this, new ActiveUpdateList<T>.EventArgs(clearedItemList));
                }
            }
            catch (System.Exception e)
            {
                throw new ExceptionalList<T>.Exception("encountered problem clearing active update list", e);
            }
            return;
        }

        /// <summary>
        /// Use this function in place of the 'InsertRange' method of <see cref="ExceptionalList&lt;T&gt;"/>, 
        /// if you would like to have event notification triggered upon inserting range
        /// </summary>
        /// <param name="index">the index at which the inserted range will begin appearing</param>
        /// <param name="collection">the range of items to insert</param>
        public new void InsertRange(int index, IEnumerable<T> collection)
        {
            try
            {
                base.InsertRange(index, collection);
                // when a list becomes inserted with a range of items notify clients by invoking any event handlers with an OnItemsAdded event
                if (this.OnItemsAdded != null)
                {
                    this.OnItemsAdded(this, new ActiveUpdateList<T>.EventArgs(collection));
                }
            }
            catch (System.Exception e)
            {
                throw new ExceptionalList<T>.Exception("encountered problem inserting range in active update list", e);
            }
            return;
        }

        /// <summary>
        /// Use this function in place of the 'Remove' method of <see cref="ExceptionalList&lt;T&gt;"/>, 
        /// if you would like to have event notification triggered upon item removal
        /// </summary>
        /// <param name="item">the item to remove from the list</param>
        /// <returns></returns>
        public new bool Remove(T item)
        {
            try
            {
                var removalHappened = base.Remove(item);

                // OnItemsRemoved fires whether or not the item was found. When nothing matched,
                // the event carries an empty item list.
                var removedItemList = new List<T>();
                if (removalHappened)
                {
                    removedItemList.Add(item);
                }
                // when an item is removed from list notify clients by invoking any event handlers with an OnItemsRemoved event
                if (this.OnItemsRemoved != null)
                {
                    this.OnItemsRemoved(this, new ActiveUpdateList<T>.EventArgs(removedItemList));
                }

                return removalHappened;
            }
            catch (System.Exception e)
            {
                throw new ExceptionalList<T>.Exception("encountered problem removing item from active update list", e);
            }
        }

        /// <summary>
        /// Use this function in place of the 'RemoveAll' method of <see cref="ExceptionalList&lt;T&gt;"/>, 
        /// if you would like to have event notification triggered upon attempted removal of all items meeting predicate criteria
        /// </summary>
        /// <param name="match">the delimiting delegate that objects should pass to determine their suitability for removal</param>
        /// <returns>the number of items removed from the list</returns>
        public new int RemoveAll(Predicate<T> match)
        {
            try
            {
                // first record the items being removed that are defined as part of this list
                List<T> removedItemList = base.FindAll(match);
                // FindAll has to run before RemoveAll while the items are still present. The
                // predicate is evaluated in both passes, so it must give the same answer each time
                // for the reported items to match the removed ones. The returned count comes from
                // RemoveAll alone.
                int removalCount = base.RemoveAll(match);
                // when items are removed from the list notify clients by invoking any event handlers with an OnItemsRemoved event
                if (this.OnItemsRemoved != null)
                {
                    this.OnItemsRemoved(this, new ActiveUpdateList<T>.EventArgs(removedItemList));
                }

                return removalCount;
            }
            catch (System.Exception e)
            {
                throw new ExceptionalList<T>.Exception("encountered problem removing all matching items from active update list", e);
            }
        }

        /// <summary>
        /// Use this function in place of the 'RemoveAt' method of <see cref="ExceptionalList&lt;T&gt;"/>,
        /// if you would like to have event notification triggered upon removal of the item at the specified index
        /// </summary>
        /// <param name="index">the index of the item to remove from the list</param>
        public new void RemoveAt(int index)
        {
            try
            {
                // add item being removed to list something geographically separate in the program; 
                // this way when we tell clients about the items they are targeted for removal there will be
                // protection against the event handlers accessing the list after the item has been removed
                var removedItemList = new List<T>();
                // An out-of-range index throws here, before the list is touched, and is rewrapped
                // below.
                removedItemList.Add(this[index]);
                // now remove the object from the list
                base.RemoveAt(index);
                // when an item is removed from the list notify clients by invoking any event handlers with an OnItemsRemoved event
                if (this.OnItemsRemoved != null)
                {
                    this.OnItemsRemoved(this, new ActiveUpdateList<T>.EventArgs(removedItemList));
                }
            }
            catch (System.Exception e)
            {
                throw new ExceptionalList<T>.Exception("encountered problem removing item at specified index from active update list", e);
            }
            return;
        }

        /// <summary>
        /// Use this function in place of the 'RemoveRange' method of <see cref="ExceptionalList&lt;T&gt;"/>,
        /// if you would like to have event notification triggered upon removal of the specified range of items
        /// </summary>
        /// <param name="index">the beginning index to remove items starting from</param>
        /// <param name="count">the number of items to remove</param>
        public new void RemoveRange(int index, int count)
        {
            try
            {
                // GetRange runs first, so an invalid index or count throws before anything is
                // removed. The range it returns is a separate list and stays valid after the
                // removal.
                List<T> removedItemList = base.GetRange(index, count);
                // now remove the range of objects from the list
                base.RemoveRange(index, count);
                // when a range of items is removed from the list notify clients by invoking any event handlers with an OnItemsRemoved event
                if (this.OnItemsRemoved != null)
                {
                    this.OnItemsRemoved(this, new ActiveUpdateList<T>.EventArgs(removedItemList));
                }
            }
            catch (System.Exception e)
            {
                throw new ExceptionalList<T>.Exception("encountered problem removing range from active update list", e);
            }
            return;
        }
        #endregion //public method
    }
}
