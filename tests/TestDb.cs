using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

// Main and the parameterless constructors read the static settings file name.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace GeneXus.Programs.Tests {
   // A fresh database in a folder of its own, with a settings file that points both data stores at it.
   public class TestDb
   {
      public string ConfigFile { get; }
      private string connectionString ;

      public TestDb( string sql )
      {
         string dir = Directory.CreateTempSubdirectory().FullName;
         connectionString = "Data Source=" + Path.Combine( dir, "test.db" ) + ";Pooling=False";
         ConfigFile = Path.Combine( dir, "test.cfg" );
         File.WriteAllText( ConfigFile, "Default=" + connectionString + "\nCouldAPP=" + connectionString + "\n" );
         Execute( sql );
      }

      public static string Schema => File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "schema.sql" ) );

      public object Execute( string sql )
      {
         using ( SqliteConnection connection = new SqliteConnection( connectionString ) )
         {
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteScalar();
         }
      }
   }
}
