/*
 * Checks that getempresaexternaemail finds the address for a tax number in eFacRUTEmisorMailList.
 * Each test gets a fresh database, because xUnit builds the class anew for every test and the
 * constructor points Config.ConfigFileName at that database.
 */
using GeneXus.Configuration;
using Xunit;

namespace GeneXus.Programs.Tests {
   public class getempresaexternaemailTests
   {
      // Two rows match 4567 once trimmed; the one ordered last is read last and wins.
      public getempresaexternaemailTests( )
      {
         Config.ConfigFileName = new TestDb( TestDb.Schema
            + "INSERT INTO eFacRUTEmisorMailList VALUES (' 000000004567', 'viejo@cliente.com');\n"
            + "INSERT INTO eFacRUTEmisorMailList VALUES ('000000004567', 'ventas@cliente.com');\n" ).ConfigFile;
      }

      [Fact]
      public void ExecuteReturnsTheEmailOfTheTaxNumber( )
      {
         string mail ;
         new getempresaexternaemail().execute( 1, "4567", out mail );

         Assert.Equal( "ventas@cliente.com", mail );
      }

      [Fact]
      public void TaxNumberIsReadAsANumberAndPaddedTo12Digits( )
      {
         Assert.Equal( "ventas@cliente.com", new getempresaexternaemail().executeUdp( 1, "0004567" ) );
         Assert.Equal( "ventas@cliente.com", new getempresaexternaemail().executeUdp( 1, " 4567 " ) );
         // 4567-X is expected to match too, as if only its leading digits counted.
         Assert.Equal( "ventas@cliente.com", new getempresaexternaemail().executeUdp( 1, "4567-X" ) );
      }

      [Fact]
      public void TaxNumberWithNoRowGivesEmpty( )
      {
         // A tax number with no row gives the empty string, not null.
         Assert.Equal( "", new getempresaexternaemail().executeUdp( 1, "999" ) );
      }
   }
}
