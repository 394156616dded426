/*
 * Runs the UsingTheExistingProject entry point twice on a small comma-separated project file, then
 * checks the console output, the CSV file written and the rows left in the SQLite file.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

public class ProgramTests
{
	[Fact]
	public void ExportsMatchedGroupsToSqlServerAndCsv()
	{
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		File.WriteAllText(@"D:\API\projects\ApiExampleExcel.dmeproj", "A,B\nAn,X\nBo,Y#\n an ,x\nCy,X\nBo,Y#");
		var output = new StringWriter();
		Console.SetOut(output);
		Console.SetIn(TextReader.Null);
		var main = System.Reflection.Assembly.Load("UsingTheExistingProject").EntryPoint;
		main.Invoke(null, new object[1]);
		// The second run finds the results table already present, and the four rows asserted
		// below, not eight, show it is emptied before inserting.
		main.Invoke(null, new object[1]);
		Assert.Contains("project: \"ApiExampleExcel\" loaded.", output.ToString());
		Assert.Contains("groups exported in SQL Server", output.ToString());
		// "An,X" and " an ,x" share the key an,x and form group 1, the two "Bo,Y#" rows form group
		// 2, and the lone "Cy,X" is dropped.
		Assert.Equal("#GroupID#,#A#,#B#\n#1#,#An#,#X#\n#1#,# an #,#x#\n#2#,#Bo#,#Y##\n#2#,#Bo#,#Y##\n", File.ReadAllText(@"D:\example12.csv"));
		using var connection = new SqliteConnection("Data Source=API.db");
		connection.Open();
		Assert.Equal("1AnX,1 an x,2BoY#,2BoY#", new SqliteCommand("SELECT group_concat(GroupID || A || B) FROM [ApiExampleExcel results]", connection).ExecuteScalar());
	}
}
