/*
 * Column names, each with an optional converter, that ObjectFactory reads to turn one reader row
 * into constructor arguments. ColumnNames gives the order of those arguments, and each converter
 * reshapes its column's value first. The constructors and Add methods reject duplicate names; the
 * indexer and AddColumnConverter add or replace.
 */
using System;
using System.Collections.Generic;

namespace WelriNo.DataUtils
{
    public class ConstructorMap
    {
        /// <summary>
        /// A null converter means the column value is passed on as read, once DBNull has become
        /// null.
        /// </summary>
        Dictionary<string, IDataConverter> _columnConverters = new 
            Dictionary<string, IDataConverter>();

        public IDataConverter this[string columnName]
        {
            get
            {
                // An unknown column name throws KeyNotFoundException.
                return _columnConverters[columnName];
            }

            set
            {
                // Adds the column if it is new, otherwise replaces its converter.
                _columnConverters[columnName] = value;
            }
        }

        public string[] ColumnNames
        {
            get
            {
                string[] outputValue;
                // Copies the keys into a new array, so a caller changing the array does not change
                // the map.
                outputValue = new string[_columnConverters.Keys.Count];
                _columnConverters.Keys.CopyTo(outputValue, 0);
                return outputValue;
            }
        }

        public ConstructorMap()
        {
        }

        public ConstructorMap(params string[] columnNames)
        {
            foreach (string name in columnNames)
            {
                // Dictionary.Add throws ArgumentException on a repeated name, so each column can
                // appear only once.
                _columnConverters.Add(name, null);
            }
        }

        public ConstructorMap(Dictionary<string, IDataConverter> columns)
        {
            foreach (KeyValuePair<string, IDataConverter> item in columns)
            {
                _columnConverters.Add(item.Key, item.Value);
            }
        }

        public void AddColumnConverter(string columnName, IDataConverter converter)
        {
            // A new name is added; an existing name keeps its entry and only has its converter
            // replaced.
            if (!_columnConverters.ContainsKey(columnName))
            {
                AddColumnName(columnName, converter);
            }
            else
            {
                _columnConverters[columnName] = converter;
            }
        }

        public void AddColumnName(string columnName)
        {
            AddColumnName(columnName, null);
        }

        public void AddColumnName(string columnName, IDataConverter converter)
        {
            // Throws ArgumentException if the column is already present, unlike
            // AddColumnConverter.
            _columnConverters.Add(columnName, converter);
        }

    }

}
