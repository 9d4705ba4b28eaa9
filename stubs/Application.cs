// Stand-in for the 4GL runtime: the context, procedure base class and settings file name that the
// procedures in src/ call. Not the runtime itself; only the members src uses.
using System;
using System.Collections.Generic;
using System.IO;
using GeneXus.Application;
using GeneXus.Data;
namespace GeneXus.Application {
   public interface IGxContext
   {
      Dictionary<string, IGxDataStore> DataStores { get; }
      short Gx_err { get; set; }
      IGxDataStore GetDataStore( string name );
      void CommitDataStores( string name );
      void CloseConnections( );
      void SetDefaultTheme( string name );
      void SetSubmitInitialConfig( IGxContext context );
   }

   public class GxContext : IGxContext
   {
      public Dictionary<string, IGxDataStore> DataStores { get; } = new Dictionary<string, IGxDataStore>();
      public short Gx_err { get; set; }
      private string theme ;

      public IGxDataStore GetDataStore( string name )
      {
         return DataStores[name];
      }

      // Commits every data store of the context; the name only labels the commit.
      public void CommitDataStores( string name )
      {
         foreach ( IGxDataStore ds in DataStores.Values )
         {
            ds.Commit();
         }
      }

      // Closes every connection; what was not committed is dropped.
      public void CloseConnections( )
      {
         foreach ( IGxDataStore ds in DataStores.Values )
         {
            ds.Close();
         }
      }

      public void SetDefaultTheme( string name )
      {
         theme = name;
      }

      public void SetSubmitInitialConfig( IGxContext context )
      {
         theme = ((GxContext)context).theme;
      }
   }
}

namespace GeneXus.Procedure {
   public class GXProcedure
   {
      protected IGxContext context ;
      protected bool IsMain ;

      public virtual void initialize( )
      {
      }

      // Connections are already closed by cleanup; nothing else is held.
      public void exitApplication( )
      {
      }
   }
}

namespace GeneXus.Configuration {
   public class Config
   {
      // Lines of NAME=connection string, one for each data store.
      public static string ConfigFileName = Path.Combine( AppContext.BaseDirectory, "datastores.cfg");
   }
}
