using DataMatch.Api.Export;
using System;
using System.Text;

namespace UsingTheExistingProject
{
	class Program
	{
		/// <summary>
		/// This example exports result groups into CSV file and SQL server table
		/// </summary>
		static void Main(string[] args)
		{
			//set path for license key
			dataladder.Licensing.RegistrationWrapper regWrapper = new dataladder.Licensing.RegistrationWrapper();
			regWrapper.CustomPathForRegistrationFile = @"D:\API\registration\"; // change to actual path on your computer
			// The expiration date is read only after the registration path is set.
			DateTime expirationDate = dataladder.Licensing.RegistrationWrapper.ExpirationDate;
			Console.WriteLine("Expiration time: " + expirationDate.ToString());
			//set path for data cache
			dataladder.Matching.ApplicationSettings.DataPath = @"D:\API\data\"; // change to actual path on your computer
			dataladder.Matching.ApplicationSettings.TempDataPath = @"D:\API\temp\"; // change to actual path on your computer

			//load project
			dataladder.Matching.Project.ProjectInfo projectInfo = new dataladder.Matching.Project.ProjectInfo(null, null, null);
			projectInfo.Load(@"D:\API\projects\ApiExampleExcel.dmeproj" // change to actual path on your computer
				, true, false, null);
			Console.WriteLine("project: \"" + projectInfo.ProjectName + "\" loaded.");
			//transform data
			projectInfo.RunTransformation(null);
			Console.WriteLine("data transformed");
			projectInfo.MatchEngine.DoIndex();
			Console.WriteLine("indexing finished");
			projectInfo.MatchEngine.DoMatch(3, true, 0);
			Console.WriteLine("matching finished");
			projectInfo.MatchEngine.ProcessFinalResults(true);
			Console.WriteLine("results processed");

			////export to Sql Server
			string connStr = @"Data Source=localhost\SQLEXPRESS;Initial Catalog=API;Integrated Security=True"; // change to actual connection string
			// A failed SQL Server export is caught here, so the CSV export below still runs.
			try
			{
				dataladder.Data.SqlDbHelper ssdbh = new dataladder.Data.SqlDbHelper(connStr);
				// The table name is the project name plus " results", so it can contain spaces.
				string tableName = projectInfo.ProjectName + " results";
				string schemaName = "dbo";
				bool tableExists = ssdbh.TableExists(schemaName, tableName);
				// The existence check lets the export decide whether to create the table or write
				// into the existing one.
				dataladder.Data.IReaderHelper.Export(projectInfo.MatchEngine.FinalScoresGroupsTable, ssdbh, "", tableName, null, tableExists, true);
				Console.WriteLine("groups exported in SQL Server");
			}
			catch (Exception)
			{
				Console.WriteLine("Exception during exporting to Sql Server");
				Console.WriteLine("!!! Please check correctness connection string: " + Environment.NewLine + "   " + connStr);
			}

			////export to CSV file
			string csvFilePath = @"D:\example12.csv";
			bool csvFirstRowContainFieldNames = true; // true if first row of csv file contain fields, false otherwise
			string csvDelimiter = ","; // changed to actual delimiter
			// The quote character is "#", not the double quote.
			string csvQuoteCharacter = "#"; // change to actual quote character e.g. "\""
			string csvEncoding = Encoding.ASCII.EncodingName; // change to actual encoding e.g. Encoding.UTF8.EncodingName
			bool csvEscapeQuotes = false; // change to true in case of single quote characters found in csvQuoteCharacter are inside quoted strings 
			// Despite its name, this object is the export target for the CSV file.
			dataladder.Data.Text csvreader = new dataladder.Data.Text(csvFilePath, csvFirstRowContainFieldNames, csvDelimiter, csvQuoteCharacter, csvEncoding, csvEscapeQuotes);
			ExportSettings es = new ExportSettings(dataladder.Data.SourceDb.DelimitedTextFile, "", "", true, false, false);
			DataExportHelper.Export(projectInfo.MatchEngine.FinalScoresGroupsTable, csvreader, es, null);
			Console.WriteLine("groups exported in CSV");

			//wait for key press
			Console.WriteLine(Environment.NewLine + "Press Enter to continue . . .");
			// Keeps the console window open until Enter is pressed.
			Console.ReadLine();
		}
	}
}
