/*
 * Finds, in the cached repository's authentication list, the first entry whose name matches the
 * given name, and returns a generic authentication-type object carrying that entry's type. For a
 * "Saml20" entry the object also carries a logout URL built from the entry's local site URL, and
 * the entry's single-logout endpoint. A blank name gives a new empty object, and no match gives
 * the object as initialize created it. The submit path runs executePrivate on a separate instance
 * through Submit.
 */
using GeneXus.Application;
using GeneXus.Utils;
using GeneXus.Web;
using GeneXus.Http.Client;
using GeneXus.Preferences.Gam;
using GeneXus.Procedure;
using System;
using GeneXus.XML;
using System.Xml.Serialization;
using GeneXus.Encryption;
using GeneXus.Mail;
using GeneXus.Mail.Auth;
using GeneXus.Cryptography;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Metadata;
using GeneXus.Diagnostics;
namespace GeneXus.Security.API
{
   public class gamgetauthtypelogouturlgivenauthtypename : GeneXus.Procedure.GXProcedure
   {
      /// <summary>
      /// Out target used only by executeUdp, which returns AV9AutType instead.
      /// </summary>
      private SdtAuthenticationTypeGenericSDT aP2_AutType ;
      private string AV8UserAutTypeName ;
      private SdtAuthenticationTypeGenericSDT AV9AutType ;
      /// <summary>
      /// The 1-based position in the authentication collection while scanning it.
      /// </summary>
      private int AV15GXV1 ;
      private SdtCacheRepository AV11CacheRepository ;
      private SdtCacheRepository_Authentication AV12AuthenticationType ;

      public gamgetauthtypelogouturlgivenauthtypename( )
      {
         context = new GxContext();
         DataStoreUtil.LoadDataStores( context);
         IsMain = true ;
         context.SetDefaultTheme("Modern", false);
      }

      public gamgetauthtypelogouturlgivenauthtypename( IGxContext context )
      {
         this.context = context;
         IsMain = false ;
      }

      public void execute( SdtCacheRepository aP0_CacheRepository ,
                           string aP1_UserAutTypeName ,
                           out SdtAuthenticationTypeGenericSDT aP2_AutType )
      {
         this.AV11CacheRepository = aP0_CacheRepository;
         this.AV8UserAutTypeName = aP1_UserAutTypeName;
         // Initialize replaces this object right after. The result is therefore the object
         // initialize builds, or the one made for a blank name.
         this.AV9AutType = new SdtAuthenticationTypeGenericSDT(context) ;
         initialize();
         executePrivate();
         aP2_AutType=this.AV9AutType;
      }

      public SdtAuthenticationTypeGenericSDT executeUdp( SdtCacheRepository aP0_CacheRepository ,
                                                         string aP1_UserAutTypeName )
      {
         execute(aP0_CacheRepository, aP1_UserAutTypeName, out aP2_AutType);
         return AV9AutType ;
      }

      public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
                                 string aP1_UserAutTypeName ,
                                 out SdtAuthenticationTypeGenericSDT aP2_AutType )
      {
         gamgetauthtypelogouturlgivenauthtypename objgamgetauthtypelogouturlgivenauthtypename;
         objgamgetauthtypelogouturlgivenauthtypename = new gamgetauthtypelogouturlgivenauthtypename();
         objgamgetauthtypelogouturlgivenauthtypename.AV11CacheRepository = aP0_CacheRepository;
         objgamgetauthtypelogouturlgivenauthtypename.AV8UserAutTypeName = aP1_UserAutTypeName;
         objgamgetauthtypelogouturlgivenauthtypename.AV9AutType = new SdtAuthenticationTypeGenericSDT(context) ;
         objgamgetauthtypelogouturlgivenauthtypename.context.SetSubmitInitialConfig(context);
         objgamgetauthtypelogouturlgivenauthtypename.initialize();
         Submit( executePrivateCatch,objgamgetauthtypelogouturlgivenauthtypename);
         aP2_AutType=this.AV9AutType;
      }

      private void executePrivateCatch( object stateInfo )
      {
         try
         {
            ((gamgetauthtypelogouturlgivenauthtypename)stateInfo).executePrivate();
         }
         catch ( Exception e )
         {
             // Logs the failure to the event log and rethrows it.
             GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
            throw;
         }
      }

      void executePrivate( )
      {
         // RTrim makes an all-blank name count as empty. The object made in that case uses the
         // parameterless constructor, with no context.
         if ( String.IsNullOrEmpty(StringUtil.RTrim( AV8UserAutTypeName)) )
         {
            AV9AutType = new SdtAuthenticationTypeGenericSDT();
         }
         else
         {
            AV15GXV1 = 1;
            // Item is 1-based, hence the count runs from 1 to Count inclusive.
            while ( AV15GXV1 <= AV11CacheRepository.gxTpr_Authentications.Count )
            {
               AV12AuthenticationType = AV11CacheRepository.gxTpr_Authentications.Item(AV15GXV1);
               // The input is trimmed and lower-cased but the stored name is not. A stored name
               // with capitals or leading spaces never matches, so "  Local " finds an entry only if it
               // is stored as "local" (trailing blanks aside).
               if ( StringUtil.StrCmp(AV12AuthenticationType.gxTpr_Name, StringUtil.Trim( StringUtil.Lower( AV8UserAutTypeName))) == 0 )
               {
                  AV9AutType.gxTpr_Type = AV12AuthenticationType.gxTpr_Type;
                  // Entries of any other type set only the type, and the logout fields keep the
                  // values initialize gave them.
                  if ( StringUtil.StrCmp(AV9AutType.gxTpr_Type, "Saml20") == 0 )
                  {
                     // For a local site URL X, the logout URL becomes "X/saml/gam/signout".
                     AV9AutType.gxTpr_Logouturl = AV12AuthenticationType.gxTpr_Saml.gxTpr_Localsiteurl + "/saml/gam/signout";
                     AV9AutType.gxTpr_Logoutendpoint = AV12AuthenticationType.gxTpr_Saml.gxTpr_Singlelogoutendpoint;
                  }
                  // The first match wins, and later entries with the same name are never examined.
                  break;
               }
               AV15GXV1 = AV15GXV1+1;
            }
         }
         cleanup();
      }

      public override void cleanup( )
      {
         CloseOpenCursors();
         // Only a standalone instance closes its connections; a shared context stays open for the
         // caller.
         if ( IsMain )
         {
            context.CloseConnections();
         }
         ExitApp();
      }

      protected void CloseOpenCursors( )
      {
      }

      public override void initialize( )
      {
         // A fresh result object per run, so a reused instance returns nothing left over from an
         // earlier lookup.
         AV9AutType = new SdtAuthenticationTypeGenericSDT(context);
         AV12AuthenticationType = new SdtCacheRepository_Authentication(context);
         context.Gx_err = 0;
      }

   }
}
