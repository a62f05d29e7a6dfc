using System;
using System.Collections.Generic;

namespace ZalreZo.Data
{
    /// <summary>
    /// Dictionary with type as key, written to search for exact or best matching type.
    /// </summary>
    /// <typeparam name="T">Type of data to store using system.type as key.</typeparam>
    public class TypeMatchingDictionary<T>: Dictionary<Type,T> where T:class
    {
        /// <summary>
        /// Returns the data object which best matches the objects type.
        ///
        /// We recommend the use of this method instead of 
        /// TryGetValue(objectType) to get the data object, as this method
        /// returns any exact match or null, while TryGetValue will return
        /// any exact match or false.
        /// </summary>
        /// <param name="aObj">object which requests data object</param>
        /// <returns>exact match or closest matching base type or implemented interface. Null if no match was found.</returns>
        public T GetBestMatch(Object aObj)
        {
            // A null object gives null rather than an exception.
            if (aObj == null)
                return null;
            return GetBestMatch(aObj.GetType());
        }

        /// <summary>
        /// Returns the data object which best matches the objects type.
        ///
        /// We recommend the use of this method instead of
        /// TryGetValue(objectType) to get the data object, as this method
        /// returns any exact match or null, while TryGetValue will return
        /// any exact match or false.
        /// </summary>
        /// <param name="aType">Type of object which requests data object</param>
        /// <returns>exact match or closest matching base type or implemented interface. Null if no match was found.</returns>
        public T GetBestMatch(Type aType)
        {
            if (aType == null)
                throw new ArgumentException("Type must not be null");

            // Class types check the whole base chain before any interface, so an entry for a base
            // class wins over one for an interface.
            if (aType.IsClass)
            {
                //working our way up by Base type to the most generic one
                for (Type tp = aType; tp != typeof(object); tp = tp.BaseType)
                {
                    T lRetval;
                    if (TryGetValue(tp, out lRetval))
                        return lRetval;
                }
                //now do the same with any implemented interface
                foreach (Type tp in aType.GetInterfaces())
                {
                    T lRetval;
                    if (TryGetValue(tp, out lRetval))
                        return lRetval;
                }
            }
            else if((aType.IsValueType))
            {
                T lRetval;
                if(TryGetValue(aType, out lRetval))
                    return lRetval;
            }

            return null;
        }
    }
}
