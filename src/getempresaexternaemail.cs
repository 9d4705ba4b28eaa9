/*
 * Looks up a mail address for a receiver document number in eFacRUTEmisorMailList. executePrivate
 * first turns the document number into a 12-character, zero-padded string through
 * numerica12string. It then reads every row whose trimmed document number equals that string and
 * keeps the mail from the last row read, or an empty string when none match. The
 * getempresaexternaemail__default class holds the single query and binds its one parameter and two
 * result columns by position.
 */
using System;
using System.Data;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Programs {
   public class getempresaexternaemail : GXProcedure
   {
      public getempresaexternaemail( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Shares the caller's context, so cleanup leaves the connections open for the caller.
      /// </summary>
      public getempresaexternaemail( IGxContext context )
      {
         this.context = context;
         IsMain = false;
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
      }

      public void release( )
      {
      }

      /// <summary>
      /// Clears the output, runs the lookup synchronously and returns the mail through the out
      /// parameter.
      /// </summary>
      public void execute( long aP0_empresaId ,
                           string aP1_eFacRUTEmisorDocNro ,
                           out string aP2_eFacRUTEmisorMail )
      {
         this.AV8empresaId = aP0_empresaId;
         this.AV9eFacRUTEmisorDocNro = aP1_eFacRUTEmisorDocNro;
         this.AV10eFacRUTEmisorMail = "" ;
         initialize();
         executePrivate();
         aP2_eFacRUTEmisorMail=this.AV10eFacRUTEmisorMail;
      }

      public string executeUdp( long aP0_empresaId ,
                                string aP1_eFacRUTEmisorDocNro )
      {
         this.AV8empresaId = aP0_empresaId;
         this.AV9eFacRUTEmisorDocNro = aP1_eFacRUTEmisorDocNro;
         this.AV10eFacRUTEmisorMail = "" ;
         initialize();
         executePrivate();
         return AV10eFacRUTEmisorMail ;
      }

      /// <summary>
      /// Runs the lookup on a separate instance on a thread pool thread and returns before that
      /// work ends.
      /// </summary>
      public void executeSubmit( long aP0_empresaId ,
                                 string aP1_eFacRUTEmisorDocNro ,
                                 out string aP2_eFacRUTEmisorMail )
      {
         getempresaexternaemail objgetempresaexternaemail;
         objgetempresaexternaemail = new getempresaexternaemail();
         objgetempresaexternaemail.AV8empresaId = aP0_empresaId;
         objgetempresaexternaemail.AV9eFacRUTEmisorDocNro = aP1_eFacRUTEmisorDocNro;
         objgetempresaexternaemail.AV10eFacRUTEmisorMail = "" ;
         objgetempresaexternaemail.context.SetSubmitInitialConfig(context);
         objgetempresaexternaemail.initialize();
         System.Threading.ThreadPool.QueueUserWorkItem( (o) => executePrivateCatch(o), objgetempresaexternaemail );
         aP2_eFacRUTEmisorMail=this.AV10eFacRUTEmisorMail;
      }

      /// <summary>
      /// Logs the exception to the event log and rethrows it on the pool thread.
      /// </summary>
      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((getempresaexternaemail)stateInfo).executePrivate();
         }
         catch (Exception e)
         {
            GXUtil.SaveToEventLog("Design", e);
            throw e;
         }
      }

      void executePrivate( )
      {
         // The document number is parsed with "." as the decimal separator and padded. For
         // example, "4567" becomes 4567 and then "000000004567", so only list rows whose trimmed
         // document number is exactly that string match.
         new numerica12string(context ).execute( (long)(NumberUtil.Val( AV9eFacRUTEmisorDocNro, ".")), out  AV11FiltroEFacRUTEmisorDocNro) ;
         // Records whether the cursor produced any row.
         AV14GXLvl3 = 0;
         /* Using cursor P00332 */
         pr_default.execute(0, new Object[] {AV11FiltroEFacRUTEmisorDocNro});
         // Each matching row overwrites the result, so with several matches the mail of the last
         // row in document-number order wins.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A264eFacRUTEmisorDocNro = P00332_A264eFacRUTEmisorDocNro[0];
            A267eFacRUTEmisorMail = P00332_A267eFacRUTEmisorMail[0];
            AV14GXLvl3 = 1;
            AV10eFacRUTEmisorMail = A267eFacRUTEmisorMail;
            pr_default.readNext(0);
         }
         pr_default.close(0);
         // When no row matched, the result is set to an empty string.
         if ( AV14GXLvl3 == 0 )
         {
            AV10eFacRUTEmisorMail = "";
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
      /// Buffer order in the array given to DataStoreProvider must match the buf indices in
      /// getResults.
      /// </summary>
      public override void initialize( )
      {
         AV11FiltroEFacRUTEmisorDocNro = "";
         P00332_A264eFacRUTEmisorDocNro = new string[] {""} ;
         P00332_A267eFacRUTEmisorMail = new string[] {""} ;
         A264eFacRUTEmisorDocNro = "";
         A267eFacRUTEmisorMail = "";
         pr_default = new DataStoreProvider(context, new getempresaexternaemail__default(),
            new Object[][] {
                new Object[] {
               P00332_A264eFacRUTEmisorDocNro, P00332_A267eFacRUTEmisorMail
               }
            }
         );
         context.Gx_err = 0;
      }

      private short AV14GXLvl3 ;
      private long AV8empresaId ;
      private string AV9eFacRUTEmisorDocNro ;
      private string AV11FiltroEFacRUTEmisorDocNro ;
      private string A264eFacRUTEmisorDocNro ;
      private string AV10eFacRUTEmisorMail ;
      private string A267eFacRUTEmisorMail ;
      private IGxDataStore dsCouldAPP ;
      private IGxDataStore dsDefault ;
      private IDataStoreProvider pr_default ;
      private string[] P00332_A264eFacRUTEmisorDocNro ;
      private string[] P00332_A267eFacRUTEmisorMail ;
   }

   public class getempresaexternaemail__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         };
      }

      /// <summary>
      /// Static and built on first use, so all instances share it.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP00332;
            prmP00332 = new Object[] {
            new Object[] {"@AV11FiltroEFacRUTEmisorDocNro",SqlDbType.Char,12,0}
            };
            // Both sides of the comparison are trimmed, so stored numbers with leading or trailing
            // blanks still match. NOLOCK reads without waiting on locks held by other sessions.
            def = new CursorDef[] {
                new CursorDef("P00332", "SELECT [eFacRUTEmisorDocNro], [eFacRUTEmisorMail] FROM [eFacRUTEmisorMailList] WITH (NOLOCK) WHERE RTRIM(LTRIM([eFacRUTEmisorDocNro])) = RTRIM(LTRIM(@AV11FiltroEFacRUTEmisorDocNro)) ORDER BY [eFacRUTEmisorDocNro] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00332,100, GxCacheFrequency.OFF ,false,false )
             };
         }
      }

      /// <summary>
      /// Column 1 is read as a fixed 12-character string and column 2 as variable length.
      /// </summary>
      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               case 0 :
                  ((string[]) buf[0])[0] = rslt.getString(1, 12);
                  ((string[]) buf[1])[0] = rslt.getVarchar(2);
                  return;
         }
      }

      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               case 0 :
                  stmt.SetParameter(1, (string)parms[0]);
                  return;
         }
      }

   }

}
