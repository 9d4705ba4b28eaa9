/*
 * Finds invoices in FEFactura that are external, have a blank FEEstadoEntreEmpresas, have document
 * type 101 or 111 and are older than a given number of days, and tries to attach a receiver mail
 * to each. For every selected invoice it asks getempresaexternaemail for a mail by the receiver
 * document number. When a mail comes back, or the invoice already holds a non-blank one, the state
 * becomes "FS", and the row is written back. The aregeneraree__default class holds the three SQL
 * cursors and maps parameters and result columns by position into the one-element buffers built in
 * initialize. Every entry point sets the day count, calls initialize, then runs executePrivate,
 * which ends in cleanup with a single commit.
 */
using System;
using System.Collections;
using System.Threading;
using GeneXus.Application;
using GeneXus.Cache;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Utils;
using GeneXus.Procedure;
using GeneXus.XML;
using System.Data;
namespace GeneXus.Programs {
   /// <summary>
   /// Runs either as a standalone program through Main or as a procedure called with a context; the
   /// day count is its only argument and is passed by reference.
   /// </summary>
   public class aregeneraree : GXProcedure
   {
      /// <summary>
      /// Any argument starting with \config: names the configuration file, and the rest are
      /// positional. Returns 0 when the batch completes and 1 when an exception escapes, after
      /// logging it to the event log and the console.
      /// </summary>
      public static int Main( string[] args )
      {
         try
         {
            ArrayList aList = new ArrayList();
            short AV10CantDias ;
            foreach ( string s in args )
            {
               if (s.StartsWith("\\config:"))
               { GeneXus.Configuration.Config.ConfigFileName = s.Substring(8);}
               else {aList.Add(s);}
            }
            args = (string[])aList.ToArray(typeof(string));
            // The first remaining argument is parsed with "." as the decimal separator and cast to
            // short. With no argument the count is 0, which selects invoices at least one day old.
            if ( 0 < args.Length )
            {AV10CantDias = (short)(NumberUtil.Val( args[0], "."));}
            else
            {AV10CantDias = 0;}
            aregeneraree pgm = new aregeneraree();
            pgm.execute( ref AV10CantDias);
            return 0 ;
         }
         catch ( Exception e )
         {
            GXUtil.SaveToEventLog("Design", e);
            Console.WriteLine(e.ToString());
            return 1 ;
         }
      }

      /// <summary>
      /// Same argument handling as Main, without the config switch and without trapping exceptions.
      /// </summary>
      public void executeCmdLine( string [] args)
      {
         short AV10CantDias ;

         if ( 0 < args.Length )
         {AV10CantDias = (short)(NumberUtil.Val( args[0], "."));}
         else
         {AV10CantDias = 0;}
         execute( ref AV10CantDias);
      }

      /// <summary>
      /// Standalone constructor: it builds its own context and marks itself main, so cleanup closes
      /// the connections it opened.
      /// </summary>
      public aregeneraree( )
      {
         context = new GxContext( );
         DataStoreUtil.LoadDataStores( context);
         dsCouldAPP = context.GetDataStore("CouldAPP");
         dsDefault = context.GetDataStore("Default");
         IsMain = true;
         context.SetDefaultTheme("Classic");
      }

      /// <summary>
      /// Shares the caller's context; IsMain false keeps cleanup from closing connections the
      /// caller still uses.
      /// </summary>
      public aregeneraree( IGxContext context )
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
      /// Copies the day count in and runs the whole batch synchronously before copying it back;
      /// executePrivate never assigns it, so it returns unchanged.
      /// </summary>
      public void execute( ref short aP0_CantDias )
      {
         this.AV10CantDias = aP0_CantDias;
         initialize();
         executePrivate();
         aP0_CantDias=this.AV10CantDias;
      }

      public short executeUdp( )
      {
         this.AV10CantDias = aP0_CantDias;
         initialize();
         executePrivate();
         aP0_CantDias=this.AV10CantDias;
         return AV10CantDias ;
      }

