/*
 * Adds many items to an ObservableCollection while raising one reset notification instead of one
 * change event per item. Inputs of two items or fewer go through the public Add one by one. Larger
 * inputs are appended straight to the collection's internal list, found by reflection, and then
 * OnCollectionReset is invoked so bound views refresh once. Any exception is logged and swallowed,
 * so a failed call may leave the collection partly filled.
 */
using VallaTro.AppLog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace VallaTro.Extensions
{
    public static class ObservableCollectionExtension
    {
        private const int switchForeachThresold = 2;
        public static void AddRange<T>(this ObservableCollection<T> source, IEnumerable<T> collection)
        {
            try
            {

                // When this returns true the small input has already been added, so there is
                // nothing left to do.
                if (ValidateCollectionCount(source, collection))
                    return;
                PropertyInfo propertyInfo = typeof(ObservableCollection<T>).GetProperty("Items", BindingFlags.NonPublic | BindingFlags.Instance);
                MethodInfo methodInfo = typeof(ObservableCollection<T>).GetMethod("OnCollectionReset", BindingFlags.NonPublic | BindingFlags.Instance);
                if (propertyInfo?.GetValue(source) is List<T> list)
                {
                    list.AddRange(collection);
                    // The items were added without going through Add, so no event has fired yet;
                    // this reset tells listeners to reread the whole collection.
                    methodInfo.Invoke(source, null);
                }
                else
                {
                    // Taken when Items is not a List<T>: each Add raises its own change event, and
                    // a reset still follows at the end.
                    foreach (var item in collection)
                        source.Add(item);
                    methodInfo.Invoke(source, null);
                }
            }
            catch(Exception e)
            {
                Log.Debug($"{e}");
            }
        }

        private static bool ValidateCollectionCount<T>(ObservableCollection<T> source, IEnumerable<T> collection)
        {
            try
            {
                // Example: three items exceed the threshold of 2, so this returns false and
                // AddRange takes the bulk path.
                if (collection.Count() <= switchForeachThresold)
                {
                    foreach (var item in collection)
                        source.Add(item);
                    return true;
                }

            }
            catch (Exception e)
            {
                Log.Debug($"{e}");
            }
            return false;
        }
    }
}
