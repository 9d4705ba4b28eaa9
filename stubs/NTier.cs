// Stand-in for the 4GL runtime's cursor layer: runs the SQL Server text of each cursor definition on
// SQLite, adapting at execution the forms that SQLite lacks, and fills the callers' buffers through
// the helper's getResults for each row.
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using GeneXus.Application;
using GeneXus.Data;
using Microsoft.Data.Sqlite;
namespace GeneXus.Data.NTier {
   /// <summary>
   /// Runs each cursor's SQL on a SQLite command. DataStoreProvider takes the helper's cursors and
   /// the data store the helper names. Executing a cursor closes its earlier reader and command,
   /// adapts the statement and lets the helper bind parameters by position to the names in the
   /// definition before running it. A for-each cursor reads its first row at once, with status 0
   /// for a row and 101 at the end, while an update cursor sets 0 after running. After each execute
   /// or readNext with status 0, the helper copies the row into that cursor's buffer through
   /// 1-based getters, if the buffer has any slots.
   /// </summary>
   public enum GxCacheFrequency
   {
      OFF
   }

   [Flags]
   public enum GxErrorMask
   {
      GX_NOMASK = 0,
      GX_MASKDUPKEY = 1,
      GX_MASKLOOPLOCK = 2
   }

   public class CursorDef
   {
      public CursorDef( string name ,
                        string stmt ,
                        bool flag1 ,
                        GxErrorMask errMask ,
                        bool flag2 ,
                        IDataStoreHelper helper ,
                        Object[] parms ,
                        int blockSize ,
                        GxCacheFrequency cacheFrequency ,
                        bool flag3 ,
                        bool flag4 ) : this( name, stmt, errMask, parms)
      {
      }

      public CursorDef( string name ,
                        string stmt ,
                        GxErrorMask errMask ,
                        Object[] parms )
      {
         Stmt = stmt;
         Parms = parms;
      }

      public string Stmt { get; }
      public Object[] Parms { get; }
   }

   public interface IFieldGetter
   {
      long getLong( int i );
      short getShort( int i );
      string getString( int i, int length );
      string getVarchar( int i );
      DateTime getGXDateTime( int i );
      bool wasNull( );
   }

   public interface IFieldSetter
   {
      void SetParameter( int i, Object value );
      void SetParameter( int i, DateTime value );
      void setNull( int i, SqlDbType type );
   }

   public interface IDataStoreHelper
   {
      ICursor[] getCursors( );
      void getResults( int cursor, IFieldGetter rslt, Object[] buf );
      void setParameters( int cursor, IFieldSetter stmt, Object[] parms );
   }

   public class DataStoreHelperBase
   {
      // The data store the cursors run on.
      public virtual string getDataStoreName( )
      {
         return "Default";
      }
   }

   public interface ICursor
   {
      void execute( IGxDataStore ds, IDataStoreHelper helper, int cursor, Object[] parms );
      void readNext( );
      short getStatus( );
      void close( );
   }

   public abstract class Cursor : ICursor, IFieldGetter, IFieldSetter
   {
      protected Cursor( CursorDef def )
      {
         this.def = def;
      }

      private CursorDef def ;
      protected SqliteCommand command ;
      protected SqliteDataReader reader ;
      protected short status ;
      private bool lastNull ;

      public void execute( IGxDataStore ds, IDataStoreHelper helper, int cursor, Object[] parms )
      {
         close();
         command = ds.CreateCommand( Adapt( def.Stmt));
         helper.setParameters( cursor, this, parms);
         run();
      }

      protected abstract void run( );

      public virtual void readNext( )
      {
      }

      public short getStatus( )
      {
         return status;
      }

      public void close( )
      {
         reader?.Dispose();
         command?.Dispose();
         reader = null;
         command = null;
      }

