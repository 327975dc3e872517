/*
 * Resolves the role list for a user against a cached repository and returns it. An auto-registered
 * user gets the roles of the repository's anonymous user GUID, and any other user gets the roles
 * of its own GUID. Errors from each helper call are appended into one list. When that list is
 * empty and no roles came back, the repository's default roles are loaded instead. With the
 * repository's tracing level above zero, the inputs, result and errors are written as status
 * messages.
 */
using System;
using Microsoft.AspNetCore.Http;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class gamgetuserroles : GXProcedure
	{
		public override void initialize( )
		{
			// This replaces the roles collection that execute has just created, so the result
			// always starts empty.
			AV11Roles = new GXBaseCollection<SdtRoleSDT>(context, "RoleSDT", "");
			AV9Errors2 = new GXBaseCollection<SdtErrorSDT>(context, "ErrorSDT", "genexus.security");
			AV8Errors = new GXBaseCollection<SdtErrorSDT>(context, "ErrorSDT", "genexus.security");
			context.Gx_err = 0;
		}
		private void executePrivate()
		{
			if ( true )
			{
				if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
				{
					context.StatusMessage( "GAMTrace-==+++GAMGetUserRoles ====== START ---");
					context.StatusMessage( "GAMTrace-Parm1:" + AV12CacheRepository.gxTpr_Id.ToString());
					context.StatusMessage( "GAMTrace-Parm2:" + AV10User.gxTpr_Guid + "   IsAutoRegisteredUser:" + StringUtil.BoolToStr( AV10User.gxTpr_Isautoregistereduser));
				}
				// All auto-registered users share the roles stored under the repository's
				// anonymous GUID rather than their own.
				if ( AV10User.gxTpr_Isautoregistereduser )
				{
					// Roles come back through AV11Roles and this call's own errors through
					// AV9Errors2. gamconcaterrors then merges those errors into AV8Errors by
					// reference.
					new gamusergivenidgetroles(context ).execute(  AV12CacheRepository,  AV12CacheRepository.gxTpr_Anonymoususerguid,  true, out  AV11Roles, out  AV9Errors2) ;
					new gamconcaterrors(context ).execute(  ref AV8Errors, AV9Errors2) ;
				}
				else
				{
					new gamusergivenidgetroles(context ).execute(  AV12CacheRepository,  AV10User.gxTpr_Guid,  true, out  AV11Roles, out  AV9Errors2) ;
					new gamconcaterrors(context ).execute(  ref AV8Errors, AV9Errors2) ;
				}
				// Default roles are used only when the lookup returned nothing without error. Any
				// error leaves an empty role list as it is. Example: a user with no roles and no
				// errors gets the roles for gxTpr_Defaultroleid.
				if ( ( AV8Errors.Count == 0 ) && ( AV11Roles.Count == 0 ) )
				{
					if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
					{
						context.StatusMessage( "GAMTrace- Load Default Role.");
					}
					// This overwrites AV11Roles. Its errors are merged too, but execute returns
					// only the roles, so they surface only in the trace.
					new gamreturndefaultrepositoryroles(context ).execute(  AV12CacheRepository.gxTpr_Id,  AV12CacheRepository.gxTpr_Defaultroleid, out  AV11Roles, out  AV9Errors2) ;
					new gamconcaterrors(context ).execute(  ref AV8Errors, AV9Errors2) ;
				}
				if ( AV12CacheRepository.gxTpr_Enabletracing > 0 )
				{
					context.StatusMessage( "GAMTrace-&Roles:" + AV11Roles.ToJSonString(false));
					context.StatusMessage( "GAMTrace-&Errors..:" + AV8Errors.ToJSonString(false));
					context.StatusMessage( "GAMTrace-==++-GAMGetUserRoles ====== END ---");
				}
			}
			// cleanup is called at the end of the logic itself, so both the direct and the
			// submitted paths reach it.
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			// Only an instance built by the parameterless constructor closes connections; one
			// sharing a caller's context leaves them open.
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		public gamgetuserroles(IGxContext context)
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// Standalone constructor: it creates its own context, loads data stores and marks itself
		/// main so cleanup closes connections.
		/// </summary>
		public gamgetuserroles( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores(context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public void execute(  SdtCacheRepository aP0_CacheRepository ,
							  SdtUserSDT aP1_User ,
							  out GXBaseCollection<SdtRoleSDT> aP2_Roles )
		{
			this.AV12CacheRepository = aP0_CacheRepository;
			this.AV10User = aP1_User;
			this.AV11Roles = new GXBaseCollection<SdtRoleSDT>( context, "RoleSDT", "") ;
			initialize();
			executePrivate();
			aP2_Roles=this.AV11Roles;
		}

		/// <summary>
		/// Returns the roles instead of using an out parameter; the out target here is a private
		/// field.
		/// </summary>
		public GXBaseCollection<SdtRoleSDT> executeUdp( SdtCacheRepository aP0_CacheRepository ,
														SdtUserSDT aP1_User )
		{
			execute(aP0_CacheRepository, aP1_User, out aP2_Roles);
			return AV11Roles ;
		}

		/// <summary>
		/// Runs the logic on a new standalone instance through Submit, after copying the caller's
		/// context configuration onto it.
		/// </summary>
		public void executeSubmit( SdtCacheRepository aP0_CacheRepository ,
								   SdtUserSDT aP1_User ,
								   out GXBaseCollection<SdtRoleSDT> aP2_Roles )
		{
			gamgetuserroles objgamgetuserroles;
			objgamgetuserroles = new gamgetuserroles();
			objgamgetuserroles.AV12CacheRepository = aP0_CacheRepository;
			objgamgetuserroles.AV10User = aP1_User;
			objgamgetuserroles.AV11Roles = new GXBaseCollection<SdtRoleSDT>( context, "RoleSDT", "") ;
			objgamgetuserroles.context.SetSubmitInitialConfig(context);
			objgamgetuserroles.initialize();
			Submit( executePrivateCatch,objgamgetuserroles);
			aP2_Roles=this.AV11Roles;
		}

		/// <summary>
		/// Logs any exception from a submitted run to the event log and rethrows it, so the failure
		/// is recorded before it propagates.
		/// </summary>
		private void executePrivateCatch( Object stateInfo )
		{
			try
			{
				((gamgetuserroles)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		private GXBaseCollection<SdtRoleSDT> aP2_Roles ;
		private GXBaseCollection<SdtErrorSDT> AV9Errors2 ;
		private GXBaseCollection<SdtErrorSDT> AV8Errors ;
		private GXBaseCollection<SdtRoleSDT> AV11Roles ;
		private SdtUserSDT AV10User ;
		private SdtCacheRepository AV12CacheRepository ;
	}
}
