using System.ComponentModel;

namespace Transact.Collections
{
    /// <summary>
    /// A binding list that finds items by the value of a named property.
    /// </summary>
    public class BindingListView<T> : BindingList<T>
    {
        private static readonly PropertyDescriptorCollection Properties = TypeDescriptor.GetProperties(typeof(T));

        public bool Exists(string propertyName, object value)
        {
            return Find(Properties.Find(propertyName, false), value) >= 0;
        }

        /// <summary>
        /// The first item whose property equals value, or the default when none does.
        /// </summary>
        public T GetFirstItem(string propertyName, object value)
        {
            int index = Find(Properties.Find(propertyName, false), value);
            return index >= 0 ? this[index] : default(T);
        }

        private int Find(PropertyDescriptor property, object key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Equals(property.GetValue(this[i]), key))
                    return i;
            }
            return -1;
        }
    }
}
