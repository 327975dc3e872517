/*
 * Defines three single-row queries against the gam.[UserAppPrm] table for the GAM data store, and
 * copies their columns into buffers the caller supplies. getCursors builds the shared definitions
 * on first use and returns one ForEachCursor per definition. A cursor's position in that array is
 * the number later passed to getResults and setParameters. The first query looks up a user's row
 * for a repository and application. The other two also require a matching permission name and
 * token, one checked against the base application's id and the other against the application's own
 * id.
 */
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Cryptography;
using GeneXus.Data;
using GeneXus.Data.ADO;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using System;
using System.Net.Http.Headers;
using System.Net.Http;
namespace GeneXus.Security.API
{
   public class gamcheckuserpermission__default : DataStoreHelperBase, IDataStoreHelper
   {
      /// <summary>
      /// Calls cursorDefinitions first because def starts out null; the cursor order here (0, 1, 2)
      /// must stay aligned with the case labels in getResults.
      /// </summary>
      public ICursor[] getCursors( )
      {
         cursorDefinitions();
         return new Cursor[] {
          new ForEachCursor(def[0])
         ,new ForEachCursor(def[1])
         ,new ForEachCursor(def[2])
       };
      }

      /// <summary>
      /// Static, so once built, one set of definitions is shared by every instance of this helper.
      /// </summary>
      private static CursorDef[] def;
      private void cursorDefinitions( )
      {
         // Builds the definitions only on the first call; later calls reuse them unchanged.
         if ( def == null )
         {
            Object[] prmP00DG2 ;
            // Each ParDef names a placeholder used in the matching SQL text, with its database
            // type and length, for example the user GUID as VarChar of 40.
            prmP00DG2 = new Object[] {
            new ParDef("@AV12CacheRepository__Id",GXType.Int32,9,0) ,
            new ParDef("@AV17UserGUID",GXType.VarChar,40,0) ,
            new ParDef("@AV8Application__Id",GXType.Int64,12,0)
            } ;
            // The third parameter carries the base application's id, compared with the same
            // application id column.
            Object[] prmP00DG3 ;
            prmP00DG3 = new Object[] {
            new ParDef("@AV12CacheRepository__Id",GXType.Int32,9,0) ,
            new ParDef("@AV17UserGUID",GXType.VarChar,40,0) ,
            new ParDef("@AV8Appli_1Applicationbase",GXType.Int64,12,0) ,
            new ParDef("@AV9ApplicationPermissionName",GXType.VarChar,254,0) ,
            new ParDef("@AV19UserAppPrmToken",GXType.VarChar,254,0)
            } ;
            Object[] prmP00DG4 ;
            // Same five parameters as prmP00DG3, except that the third one carries the
            // application's own id instead of its base application's id.
            prmP00DG4 = new Object[] {
            new ParDef("@AV12CacheRepository__Id",GXType.Int32,9,0) ,
            new ParDef("@AV17UserGUID",GXType.VarChar,40,0) ,
            new ParDef("@AV8Application__Id",GXType.Int64,12,0) ,
            new ParDef("@AV9ApplicationPermissionName",GXType.VarChar,254,0) ,
            new ParDef("@AV19UserAppPrmToken",GXType.VarChar,254,0)
            } ;
            // Every query uses TOP 1 and WITH (NOLOCK), so at most one row is read and no shared
            // locks are taken; caching is off, so each run goes to the database.
            def= new CursorDef[] {
                new CursorDef("P00DG2", "SELECT TOP 1 [AppId], [UserGUID], [RepId], [AppPrmGUID], [UserAppPrmToken] FROM gam.[UserAppPrm] WITH (NOLOCK) WHERE [RepId] = @AV12CacheRepository__Id and [UserGUID] = @AV17UserGUID and [AppId] = @AV8Application__Id ORDER BY [RepId], [UserGUID], [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DG2,1, GxCacheFrequency.OFF ,false,true )
               ,new CursorDef("P00DG3", "SELECT TOP 1 [UserAppPrmToken], [AppPrmName], [AppId], [UserGUID], [RepId], [UserAppPrmType], [AppPrmGUID] FROM gam.[UserAppPrm] WITH (NOLOCK) WHERE ([RepId] = @AV12CacheRepository__Id and [UserGUID] = @AV17UserGUID and [AppId] = @AV8Appli_1Applicationbase) AND ([AppPrmName] = @AV9ApplicationPermissionName) AND ([UserAppPrmToken] = @AV19UserAppPrmToken) ORDER BY [RepId], [UserGUID], [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DG3,1, GxCacheFrequency.OFF ,false,true )
               ,new CursorDef("P00DG4", "SELECT TOP 1 [UserAppPrmToken], [AppPrmName], [AppId], [UserGUID], [RepId], [UserAppPrmType], [AppPrmGUID] FROM gam.[UserAppPrm] WITH (NOLOCK) WHERE ([RepId] = @AV12CacheRepository__Id and [UserGUID] = @AV17UserGUID and [AppId] = @AV8Application__Id) AND ([AppPrmName] = @AV9ApplicationPermissionName) AND ([UserAppPrmToken] = @AV19UserAppPrmToken) ORDER BY [RepId], [UserGUID], [AppId] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00DG4,1, GxCacheFrequency.OFF ,false,true )
            };
         }
      }

      public void getResults( int cursor ,
                              IFieldGetter rslt ,
                              Object[] buf )
      {
         // Each buf slot is a one-element typed array that receives the column at the same
         // position, so the slot types must match the SELECT list of the chosen cursor.
         switch ( cursor )
         {
               // Cursor P00DG2 reads the permission GUID as 40 characters and the token as 254.
               case 0 :
                  ((long[]) buf[0])[0] = rslt.getLong(1);
                  ((String[]) buf[1])[0] = rslt.getString(2, 40);
                  ((int[]) buf[2])[0] = rslt.getInt(3);
                  ((String[]) buf[3])[0] = rslt.getString(4, 40);
                  ((String[]) buf[4])[0] = rslt.getString(5, 254);
                  return;
               // Cursors 1 and 2 share one seven-column layout: token and permission name as 254
               // characters, application id as long, user and permission GUIDs as 40, repository
               // id as int and permission type as a single character.
               case 1 :
                  ((String[]) buf[0])[0] = rslt.getString(1, 254);
                  ((String[]) buf[1])[0] = rslt.getString(2, 254);
                  ((long[]) buf[2])[0] = rslt.getLong(3);
                  ((String[]) buf[3])[0] = rslt.getString(4, 40);
                  ((int[]) buf[4])[0] = rslt.getInt(5);
                  ((String[]) buf[5])[0] = rslt.getString(6, 1);
                  ((String[]) buf[6])[0] = rslt.getString(7, 40);
                  return;
               case 2 :
                  ((String[]) buf[0])[0] = rslt.getString(1, 254);
                  ((String[]) buf[1])[0] = rslt.getString(2, 254);
                  ((long[]) buf[2])[0] = rslt.getLong(3);
                  ((String[]) buf[3])[0] = rslt.getString(4, 40);
                  ((int[]) buf[4])[0] = rslt.getInt(5);
                  ((String[]) buf[5])[0] = rslt.getString(6, 1);
                  ((String[]) buf[6])[0] = rslt.getString(7, 40);
                  return;
      }
      }

      /// <summary>
      /// Names the data store these cursors are run against.
      /// </summary>
      public override string getDataStoreName( )
      {
         return "GAM";
      }

      void IDataStoreHelper.setParameters( int cursor ,
                                           IFieldSetter rslt ,
                                           Object[] parms )
      {
         // Passes the cursor number and parameter values unchanged to the base class.
         base.setParameters( cursor, rslt, parms) ;
      }

   }

}
