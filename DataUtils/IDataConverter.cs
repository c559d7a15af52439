/*
 * Converts one value both ways between its column form and its object form.
 */
namespace WelriNo.DataUtils
{
    public interface IDataConverter
    {
        object ConvertToObjectValue(object columnValue);

        object ConvertToColumnValue(object objectValue);
    }
}
