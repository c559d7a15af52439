/*
 * Stores a string array in one text column by joining its elements with a separator, and splits
 * the text back into an array on read. Null passes through unchanged in both directions.
 */
namespace WelriNo.DataUtils
{
    public class StringArrayDataConverter : IDataConverter
    {
        /// <summary>
        /// The only constructor overwrites this default.
        /// </summary>
        private char _separator = '|';

        public char Separator
        {
            get { return _separator; }
            set { _separator = value; }
        }

        public StringArrayDataConverter(char separator)
        {
            _separator = separator;
        }

        #region IDataConverter Members

        public object ConvertToObjectValue(object columnValue)
        {
            object outputValue = null;
            if (columnValue != null)
            {
                string stringValue = (string)columnValue;
                // With '|', "a|b||c" gives {"a","b","","c"}; an empty string gives one empty
                // element, not an empty array.
                outputValue = stringValue.Split(_separator);
            }

            return outputValue;
        }

        public object ConvertToColumnValue(object objectValue)
        {
            object outputValue = null;
            if (objectValue != null)
            {
                string[] arrayObjectValue = (string[])objectValue;
                // Elements must not contain the separator, or they come back split into several
                // elements on read.
                outputValue = string.Join(_separator.ToString(), arrayObjectValue);
            }

            return outputValue;
        }

        #endregion
    }
}
