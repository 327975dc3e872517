/*
 * Keeps one user-repository-role row in step with an in-memory key. A DataStoreProvider over
 * usermemrole_bc__default runs three cursors by index, 0 select, 1 insert and 2 delete, each
 * passed the user GUID, repository id and role id in that order. The select writes its single
 * column into the P00UM2_A286UserGUID array that the constructor registers with the provider, and
 * Load copies the value from there. isLoaded and loadedKey remember the last key read or written,
 * so Save can tell an unchanged loaded row from a new one.
 */
using System;
using GeneXus.Application;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Business component of a user's role membership in a repository (gam.[UserMemRole], key
	/// user GUID, repository id, role id). Load reads a membership; Save inserts a new one, or,
	/// when the loaded membership keeps its key, has nothing to update (the row holds only its
	/// key); Delete removes it. Each write is committed, and a refused one rolled back. Success is
	/// false when the last action added an error message (type 1) to GetMessages.
	/// </summary>
	public class SdtUserMemRole : GxUserType
	{
		public SdtUserMemRole( IGxContext context ) : base(context)
		{
			// Every public action clears this list first, so Success and GetMessages describe only
			// the latest call.
			messages = new GXBaseCollection<SdtMessages_Message>( context, "Message", "GeneXus");
			// A one-slot buffer shared with the provider: getResults writes the selected GUID into
			// element 0 of this same array.
			P00UM2_A286UserGUID = new string[] {""} ;
			// The outer array has one entry per cursor, in the order of def; only cursor 0 returns
			// data, so only its entry lists a buffer.
			pr_default = new DataStoreProvider(context, new usermemrole_bc__default(),
				new Object[][] {
					new Object[] {
					P00UM2_A286UserGUID
					}
					, new Object[] {
					}
					, new Object[] {
					}
				}
			);
			pr_gam = new DataStoreProvider(context, new usermemrole_bc__gam(), new Object[][] {});
		}

		public string gxTpr_Userguid { get; set; } = "";
		public int gxTpr_Repid { get; set; }
		public long gxTpr_Usermemroleroleid { get; set; }

		public void Load( string Userguid ,
						  int Repid ,
						  long Usermemroleroleid )
		{
			messages.Clear();
			isLoaded = false;
			/* Using cursor P00UM2 */
			pr_default.execute(0, new Object[] {StringUtil.Trim( Userguid), Repid, Usermemroleroleid});
			// Any status other than 101 is taken as a found row: the GUID comes from the buffer,
			// trimmed, and the other two key parts come from the arguments.
			if ( pr_default.getStatus(0) != 101 )
			{
				gxTpr_Userguid = StringUtil.Trim( P00UM2_A286UserGUID[0]);
				gxTpr_Repid = Repid;
				gxTpr_Usermemroleroleid = Usermemroleroleid;
				isLoaded = true;
				// Recording the key lets a later Save with the same key return without touching
				// the database; for example, a row read with GUID "a", repository 3 and role 7
				// stores "a|3|7".
				loadedKey = Key();
			}
			else
			{
				AddError("The user's role membership was not found.");
			}
			// Reached on both branches, so cursor 0 is closed whether or not a row was found.
			pr_default.close(0);
		}

		public void Save( )
		{
			messages.Clear();
			// An unchanged key after a load or save means the row already exists as it stands, and
			// since it holds only its key there is nothing to update. Changing any key part makes
			// Save insert a row under the new key and leaves the old row in place.
			if ( isLoaded && ( StringUtil.StrCmp(loadedKey, Key()) == 0 ) )
			{
				return;
			}
			/* Using cursor P00UM3 */
			pr_default.execute(1, new Object[] {StringUtil.Trim( gxTpr_Userguid), gxTpr_Repid, gxTpr_Usermemroleroleid});
			// Status 1 from the insert is handled as a duplicate: the error is recorded, the
			// pending work is rolled back, and isLoaded and loadedKey keep their previous values.
			if ( pr_default.getStatus(1) == 1 )
			{
				AddError("The user's role membership already exists.");
				context.RollbackDataStores("usermemrole_bc", pr_default);
				return;
			}
			// Only a successful insert is committed, and the new key then becomes the loaded one.
			context.CommitDataStores("usermemrole_bc", pr_default);
			isLoaded = true;
			loadedKey = Key();
		}

		public void Delete( )
		{
			messages.Clear();
			/* Using cursor P00UM4 */
			pr_default.execute(2, new Object[] {StringUtil.Trim( gxTpr_Userguid), gxTpr_Repid, gxTpr_Usermemroleroleid});
			// A status of 101 from the delete is treated as no matching row.
			if ( pr_default.getStatus(2) == 101 )
			{
				AddError("The user's role membership was not found.");
				context.RollbackDataStores("usermemrole_bc", pr_default);
				return;
			}
			context.CommitDataStores("usermemrole_bc", pr_default);
			// Clearing isLoaded makes the next Save insert the current key again, even though it
			// still equals loadedKey.
			isLoaded = false;
		}

		public bool Success( )
		{
			// Any message of type 1 makes the result false; an empty list, as after an action that
			// added no error, gives true.
			foreach ( SdtMessages_Message message in messages )
			{
				if ( message.gxTpr_Type == 1 )
				{
					return false;
				}
			}
			return true;
		}

		public GXBaseCollection<SdtMessages_Message> GetMessages( )
		{
			return messages;
		}

		/// <summary>
		/// Joins the user GUID, repository id and role id with "|"; trimming the GUID makes "a" and
		/// "a " compare equal.
		/// </summary>
		string Key( )
		{
			return StringUtil.Trim( gxTpr_Userguid)+"|"+gxTpr_Repid.ToString()+"|"+gxTpr_Usermemroleroleid.ToString();
		}

		void AddError( string text )
		{
			SdtMessages_Message message = new SdtMessages_Message(context);
			message.gxTpr_Type = 1;
			// The text goes through context.GetMessage before it is stored, so the description is
			// whatever that lookup returns for it.
			message.gxTpr_Description = context.GetMessage( text, "");
			messages.Add(message, 0);
		}

		private bool isLoaded ;
		private string loadedKey = "" ;
		private string[] P00UM2_A286UserGUID ;
		private IDataStoreProvider pr_default ;
		private IDataStoreProvider pr_gam ;
		private GXBaseCollection<SdtMessages_Message> messages ;
	}

	public class usermemrole_bc__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new UpdateCursor(def[1])
			,new UpdateCursor(def[2])
			};
		}

		/// <summary>
		/// Static, so the definitions built by the first call are shared by every helper instance
		/// after it.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// Builds the three definitions once; all three reuse one parameter list, so each
			// cursor must be given its arguments in the same order.
			if ( def == null )
			{
				Object[] prmP00UM2;
				prmP00UM2 = new Object[] {
				new ParDef("@UserGUID",GXType.NChar,40,0) ,
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@RoleId",GXType.Int64,12,0)
				};
				def = new CursorDef[] {
					new CursorDef("P00UM2", "SELECT TOP 1 [UserGUID] FROM gam.[UserMemRole] WITH (NOLOCK) WHERE [UserGUID] = @UserGUID and [RepId] = @RepId and [RoleId] = @RoleId ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00UM2,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00UM3", "INSERT INTO gam.[UserMemRole]([UserGUID], [RepId], [RoleId]) VALUES(@UserGUID, @RepId, @RoleId)", GxErrorMask.GX_NOMASK,prmP00UM2)
					,new CursorDef("P00UM4", "DELETE FROM gam.[UserMemRole] WHERE [UserGUID] = @UserGUID and [RepId] = @RepId and [RoleId] = @RoleId", GxErrorMask.GX_NOMASK,prmP00UM2)
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Only the select returns a column: the 40-character GUID goes into slot 0 of the
				// buffer array registered by SdtUserMemRole.
				case 0 :
					((string[]) buf[0])[0] = rslt.getString(1, 40);
					return;
			}
		}

		public override string getDataStoreName( )
		{
			return "GAM";
		}

		void IDataStoreHelper.setParameters( int cursor ,
											 IFieldSetter rslt ,
											 Object[] parms )
		{
			// Binds parameters through the base implementation, using the parameter definitions of
			// the chosen cursor.
			base.setParameters(cursor, rslt, parms);
		}
	}

}
