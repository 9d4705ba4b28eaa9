using GeneXus.Configuration;
using Xunit;

namespace GeneXus.Programs.Tests {
   public class numerica12stringTests
   {
      public numerica12stringTests( )
      {
         Config.ConfigFileName = new TestDb( "SELECT 1" ).ConfigFile;
      }

      [Fact]
      public void ExecutePadsWithLeadingZeros( )
      {
         string s ;
         new numerica12string().execute( 4567, out s );

         Assert.Equal( "000000004567", s );
      }

      [Fact]
      public void NumbersThatFillOrOverflowTheField( )
      {
         Assert.Equal( "123456789012", new numerica12string().executeUdp( 123456789012 ) );
         // Str fills a 12-character field with asterisks when the value does not fit, and the
         // cut to 12 characters keeps them.
         Assert.Equal( "************", new numerica12string().executeUdp( 1234567890123 ) );
      }
   }
}
