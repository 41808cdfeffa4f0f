/*
 * Marker attributes that only tag fields for the inspector, and a serializable wrapper that
 * indexes and enumerates its public List field.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarnoNo
{
    /// <summary>
    /// Editor helpers for the data lists: they only change how the inspector draws a field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
        /// <summary>
        /// The constructor keeps none of its arguments, so the attribute carries no data at run
        /// time.
        /// </summary>
        public ReorderableAttribute(string header, bool draggable, bool displayAdd, bool displayRemove)
        {
        }
    }

    [Serializable]
    public class ReorderableList<T> : IEnumerable<T>
    {
        public List<T> List = new List<T>();

        /// <summary>
        /// The indexer is read-only, so changes go through List.
        /// </summary>
        public T this[int index] => List[index];

        public IEnumerator<T> GetEnumerator()
        {
            return List.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
