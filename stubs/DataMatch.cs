// Stand-in for the maker's DataMatch API, its licence and SQL Server (on SQLite), which can't be had.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace dataladder.Licensing
{
	public class RegistrationWrapper
	{
		public string CustomPathForRegistrationFile { get; set; }
		public static DateTime ExpirationDate => DateTime.MinValue;
	}
}

namespace dataladder.Matching
{
	public static class ApplicationSettings
	{
		public static string DataPath, TempDataPath;
	}

	public class MatchEngine
	{
		internal string[] Fields, Keys;
		internal string[][] Records;
		IGrouping<string, int>[] groups;
		public DataTable FinalScoresGroupsTable { get; } = new();

		public void DoIndex()
		{
			groups = Enumerable.Range(0, Records.Length).ToLookup(i => Keys[i]).ToArray();
		}

		public void DoMatch(int a, bool b, int c)
		{
			groups = groups.Where(g => g.Count() > 1).ToArray();
		}

		public void ProcessFinalResults(bool a)
		{
			foreach (string field in Fields.Prepend("GroupID"))
				FinalScoresGroupsTable.Columns.Add(field);
			for (int id = 1; id <= groups.Length; id++)
				foreach (int i in groups[id - 1])
					FinalScoresGroupsTable.Rows.Add([id, ..Records[i]]);
		}
	}
}

namespace dataladder.Matching.Project
{
	public class ProjectInfo(object a, object b, object c)
	{
		public string ProjectName { get; private set; }
		public MatchEngine MatchEngine { get; } = new();

		public void Load(string path, bool a, bool b, object c)
		{
			ProjectName = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));
			var lines = File.ReadAllLines(path).Select(line => line.Split(',')).ToArray();
			MatchEngine.Fields = lines[0];
			MatchEngine.Records = lines[1..];
		}

		public void RunTransformation(object a)
		{
			MatchEngine.Keys = MatchEngine.Records.Select(r => string.Join(",", r.Select(v => v.Trim().ToLowerInvariant()))).ToArray();
		}
	}
}

namespace dataladder.Data
{
	public enum SourceDb
	{
		DelimitedTextFile
	}

	public class SqlDbHelper(string connectionString)
	{
		/// <summary>
		/// SQL Server takes Initial Catalog as the name of a database on a server, but here it only
		/// names a SQLite file, the catalog plus .db, in the current directory, and every other key
		/// is ignored.
		/// </summary>
		readonly SqliteConnection connection = new("Data Source=" + new System.Data.Common.DbConnectionStringBuilder { ConnectionString = connectionString }["Initial Catalog"] + ".db");

		public bool TableExists(string schemaName, string tableName)
		{
			return Execute("SELECT count(*) FROM sqlite_master WHERE name = $p0", tableName) is 1L;
		}

		internal object Execute(string sql, params object[] values)
		{
			connection.Open();
			var command = new SqliteCommand(sql, connection);
			for (int i = 0; i < values.Length; i++)
				command.Parameters.AddWithValue("$p" + i, values[i]);
			return command.ExecuteScalar();
		}
	}

	public static class IReaderHelper
	{
		public static void Export(DataTable table, SqlDbHelper db, string a, string tableName, object b, bool tableExists, bool replace)
		{
			var columns = table.Columns.Cast<DataColumn>();
			tableName = "[" + tableName + "]";
			if (!tableExists)
				db.Execute("CREATE TABLE " + tableName + " ([" + string.Join("], [", columns) + "])");
			else if (replace)
				db.Execute("DELETE FROM " + tableName);
			foreach (DataRow row in table.Rows)
				db.Execute("INSERT INTO " + tableName + " VALUES (" + string.Join(", ", columns.Select(c => "$p" + c.Ordinal)) + ")", row.ItemArray);
		}
	}

	public class Text(string path, bool firstRowContainFieldNames, string delimiter, string quoteCharacter, string encodingName, bool escapeQuotes)
	{
		internal void Write(DataTable table)
		{
			string Quote(object value) => quoteCharacter + (escapeQuotes ? value.ToString().Replace(quoteCharacter, quoteCharacter + quoteCharacter) : value) + quoteCharacter;
			var lines = table.Rows.Cast<DataRow>().Select(r => string.Join(delimiter, r.ItemArray.Select(Quote)));
			if (firstRowContainFieldNames)
				lines = lines.Prepend(string.Join(delimiter, table.Columns.Cast<DataColumn>().Select(Quote)));
			File.WriteAllLines(path, lines, Encoding.GetEncodings().First(e => e.DisplayName == encodingName).GetEncoding());
		}
	}
}

namespace DataMatch.Api.Export
{
	public class ExportSettings(dataladder.Data.SourceDb sourceDb, string a, string b, bool c, bool d, bool e);

	public static class DataExportHelper
	{
		public static void Export(DataTable table, dataladder.Data.Text text, ExportSettings settings, object a)
		{
			text.Write(table);
		}
	}
}
