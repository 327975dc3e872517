/*
 * Runs a UserMemRole business component in the mode named by a string (Insert, Update, Delete,
 * Display or Clone) and returns a success flag along with the component's messages. The component,
 * the mode and the messages are passed by ref and copied back after executePrivate, so the caller
 * receives the loaded, saved or cloned component. An unsupported mode leaves the component
 * untouched, appends one message and returns false.
 */
using System;
using GeneXus.Application;
using GeneXus.Http;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	public class usermemrolebc : GXProcedure
	{
		public usermemrolebc( )
		{
			context = new GxContext();
			DataStoreUtil.LoadDataStores( context);
			IsMain = true;
			context.SetDefaultTheme("Modern", false);
		}

		public usermemrolebc( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( ref SdtUserMemRole aP0_UserMemRoleBC ,
							 ref string aP1_APIMode ,
							 ref GXBaseCollection<SdtMessages_Message> aP2_Messages ,
							 out bool aP3_Return )
		{
			this.AV12UserMemRoleBC = aP0_UserMemRoleBC;
			this.AV9APIMode = aP1_APIMode;
			this.AV11Messages = aP2_Messages;
			// Return starts false, so it stays false unless a supported mode sets it from the
			// component's result.
			this.AV8Return = false ;
			initialize();
			executePrivate();
			aP0_UserMemRoleBC=this.AV12UserMemRoleBC;
			aP1_APIMode=this.AV9APIMode;
			aP2_Messages=this.AV11Messages;
			aP3_Return=this.AV8Return;
		}

		public bool executeUdp( ref SdtUserMemRole aP0_UserMemRoleBC ,
								ref string aP1_APIMode ,
								ref GXBaseCollection<SdtMessages_Message> aP2_Messages )
		{
			execute(ref aP0_UserMemRoleBC, ref aP1_APIMode, ref aP2_Messages, out aP3_Return);
			return AV8Return ;
		}

		public void executeSubmit( ref SdtUserMemRole aP0_UserMemRoleBC ,
								   ref string aP1_APIMode ,
								   ref GXBaseCollection<SdtMessages_Message> aP2_Messages ,
								   out bool aP3_Return )
		{
			usermemrolebc objusermemrolebc;
			objusermemrolebc = new usermemrolebc();
			objusermemrolebc.AV12UserMemRoleBC = aP0_UserMemRoleBC;
			objusermemrolebc.AV9APIMode = aP1_APIMode;
			objusermemrolebc.AV11Messages = aP2_Messages;
			objusermemrolebc.AV8Return = false ;
			objusermemrolebc.context.SetSubmitInitialConfig(context);
			objusermemrolebc.initialize();
			Submit( executePrivateCatch,objusermemrolebc);
			aP0_UserMemRoleBC=this.AV12UserMemRoleBC;
			aP1_APIMode=this.AV9APIMode;
			aP2_Messages=this.AV11Messages;
			aP3_Return=this.AV8Return;
		}

		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((usermemrolebc)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw;
			}
		}

		void executePrivate( )
		{
			// Mode names are compared case-sensitively (trailing blanks aside), so "insert" falls
			// through to the unsupported branch.
			if ( StringUtil.StrCmp(AV9APIMode, "Insert") == 0 )
			{
				// Insert and Update run the same code; the mode string only selects this path, and
				// Save works on the component as the caller filled it.
				AV12UserMemRoleBC.Save();
				AV8Return = AV12UserMemRoleBC.Success();
				// In the supported modes the caller's message collection is replaced by the
				// component's, so any messages passed in are dropped; only the unsupported branch
				// appends to the caller's collection.
				AV11Messages = AV12UserMemRoleBC.GetMessages();
			}
			else if ( StringUtil.StrCmp(AV9APIMode, "Update") == 0 )
			{
				AV12UserMemRoleBC.Save();
				AV8Return = AV12UserMemRoleBC.Success();
				AV11Messages = AV12UserMemRoleBC.GetMessages();
			}
			else if ( StringUtil.StrCmp(AV9APIMode, "Delete") == 0 )
			{
				// Delete first loads the record by user GUID, repository id and role id, and
				// deletes only if that load succeeded; the success flag and messages then come
				// from whichever step ran last.
				AV12UserMemRoleBC.Load(AV12UserMemRoleBC.gxTpr_Userguid, AV12UserMemRoleBC.gxTpr_Repid, AV12UserMemRoleBC.gxTpr_Usermemroleroleid);
				if ( AV12UserMemRoleBC.Success() )
				{
					AV12UserMemRoleBC.Delete();
				}
				AV8Return = AV12UserMemRoleBC.Success();
				AV11Messages = AV12UserMemRoleBC.GetMessages();
			}
			else if ( StringUtil.StrCmp(AV9APIMode, "Display") == 0 )
			{
				// Display only loads the record; the loaded values reach the caller through the
				// ref component parameter.
				AV12UserMemRoleBC.Load(AV12UserMemRoleBC.gxTpr_Userguid, AV12UserMemRoleBC.gxTpr_Repid, AV12UserMemRoleBC.gxTpr_Usermemroleroleid);
				AV8Return = AV12UserMemRoleBC.Success();
				AV11Messages = AV12UserMemRoleBC.GetMessages();
			}
			else if ( StringUtil.StrCmp(AV9APIMode, "Clone") == 0 )
			{
				// Clone reloads the record by its three key values, sets role id to 0 and saves
				// it; for example, a membership with role id 7 is reloaded and then saved with
				// role id 0.
				GXt_SdtUserMemRole1 = AV12UserMemRoleBC;
				new usermemroleloader(context ).execute(  AV12UserMemRoleBC.gxTpr_Userguid,  AV12UserMemRoleBC.gxTpr_Repid,  AV12UserMemRoleBC.gxTpr_Usermemroleroleid, out  GXt_SdtUserMemRole1) ;
				AV12UserMemRoleBC = GXt_SdtUserMemRole1;
				AV12UserMemRoleBC.gxTpr_Usermemroleroleid = 0;
				AV12UserMemRoleBC.Save();
				AV8Return = AV12UserMemRoleBC.Success();
				AV11Messages = AV12UserMemRoleBC.GetMessages();
			}
			else
			{
				// An unknown or differently cased mode adds a message of type 1 with the localized
				// text "Action not supported." and returns false.
				AV8Return = false;
				AV10Message = new SdtMessages_Message(context);
				AV10Message.gxTpr_Type = 1;
				AV10Message.gxTpr_Description = context.GetMessage( "Action not supported.", "");
				AV11Messages.Add(AV10Message, 0);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			CloseOpenCursors();
			if ( IsMain )
			{
				context.CloseConnections();
			}
			ExitApp();
		}

		protected void CloseOpenCursors( )
		{
		}

		/// <summary>
		/// Only the clone temporary and the message object are created here; the component and
		/// messages passed in by the caller are kept.
		/// </summary>
		public override void initialize( )
		{
			GXt_SdtUserMemRole1 = new SdtUserMemRole(context);
			AV10Message = new SdtMessages_Message(context);
			context.Gx_err = 0;
		}

		private string AV9APIMode ;
		private bool AV8Return ;
		private SdtUserMemRole aP0_UserMemRoleBC ;
		private string aP1_APIMode ;
		private GXBaseCollection<SdtMessages_Message> aP2_Messages ;
		private bool aP3_Return ;
		private GXBaseCollection<SdtMessages_Message> AV11Messages ;
		private SdtMessages_Message AV10Message ;
		private SdtUserMemRole AV12UserMemRoleBC ;
		private SdtUserMemRole GXt_SdtUserMemRole1 ;
	}

}
