// Stand-in for the 4GL runtime's utility functions that the procedures in src/ call.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using GeneXus.Application;
namespace GeneXus.Utils {
   public class NumberUtil
   {
      // Skips leading blanks and reads the number at the start of the text; 0 when there is none.
      public static decimal Val( string text, string decimalPoint )
      {
         string number = Regex.Match( text, @"^ *([-+]?\d*(" + Regex.Escape( decimalPoint) + @"\d+)?)").Groups[1].Value;
         decimal value ;
         return decimal.TryParse( number.Replace( decimalPoint, "."), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
      }
   }

   public class StringUtil
   {
      // Right-aligns the value in a field of length characters; a value that does not fit fills
      // the field with asterisks.
      public static string Str( decimal value, int length, int decimals )
      {
         string text = Math.Round( value, decimals, MidpointRounding.AwayFromZero).ToString( "F" + decimals, CultureInfo.InvariantCulture);
         return text.Length > length ? new string( '*', length) : text.PadLeft( length);
      }

      public static string RTrim( string text )
      {
         return text.TrimEnd( ' ');
      }

      public static string Trim( string text )
      {
         return text.Trim( ' ');
      }

      public static int Len( string text )
      {
         return text.Length;
      }

      // 1-based; a range past the end of the text is cut to it.
      public static string Substring( string text, int from, int length )
      {
         int start = Math.Max( from, 1) - 1;
         if ( start >= text.Length || length <= 0 )
         {
            return "";
         }
         return text.Substring( start, Math.Min( length, text.Length - start));
      }
   }

   public class DateTimeUtil
   {
      public static DateTime Today( IGxContext context )
      {
         return DateTime.Today;
      }
   }

   public class GXUtil
   {
      public static void SaveToEventLog( string source, Exception e )
      {
         Console.Error.WriteLine( source + ": " + e.Message);
      }
   }
}

namespace GeneXus.XML {
}
