/*
 * Seeds a database with invoices that each differ from the eligible case in one field, then checks
 * through aregeneraree.Main which ones get status FS and a receiver address, and that Main returns
 * 1 when the tables are missing.
 */
using System;
using Xunit;

namespace GeneXus.Programs.Tests {
   public class aregenerareeTests
   {
      private static string Day( int daysAgo )
      {
         // Dates are written as text in the same yyyy-MM-dd HH:mm:ss form that Cursor.SetParameter
         // uses for DateTime values.
         return DateTime.Today.AddDays( -daysAgo ).ToString( "yyyy-MM-dd HH:mm:ss" );
      }

      private static string Invoice( long id, int daysAgo, int external, string status, int type, string docNro, string mail )
      {
         // mail goes into the SQL unquoted, so callers pass NULL for no address or a quoted
         // literal for one.
         return $"INSERT INTO FEFactura VALUES (1, '{Day( daysAgo )}', {id}, {external}, 'U{id}', '{status}', 'AC', {type}, '{docNro}', {mail});\n";
      }

      [Fact]
      public void MarksEligibleInvoicesAndFillsTheirEmail( )
      {
         TestDb db = new TestDb( TestDb.Schema
            + "INSERT INTO EFTConfiguracion VALUES (1, 210000000001);\n"
            + "INSERT INTO eFacRUTEmisorMailList VALUES ('000000004567', 'ventas@cliente.com');\n"
            + Invoice( 10, 5, 1, " ", 101, "4567", "NULL" )
            + Invoice( 11, 5, 1, " ", 111, "999", "'ya@tiene.com'" )
            + Invoice( 12, 5, 1, " ", 101, "888", "NULL" )
            + Invoice( 13, 0, 1, " ", 101, "4567", "NULL" )
            + Invoice( 14, 2, 1, " ", 101, "4567", "NULL" )
            + Invoice( 15, 5, 1, " ", 102, "4567", "NULL" )
            + Invoice( 16, 5, 0, " ", 101, "4567", "NULL" )
            + Invoice( 17, 5, 1, "XX", 101, "4567", "NULL" ) );

         // With the argument 2, invoice 14, dated two days ago, is left alone while invoice 10,
         // dated five days ago, is marked.
         Assert.Equal( 0, aregeneraree.Main( new[] { "\\config:" + db.ConfigFile, "2" } ) );

         // 12 has neither a mapping nor an address; 13 and 14 are not older than 2 days, 15 is of
         // another type, 16 is not external and 17 already has a status.
         Assert.Equal( "10:FS:ventas@cliente.com 11:FS:ya@tiene.com 12::NULL 13::NULL 14::NULL 15::NULL 16::NULL 17:XX:NULL",
            db.Execute( "SELECT group_concat(r, ' ') FROM (SELECT FECabId || ':' || trim(FEEstadoEntreEmpresas) || ':' || ifnull(FECorreoReceptor, 'NULL') AS r FROM FEFactura ORDER BY FECabId)" ) );
      }

      [Fact]
      public void ReturnsOneWhenTheDatabaseHasNoTables( )
      {
         // SELECT 1 creates the database file without any table.
         TestDb db = new TestDb( "SELECT 1" );

         Assert.Equal( 1, aregeneraree.Main( new[] { "\\config:" + db.ConfigFile } ) );
      }
   }
}
