// Stand-in for the 4GL runtime's data stores: each one is a SQLite connection, opened on first use
// and kept inside one transaction until the context commits or closes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GeneXus.Application;
using GeneXus.Configuration;
using Microsoft.Data.Sqlite;
namespace GeneXus.Data {
   public class DataStoreUtil
   {
      // Reads each data store's connection from the settings file, every time it is called.
      public static void LoadDataStores( IGxContext context )
      {
         foreach ( string line in File.ReadAllLines( Config.ConfigFileName) )
         {
            int eq = line.IndexOf( '=');
            if ( eq > 0 )
            {
               context.DataStores[line.Substring( 0, eq).Trim()] = new GxDataStore( line.Substring( eq + 1).Trim());
            }
         }
      }
   }

   public interface IGxDataStore
   {
      SmartCacheProvider SmartCacheProvider { get; }
      SqliteCommand CreateCommand( string sql );
      void Commit( );
      void Close( );
   }

   public class GxDataStore : IGxDataStore
   {
      public GxDataStore( string connectionString )
      {
         this.connectionString = connectionString;
      }

      public SmartCacheProvider SmartCacheProvider { get; } = new SmartCacheProvider();
      private string connectionString ;
      private SqliteConnection connection ;
      private SqliteTransaction transaction ;

      public SqliteCommand CreateCommand( string sql )
      {
         if ( connection == null )
         {
            connection = new SqliteConnection( connectionString);
            connection.Open();
            // DATEDIFF( day, a, b): the number of day boundaries from a to b.
            connection.CreateFunction( "DATEDIFF", ( string a, string b ) => (long)( DateTime.Parse( b, CultureInfo.InvariantCulture).Date - DateTime.Parse( a, CultureInfo.InvariantCulture).Date).TotalDays);
            transaction = connection.BeginTransaction();
         }
         SqliteCommand command = connection.CreateCommand();
         command.CommandText = sql;
         command.Transaction = transaction;
         return command;
      }

      public void Commit( )
      {
         if ( transaction != null )
         {
            transaction.Commit();
            transaction = connection.BeginTransaction();
         }
      }

      public void Close( )
      {
         if ( connection != null )
         {
            transaction.Dispose();
            connection.Dispose();
            connection = null;
            transaction = null;
         }
      }
   }

   // Records when each table was last updated, so cached reads of it can be told apart.
   public class SmartCacheProvider
   {
      public Dictionary<string, DateTime> Updated { get; } = new Dictionary<string, DateTime>();

      public void SetUpdated( string table )
      {
         Updated[table] = DateTime.Now;
      }
   }
}

// getempresaexternaemail names GxCacheFrequency without using GeneXus.Cache, so it stands in
// GeneXus.Data.NTier beside CursorDef, and GeneXus.Cache is only declared.
namespace GeneXus.Cache {
}
