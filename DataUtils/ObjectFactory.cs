/*
 * Builds a BusinessObject from the reader's current row by calling the constructor whose
 * parameters match the map's columns in order. The row's timestamp, turned into a Guid, is added
 * as the final argument.
 */
using System;
using System.Collections;
using System.Data;
using WelriNo.Schema;

namespace WelriNo.DataUtils
{
    public static class ObjectFactory
    {
        public static BusinessObject CreateFilledObject(
            Type objectType, 
            IDataReader data, 
            ConstructorMap dataMap)
        {
            string timestampColumnName = 
                DbUtils.Instance.TimestampColumName;

            // The row must contain the timestamp column. With SqlDBUtils its value must be a byte
            // array, or the cast throws InvalidCastException.
            Guid guidTimestamp = 
                DbUtils.Instance.CreateGuidTimestamp(
                data[timestampColumnName]);

            ArrayList objectConstructorParams = new ArrayList();

            foreach (string columnName in dataMap.ColumnNames)
            {
                IDataConverter converter = dataMap[columnName];

                object columnValue = data[columnName];

                // Converters therefore see null for a database NULL, never DBNull.
                if (columnValue == DBNull.Value)
                {
                    columnValue = null;
                }

                if (converter != null)
                {
                    columnValue = converter.ConvertToObjectValue(columnValue);
                }

                objectConstructorParams.Add(columnValue);
            }

            // The timestamp always comes last; for example, a map of Id and Name produces the
            // arguments (id, name, guid).
            objectConstructorParams.Add(guidTimestamp);

            // Activator picks the constructor by argument types and throws MissingMethodException
            // if none matches.
            return (BusinessObject)Activator.CreateInstance(
                objectType,
                objectConstructorParams.ToArray());
        }
    }
}
