using System;

namespace WelriNo.DataUtils
{
    public class NullableDataConverter<T> : IDataConverter
        where T: struct
    {
        #region IDataConverter Members

        /// <summary>
        /// A null column value gives null; a boxed value of any type other than T throws
        /// InvalidCastException.
        /// </summary>
        public object ConvertToObjectValue(object columnValue)
        {
            return (T?)columnValue;
        }

        public object ConvertToColumnValue(object objectValue)
        {
            // A null value is written as null; any value other than a T throws.
            if (objectValue != null && !(objectValue is T?))
            {
                throw new ArgumentException();
            }

            return (T?)objectValue;
        }

        #endregion
    }
}