      // Table hints are dropped, SELECT TOP n becomes LIMIT n and DATEDIFF( day, a, b) calls the
      // connection's DATEDIFF( a, b).
      public static string Adapt( string sql )
      {
         sql = Regex.Replace( sql, @" WITH \((NOLOCK|UPDLOCK)\)", "");
         sql = Regex.Replace( sql, @"DATEDIFF\( *day *,", "DATEDIFF(");
         return Regex.Replace( sql, @"^SELECT TOP (\d+) (.*)$", "SELECT $2 LIMIT $1", RegexOptions.Singleline);
      }

      private object value( int i )
      {
         lastNull = reader.IsDBNull( i - 1);
         return lastNull ? null : reader.GetValue( i - 1);
      }

      public long getLong( int i )
      {
         return Convert.ToInt64( value( i) ?? 0);
      }

      public short getShort( int i )
      {
         return Convert.ToInt16( value( i) ?? 0);
      }

      // Read as a CHAR(length) column: padded with blanks to its length.
      public string getString( int i, int length )
      {
         return getVarchar( i).PadRight( length);
      }

      public string getVarchar( int i )
      {
         return Convert.ToString( value( i) ?? "", CultureInfo.InvariantCulture);
      }

      public DateTime getGXDateTime( int i )
      {
         return value( i) == null ? DateTime.MinValue : reader.GetDateTime( i - 1);
      }

      public bool wasNull( )
      {
         return lastNull;
      }

      // The i-th parameter binds to the i-th name of the cursor's definition.
      public void SetParameter( int i, Object value )
      {
         command.Parameters.AddWithValue( (string)((Object[])def.Parms[i - 1])[0], value);
      }

      public void SetParameter( int i, DateTime value )
      {
         SetParameter( i, value.ToString( "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
      }

      public void setNull( int i, SqlDbType type )
      {
         SetParameter( i, DBNull.Value);
      }
   }

   public class ForEachCursor : Cursor
   {
      public ForEachCursor( CursorDef def ) : base( def)
      {
      }

      protected override void run( )
      {
         reader = command.ExecuteReader();
         readNext();
      }

      // 101 marks the end of data.
      public override void readNext( )
      {
         status = (short)(reader.Read() ? 0 : 101);
      }
   }

   public class UpdateCursor : Cursor
   {
      public UpdateCursor( CursorDef def ) : base( def)
      {
      }

      protected override void run( )
      {
         command.ExecuteNonQuery();
         status = 0;
      }
   }

   public interface IDataStoreProvider
   {
      void execute( int cursor );
      void execute( int cursor, Object[] parms );
      short getStatus( int cursor );
      void readNext( int cursor );
      void close( int cursor );
   }

   public class DataStoreProvider : IDataStoreProvider
   {
      public DataStoreProvider( IGxContext context, IDataStoreHelper helper, Object[][] buffers )
      {
         this.helper = helper;
         this.buffers = buffers;
         cursors = helper.getCursors();
         ds = context.GetDataStore( ((DataStoreHelperBase)helper).getDataStoreName());
      }

      private IDataStoreHelper helper ;
      private Object[][] buffers ;
      private ICursor[] cursors ;
      private IGxDataStore ds ;

      public void execute( int cursor )
      {
         execute( cursor, new Object[] {});
      }

      public void execute( int cursor, Object[] parms )
      {
         cursors[cursor].execute( ds, helper, cursor, parms);
         getResults( cursor);
      }

      public short getStatus( int cursor )
      {
         return cursors[cursor].getStatus();
      }

      public void readNext( int cursor )
      {
         cursors[cursor].readNext();
         getResults( cursor);
      }

      public void close( int cursor )
      {
         cursors[cursor].close();
      }

      private void getResults( int cursor )
      {
         if ( cursors[cursor].getStatus() == 0 && buffers[cursor].Length > 0 )
         {
            helper.getResults( cursor, (IFieldGetter)cursors[cursor], buffers[cursor]);
         }
      }
   }
}

namespace GeneXus.Data.NTier.ADO {
}
