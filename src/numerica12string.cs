/*
 * Formats a whole number as a 12-character string with leading zeros. executePrivate renders the
 * value right-aligned in 12 positions and counts how far the trimmed text falls short of 12. It
 * prefixes that many zeros, or keeps the first 12 characters as rendered when nothing is short.
 */
using System;
using System.Threading;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Programs {
   public class numerica12string : GXProcedure
   {
      public numerica12string( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Shares the caller's context, so cleanup leaves its connections open.
      /// </summary>
      public numerica12string( IGxContext context )
      {
         this.context = context;
         IsMain = false;
      }

      public void release( )
      {
      }

      /// <summary>
      /// Runs synchronously and returns the padded string through the out parameter.
      /// </summary>
      public void execute( long aP0_numeric12 ,
                           out string aP1_Varchar12 )
      {
         this.AV8numeric12 = aP0_numeric12;
         this.AV9Varchar12 = "" ;
         initialize();
         executePrivate();
         aP1_Varchar12=this.AV9Varchar12;
      }

      public string executeUdp( long aP0_numeric12 )
      {
         this.AV8numeric12 = aP0_numeric12;
         this.AV9Varchar12 = "" ;
         initialize();
         executePrivate();
         return AV9Varchar12 ;
      }

      /// <summary>
      /// Formats on a separate instance on a thread pool thread and returns before that work ends.
      /// </summary>
      public void executeSubmit( long aP0_numeric12 ,
                                 out string aP1_Varchar12 )
      {
         numerica12string objnumerica12string;
         objnumerica12string = new numerica12string();
         objnumerica12string.AV8numeric12 = aP0_numeric12;
         objnumerica12string.AV9Varchar12 = "" ;
         objnumerica12string.context.SetSubmitInitialConfig(context);
         objnumerica12string.initialize();
         ThreadPool.QueueUserWorkItem( (o) => executePrivateCatch(o), objnumerica12string );
         aP1_Varchar12=this.AV9Varchar12;
      }

      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((numerica12string)stateInfo).executePrivate();
         }
         catch (Exception e)
         {
            GXUtil.SaveToEventLog("Design", e);
            throw e;
         }
      }

      void executePrivate( )
      {
         // Example: 4567 renders as eight blanks followed by "4567". The trimmed length 4 gives 8
         // zeros, and the result is "000000004567".
         AV9Varchar12 = StringUtil.Str( AV8numeric12, 12, 0);
         AV10cantCeros = (short)(12-StringUtil.Len( StringUtil.Trim( AV9Varchar12)));
         if ( AV10cantCeros > 0 )
         {
            AV9Varchar12 = StringUtil.Substring( "000000000000", 1, AV10cantCeros) + StringUtil.Substring( StringUtil.Trim( AV9Varchar12), 1, StringUtil.Len( StringUtil.Trim( AV9Varchar12)));
         }
         else
         {
            // Reached when the trimmed text already fills 12 characters; for example, 123456789012
            // stays as it is.
            AV9Varchar12 = StringUtil.Substring( AV9Varchar12, 1, 12);
         }
         cleanup();
      }

      public void cleanup( )
      {
         CloseOpenCursors();
         if ( IsMain )
         {
            context.CloseConnections();
         }
         exitApplication();
      }

      protected void CloseOpenCursors( )
      {
      }

      /// <summary>
      /// Only resets the error code, since this procedure uses no cursors.
      /// </summary>
      public override void initialize( )
      {
         context.Gx_err = 0;
      }

      private short AV10cantCeros ;
      private long AV8numeric12 ;
      private string AV9Varchar12 ;
   }

}
