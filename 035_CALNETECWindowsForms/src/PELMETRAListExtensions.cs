using System;
using System.Collections.Generic;

namespace CALNETEC.Windows.Forms
{
    public static class PELMETRAListExtensions
    {
        /*
         * AddIfNotNull
         * Fügt ein Element, sofern es nicht null ist, einer List<> hinzu.
         */
        public static void AddIfNotNull<T>(this List<T> list, T item)
        {
            // Null checks apply only to reference or nullable types; for a value type such as int
            // the test is always true, so every item is added.
            if (item != null)
            {
                list.Add(item);
            }
        }

        /*
         * AddNew
         * "Foo newFoo = generic.AddNew<Foo>();"
         */
        public static T AddNew<T>(this List<T> list) where T : new()
        {
            // Requires a parameterless constructor; the new element is appended at the end and
            // returned so the caller can fill it in place.
            T t = new T();
            list.Add(t);
            return t;
        }

        /*
         * AddNew
         * "Foo newFoo = generic.AddNew(() => new Foo() {Bar = 42, Moose = "tangy"});"
         */
        public static T AddNew<T>(this List<T> list, Func<T> yCreator)
        {
            // The creator runs before the list changes, so if it throws, the list stays as it was.
            T t = yCreator();
            list.Add(t);
            return t;
        }

    }
}