      /// <summary>
      /// Builds a separate instance whose context is seeded from this one and runs it on a thread
      /// pool thread. The call returns before that work ends, and exceptions there are logged
      /// rather than passed to the caller.
      /// </summary>
      public void executeSubmit( ref short aP0_CantDias )
      {
         aregeneraree objaregeneraree;
         objaregeneraree = new aregeneraree();
         objaregeneraree.AV10CantDias = aP0_CantDias;
         objaregeneraree.context.SetSubmitInitialConfig(context);
         objaregeneraree.initialize();
         ThreadPool.QueueUserWorkItem( (o) => executePrivateCatch(o), objaregeneraree );
         aP0_CantDias=this.AV10CantDias;
      }

      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((aregeneraree)stateInfo).executePrivate();
         }
         catch (Exception e)
         {
            GXUtil.SaveToEventLog("Design", e);
            Console.WriteLine(e.ToString());
         }
      }

      void executePrivate( )
      {
         Console.WriteLine( "regenerar EE");
         /* Using cursor P003W2 */
         pr_default.execute(0);
         // The configuration query returns at most one row (TOP 1). The outer loop therefore runs
         // once when EFTConfiguracion has any row and not at all when it is empty. Its EmpresaId
         // is overwritten by each invoice row read below.
         while ( (pr_default.getStatus(0) != 101) )
         {
            A1EmpresaId = P003W2_A1EmpresaId[0];
            A169EmpresaRUC = P003W2_A169EmpresaRUC[0];
            /* Using cursor P003W3 */
            pr_default.execute(1, new Object[] {Gx_date, AV10CantDias});
            // Invoices are chosen by days elapsed from FEFechaAlta to today. With a count of 3, an
            // invoice created five days ago gives DATEDIFF 5 > 3 and is picked, while one created
            // three days ago is not. Rows are read with UPDLOCK.
            while ( (pr_default.getStatus(1) != 101) )
            {
               A1EmpresaId = P003W3_A1EmpresaId[0];
               A310FEFacturaEsExterna = P003W3_A310FEFacturaEsExterna[0];
               n310FEFacturaEsExterna = P003W3_n310FEFacturaEsExterna[0];
               A321FEFacturaIdUnico = P003W3_A321FEFacturaIdUnico[0];
               n321FEFacturaIdUnico = P003W3_n321FEFacturaIdUnico[0];
               A232FEEstadoEntreEmpresas = P003W3_A232FEEstadoEntreEmpresas[0];
               n232FEEstadoEntreEmpresas = P003W3_n232FEEstadoEntreEmpresas[0];
               A103FECabEstadoFactura = P003W3_A103FECabEstadoFactura[0];
               n103FECabEstadoFactura = P003W3_n103FECabEstadoFactura[0];
               A4FEIDDocTipoCFE = P003W3_A4FEIDDocTipoCFE[0];
               n4FEIDDocTipoCFE = P003W3_n4FEIDDocTipoCFE[0];
               A2FEFechaAlta = P003W3_A2FEFechaAlta[0];
               A3FECabId = P003W3_A3FECabId[0];
               A27FERECDocRecep = P003W3_A27FERECDocRecep[0];
               n27FERECDocRecep = P003W3_n27FERECDocRecep[0];
               A180FECorreoReceptor = P003W3_A180FECorreoReceptor[0];
               n180FECorreoReceptor = P003W3_n180FECorreoReceptor[0];
               Console.WriteLine( StringUtil.Str( A3FECabId, 15, 0));
               Console.WriteLine( A27FERECDocRecep);
               // Looks the mail up by the receiver document number; an empty string comes back
               // when no list row matches.
               new getempresaexternaemail(context ).execute( A1EmpresaId, A27FERECDocRecep, out  AV9FECorreoReceptor) ;
               // Three cases. If the lookup finds a mail, the state becomes "FS" and the mail is
               // replaced. If it finds none but the invoice already has a non-blank mail, the
               // state becomes "FS" and the mail is kept. Otherwise the state stays blank, so the
               // same invoice matches the query again on a later run.
               if ( ! String.IsNullOrEmpty(StringUtil.RTrim( AV9FECorreoReceptor)) )
               {
                  Console.WriteLine( AV9FECorreoReceptor);
                  A232FEEstadoEntreEmpresas = "FS";
                  n232FEEstadoEntreEmpresas = false;
                  A180FECorreoReceptor = AV9FECorreoReceptor;
                  n180FECorreoReceptor = false;
               }
               else
               {
                  Console.WriteLine( "El correo es vacio");
                  // Reads the null flag from the cursor buffer; in this branch it equals
                  // n180FECorreoReceptor, which has not changed since the row was read.
                  if ( ! ( ( P003W3_n180FECorreoReceptor[0] ) || String.IsNullOrEmpty(StringUtil.RTrim( A180FECorreoReceptor)) ) )
                  {
                     A232FEEstadoEntreEmpresas = "FS";
                     n232FEEstadoEntreEmpresas = false;
                  }
               }
               /* Using cursor P003W4 */
               pr_default.execute(2, new Object[] {n232FEEstadoEntreEmpresas, A232FEEstadoEntreEmpresas, n180FECorreoReceptor, A180FECorreoReceptor, A1EmpresaId, A2FEFechaAlta, A3FECabId});
               // The update issued just above writes the state and mail back by the key EmpresaId,
               // FEFechaAlta and FECabId. A true null flag sends SQL NULL: for the state the CASE
               // then keeps the column's current value, and for the mail the column is set to
               // NULL.
               pr_default.close(2);
               // Marks FEFactura as updated in the smart cache once per processed row.
               dsDefault.SmartCacheProvider.SetUpdated("FEFactura");
               pr_default.readNext(1);
            }
            pr_default.close(1);
            pr_default.readNext(0);
         }
         pr_default.close(0);
         cleanup();
      }

      public void cleanup( )
      {
         // The only commit in this procedure, so all row updates from the loops are committed
         // together here, after both cursors are closed.
         context.CommitDataStores("RegenerarEE");
         CloseOpenCursors();
         // Only a standalone run closes the connections; a called instance leaves them to the
         // caller's context.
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
      /// Allocates the one-element buffers that the provider fills for each fetched row. Their
      /// order in the arrays given to DataStoreProvider must match the buf indices in getResults.
      /// The empty third entry belongs to the update cursor, which returns no columns.
      /// </summary>
      public override void initialize( )
      {
         P003W2_A1EmpresaId = new long[1] ;
         P003W2_A169EmpresaRUC = new long[1] ;
         Gx_date = DateTime.MinValue;
         P003W3_A1EmpresaId = new long[1] ;
         P003W3_A310FEFacturaEsExterna = new short[1] ;
         P003W3_n310FEFacturaEsExterna = new bool[] {false} ;
         P003W3_A321FEFacturaIdUnico = new string[] {""} ;
         P003W3_n321FEFacturaIdUnico = new bool[] {false} ;
         P003W3_A232FEEstadoEntreEmpresas = new string[] {""} ;
         P003W3_n232FEEstadoEntreEmpresas = new bool[] {false} ;
         P003W3_A103FECabEstadoFactura = new string[] {""} ;
         P003W3_n103FECabEstadoFactura = new bool[] {false} ;
         P003W3_A4FEIDDocTipoCFE = new short[1] ;
         P003W3_n4FEIDDocTipoCFE = new bool[] {false} ;
         P003W3_A2FEFechaAlta = new DateTime[] {DateTime.MinValue} ;
         P003W3_A3FECabId = new long[1] ;
         P003W3_A27FERECDocRecep = new string[] {""} ;
         P003W3_n27FERECDocRecep = new bool[] {false} ;
         P003W3_A180FECorreoReceptor = new string[] {""} ;
         P003W3_n180FECorreoReceptor = new bool[] {false} ;
         A321FEFacturaIdUnico = "";
         A232FEEstadoEntreEmpresas = "";
         A103FECabEstadoFactura = "";
         A2FEFechaAlta = DateTime.MinValue;
         A27FERECDocRecep = "";
         A180FECorreoReceptor = "";
         AV9FECorreoReceptor = "";
         pr_default = new DataStoreProvider(context, new aregeneraree__default(),
            new Object[][] {
                new Object[] {
               P003W2_A1EmpresaId, P003W2_A169EmpresaRUC
               }
               , new Object[] {
               P003W3_A1EmpresaId, P003W3_A310FEFacturaEsExterna, P003W3_n310FEFacturaEsExterna, P003W3_A321FEFacturaIdUnico, P003W3_n321FEFacturaIdUnico, P003W3_A232FEEstadoEntreEmpresas, P003W3_n232FEEstadoEntreEmpresas, P003W3_A103FECabEstadoFactura, P003W3_n103FECabEstadoFactura, P003W3_A4FEIDDocTipoCFE,
               P003W3_n4FEIDDocTipoCFE, P003W3_A2FEFechaAlta, P003W3_A3FECabId, P003W3_A27FERECDocRecep, P003W3_n27FERECDocRecep, P003W3_A180FECorreoReceptor, P003W3_n180FECorreoReceptor
               }
               , new Object[] {
               }
            }
         );
         // Today's date is taken once per run, so every invoice is measured against the same day.
         Gx_date = DateTimeUtil.Today( context);
         context.Gx_err = 0;
      }

      private short AV10CantDias ;
      private short A310FEFacturaEsExterna ;
      private short A4FEIDDocTipoCFE ;
      private long A1EmpresaId ;
      private long A169EmpresaRUC ;
      private long A3FECabId ;
      private string A232FEEstadoEntreEmpresas ;
      private string A103FECabEstadoFactura ;
      private DateTime Gx_date ;
      private DateTime A2FEFechaAlta ;
      private bool n310FEFacturaEsExterna ;
      private bool n321FEFacturaIdUnico ;
      private bool n232FEEstadoEntreEmpresas ;
      private bool n103FECabEstadoFactura ;
      private bool n4FEIDDocTipoCFE ;
      private bool n27FERECDocRecep ;
      private bool n180FECorreoReceptor ;
      private string A321FEFacturaIdUnico ;
      private string A27FERECDocRecep ;
      private string A180FECorreoReceptor ;
      private string AV9FECorreoReceptor ;
      private IGxDataStore dsCouldAPP ;
      private IGxDataStore dsDefault ;
      private short aP0_CantDias ;
      private IDataStoreProvider pr_default ;
      private long[] P003W2_A1EmpresaId ;
      private long[] P003W2_A169EmpresaRUC ;
      private long[] P003W3_A1EmpresaId ;
      private short[] P003W3_A310FEFacturaEsExterna ;
      private bool[] P003W3_n310FEFacturaEsExterna ;
      private string[] P003W3_A321FEFacturaIdUnico ;
      private bool[] P003W3_n321FEFacturaIdUnico ;
      private string[] P003W3_A232FEEstadoEntreEmpresas ;
      private bool[] P003W3_n232FEEstadoEntreEmpresas ;
      private string[] P003W3_A103FECabEstadoFactura ;
      private bool[] P003W3_n103FECabEstadoFactura ;
      private short[] P003W3_A4FEIDDocTipoCFE ;
      private bool[] P003W3_n4FEIDDocTipoCFE ;
      private DateTime[] P003W3_A2FEFechaAlta ;
      private long[] P003W3_A3FECabId ;
      private string[] P003W3_A27FERECDocRecep ;
      private bool[] P003W3_n27FERECDocRecep ;
      private string[] P003W3_A180FECorreoReceptor ;
      private bool[] P003W3_n180FECorreoReceptor ;
   }

   /// <summary>
   /// Holds the SQL and the positional mappings for the three cursors. Indices 0, 1 and 2 used by
   /// pr_default follow the order of the array returned by getCursors.
   /// </summary>
   public class aregeneraree__default : DataStoreHelperBase, IDataStoreHelper
   {
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new ForEachCursor(def[1])
         ,new UpdateCursor(def[2])
         };
      }

      /// <summary>
      /// Static and built lazily on the first getCursors call, so all instances share one set of
      /// definitions.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         if ( def == null )
         {
            Object[] prmP003W2;
            prmP003W2 = new Object[] {
            } ;
            Object[] prmP003W3;
            // setParameters binds these by position, date first and day count second.
            prmP003W3 = new Object[] {
            new Object[] {"@Gx_date",SqlDbType.DateTime,8,0} ,
            new Object[] {"@AV10CantDias",SqlDbType.SmallInt,4,0}
            } ;
            Object[] prmP003W4;
            // Five parameters in binding order. Only the first two can be bound as NULL, through
            // the null flags handled in setParameters.
            prmP003W4 = new Object[] {
            new Object[] {"@FEEstadoEntreEmpresas",SqlDbType.Char,2,0} ,
            new Object[] {"@FECorreoReceptor",SqlDbType.VarChar,1000,0} ,
            new Object[] {"@EmpresaId",SqlDbType.BigInt,10,0} ,
            new Object[] {"@FEFechaAlta",SqlDbType.DateTime,8,5} ,
            new Object[] {"@FECabId",SqlDbType.BigInt,10,0}
            } ;
            def = new CursorDef[] {
                new CursorDef("P003W2", "SELECT TOP 1 [EmpresaId], [EmpresaRUC] FROM [EFTConfiguracion] WITH (NOLOCK) ORDER BY [EmpresaId] ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP003W2,100, GxCacheFrequency.OFF ,true,false )
               ,new CursorDef("P003W3", "SELECT [EmpresaId], [FEFacturaEsExterna], [FEFacturaIdUnico], [FEEstadoEntreEmpresas], [FECabEstadoFactura], [FEIDDocTipoCFE], [FEFechaAlta], [FECabId], [FERECDocRecep], [FECorreoReceptor] FROM [FEFactura] WITH (UPDLOCK) WHERE (DATEDIFF( day, [FEFechaAlta], @Gx_date) > @AV10CantDias) AND ([FEFacturaEsExterna] <> 0) AND ([FEEstadoEntreEmpresas] = ' ') AND ([FEIDDocTipoCFE] = 101 or [FEIDDocTipoCFE] = 111) ",true, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKDUPKEY | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP003W3,1, GxCacheFrequency.OFF ,true,false )
               ,new CursorDef("P003W4", "UPDATE [FEFactura] SET [FEEstadoEntreEmpresas]=CASE WHEN @FEEstadoEntreEmpresas IS NULL THEN [FEEstadoEntreEmpresas] ELSE @FEEstadoEntreEmpresas END, [FECorreoReceptor]=@FECorreoReceptor  WHERE [EmpresaId] = @EmpresaId and [FEFechaAlta] = @FEFechaAlta and [FECabId] = @FECabId", GxErrorMask.GX_NOMASK,prmP003W4)
            };
         }
      }

      /// <summary>
      /// Copies the current row into the buffers. Each wasNull call reports on the column read just
      /// before it, so every read and its flag must stay adjacent. Strings are read at fixed
      /// lengths 50, 2, 2 and 12 for columns 3, 4, 5 and 9, and column 10 as variable length. The
      /// update cursor has no case.
      /// </summary>
      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         switch ( cursor )
         {
               case 0 :
                  ((long[]) buf[0])[0] = rslt.getLong(1);
                  ((long[]) buf[1])[0] = rslt.getLong(2);
                  return;
               case 1 :
                  ((long[]) buf[0])[0] = rslt.getLong(1);
                  ((short[]) buf[1])[0] = rslt.getShort(2);
                  ((bool[]) buf[2])[0] = rslt.wasNull();
                  ((string[]) buf[3])[0] = rslt.getString(3, 50);
                  ((bool[]) buf[4])[0] = rslt.wasNull();
                  ((string[]) buf[5])[0] = rslt.getString(4, 2);
                  ((bool[]) buf[6])[0] = rslt.wasNull();
                  ((string[]) buf[7])[0] = rslt.getString(5, 2);
                  ((bool[]) buf[8])[0] = rslt.wasNull();
                  ((short[]) buf[9])[0] = rslt.getShort(6);
                  ((bool[]) buf[10])[0] = rslt.wasNull();
                  ((DateTime[]) buf[11])[0] = rslt.getGXDateTime(7);
                  ((long[]) buf[12])[0] = rslt.getLong(8);
                  ((string[]) buf[13])[0] = rslt.getString(9, 12);
                  ((bool[]) buf[14])[0] = rslt.wasNull();
                  ((string[]) buf[15])[0] = rslt.getVarchar(10);
                  ((bool[]) buf[16])[0] = rslt.wasNull();
                  return;
         }
      }

      /// <summary>
      /// Cursor 0 takes no parameters and has no case here.
      /// </summary>
      public void setParameters( int cursor ,
                                 IFieldSetter stmt ,
                                 Object[] parms )
      {
         switch ( cursor )
         {
               case 1 :
                  stmt.SetParameter(1, (DateTime)parms[0]);
                  stmt.SetParameter(2, (short)parms[1]);
                  return;
               case 2 :
                  // parms[0] and parms[2] are null flags, and parms[1] and parms[3] are their
                  // values, in the order executePrivate passes them.
                  if ( (bool)parms[0] )
                  {
                     stmt.setNull( 1 , SqlDbType.Char );
                  }
                  else
                  {
                     stmt.SetParameter(1, (string)parms[1]);
                  }
                  if ( (bool)parms[2] )
                  {
                     stmt.setNull( 2 , SqlDbType.VarChar );
                  }
                  else
                  {
                     stmt.SetParameter(2, (string)parms[3]);
                  }
                  stmt.SetParameter(3, (long)parms[4]);
                  stmt.SetParameter(4, (DateTime)parms[5]);
                  stmt.SetParameter(5, (long)parms[6]);
                  return;
         }
      }

   }

}
