/*
 * Unit tests of the data helpers that need no database: filling a Page from a reader through a
 * provider's constructor map, converting between timestamps and GUIDs, and the nullable and
 * separated-list converters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using WelriNo.DataUtils;
using WelriNo.Schema;
using Xunit;

namespace WelriNo.Tests
{
	public class DataUtilsTests : PortalTest
	{
		/// <summary>
		/// Page columns are added untyped and then given types; this works because the table still
		/// has no rows.
		/// </summary>
		[Fact]
		public void ObjectFactoryFillsAPageThroughTheProvidersMap()
		{
			DataTable table = new DataTable();
			foreach (string name in new string[] { "pag_ID", "pag_ParentID", "pag_Title", "pag_DisplayInMenus", "pag_HideWhenLoggedIn", "pag_SecurityToken" })
				table.Columns.Add(name);
			table.Columns.Add("ts_Timestamp", typeof(byte[]));
			table.Columns["pag_ID"].DataType = typeof(int);
			table.Columns["pag_DisplayInMenus"].DataType = typeof(bool);
			table.Columns["pag_HideWhenLoggedIn"].DataType = typeof(bool);
			table.Columns["pag_ParentID"].DataType = typeof(int);
			table.Columns["pag_SecurityToken"].DataType = typeof(Guid);
			byte[] timestamp = { 1, 2, 3, 4, 5, 6, 7, 8 };
			// DBNull values for the parent ID and the security token must come back as null
			// properties at 957 and 959.
			table.Rows.Add(7, DBNull.Value, "Home", true, false, DBNull.Value, timestamp);

			using (IDataReader reader = table.CreateDataReader())
			{
				reader.Read();
				Page page = (Page)ObjectFactory.CreateFilledObject(typeof(Page), reader,
					new WelriNo.DataAccess.SqlClient.PageDataAccessProvider().ConstructorMap);
				Assert.Equal(7, page.ID);
				Assert.Null(page.ParentID);
				Assert.Equal("Home", page.Title);
				Assert.Null(page.SecurityToken);
				// Converting the page's timestamp GUID back must give the original eight bytes.
				Assert.Equal(timestamp, SqlDBUtils.CreateTimestampFromGuid(page.Timestamp));
			}
		}

		[Fact]
		public void TimestampGuidHoldsTheEightBytesTwice()
		{
			byte[] timestamp = { 9, 8, 7, 6, 5, 4, 3, 2 };
			byte[] guid = SqlDBUtils.CreateGuidFromTimestamp(timestamp).ToByteArray();
			// Bytes 8 to 15 of the GUID must equal the timestamp, and both helper classes must
			// build the same GUID.
			Assert.Equal(timestamp, new ArraySegment<byte>(guid, 8, 8));
			Assert.Equal(SqlDBUtils.CreateGuidFromTimestamp(timestamp), DbUtils.Instance.CreateGuidTimestamp(timestamp));
		}

		[Fact]
		public void ConvertersMapNullsAndSeparatedLists()
		{
			Assert.Null(new NullableDataConverter<int>().ConvertToObjectValue(null));
			// A string is not parsed but rejected with InvalidCastException, so the value must
			// already be the target type.
			Assert.Throws<InvalidCastException>(() => new NullableDataConverter<int>().ConvertToObjectValue("1"));
			Assert.Null(new NullableDataConverter<int>().ConvertToColumnValue(null));
			StringArrayDataConverter converter = new StringArrayDataConverter(',');
			Assert.Equal(new string[] { "a", "b" }, converter.ConvertToObjectValue("a,b"));
			Assert.Equal("a,b", converter.ConvertToColumnValue(new string[] { "a", "b" }));
			// A null column value gives a null array rather than an empty one.
			Assert.Null(converter.ConvertToObjectValue(null));
		}
	}
}
