/*
 * Works on a user object in place, according to a mode. Only "Display" does anything: it runs a
 * TOP 1 query on gam.[User] keyed by the trimmed GUID and copies every column back onto the same
 * SdtUserSDT, so the caller sees the result through its own reference. Any other mode leaves the
 * user untouched and returns an empty error list. The helper defines the query, its GUID parameter
 * and the column reads that fill the thirteen buffers registered by initialize.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Security.API;
using GeneXus.Utils;
namespace GeneXus.Programs.genexussecuritycommon
{
	/// <summary>
	/// User API. Mode "Display" loads the user whose GUID is set in the passed user into that same
	/// object; an unknown GUID leaves it as it was and gives error 20.
	/// </summary>
	public class userapi : GXProcedure
	{
		/// <summary>
		/// The only constructor shares the caller's context; cleanup here only calls ExitApp and
		/// closes no connections.
		/// </summary>
		public userapi( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( string aP0_Mode ,
							 SdtUserSDT aP1_User ,
							 out GXBaseCollection<SdtErrorSDT> aP2_Errors )
		{
			this.AV8Mode = aP0_Mode;
			this.AV9User = aP1_User;
			initialize();
			executePrivate();
			aP2_Errors=this.AV10Errors;
		}

		void executePrivate( )
		{
			// A mode other than "Display" skips the whole block, so the call returns with no error
			// and the user unchanged.
			if ( StringUtil.StrCmp(AV8Mode, "Display") == 0 )
			{
				/* Using cursor P00UA2 */
				pr_default.execute(0, new Object[] {StringUtil.Trim( AV9User.gxTpr_Guid)});
				// 101 is the no-row status; any other status means the single row is in the
				// buffers.
				if ( pr_default.getStatus(0) != 101 )
				{
					// Text values are trimmed as they are copied, so padding from fixed-length
					// reads such as the 40-character GUID does not reach the object.
					AV9User.gxTpr_Guid = StringUtil.Trim( P00UA2_A286UserGUID[0]);
					AV9User.gxTpr_Name = StringUtil.Trim( P00UA2_A287UserName[0]);
					AV9User.gxTpr_Login = StringUtil.Trim( P00UA2_A288UserLogin[0]);
					AV9User.gxTpr_Namespace = StringUtil.Trim( P00UA2_A289UserNamespace[0]);
					AV9User.gxTpr_Authenticationtypename = StringUtil.Trim( P00UA2_A290UserAutTypeName[0]);
					AV9User.gxTpr_Email = StringUtil.Trim( P00UA2_A291UserEmail[0]);
					AV9User.gxTpr_Firstname = StringUtil.Trim( P00UA2_A292UserFirstName[0]);
					AV9User.gxTpr_Lastname = StringUtil.Trim( P00UA2_A293UserLastName[0]);
					// Birthday and the two flags are copied as read, with no trimming.
					AV9User.gxTpr_Birthday = P00UA2_A294UserBirthday[0];
					AV9User.gxTpr_Gender = StringUtil.Trim( P00UA2_A295UserGender[0]);
					AV9User.gxTpr_Externalid = StringUtil.Trim( P00UA2_A296UserExternalId[0]);
					AV9User.gxTpr_Isautoregistereduser = P00UA2_A297UserIsAutoRegistered[0];
					AV9User.gxTpr_Enabletwofactorauthentication = P00UA2_A298UserEnableTwoFactor[0];
				}
				else
				{
					// The user object keeps whatever values the caller set; only this error shows
					// that nothing was loaded.
					AV11Error = new SdtErrorSDT(context);
					AV11Error.gxTpr_Code = 20;
					AV11Error.gxTpr_Message = gxdomaingamerrormessages.getDescription( context, AV11Error.gxTpr_Code);
					AV10Errors.Add(AV11Error, 0);
				}
				// Closed in both branches, but only when the Display cursor was opened.
				pr_default.close(0);
			}
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// A new error collection on each call, so errors from an earlier run are never
			// returned.
			AV10Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV11Error = new SdtErrorSDT(context);
			P00UA2_A286UserGUID = new string[] {""} ;
			P00UA2_A287UserName = new string[] {""} ;
			P00UA2_A288UserLogin = new string[] {""} ;
			P00UA2_A289UserNamespace = new string[] {""} ;
			P00UA2_A290UserAutTypeName = new string[] {""} ;
			P00UA2_A291UserEmail = new string[] {""} ;
			P00UA2_A292UserFirstName = new string[] {""} ;
			P00UA2_A293UserLastName = new string[] {""} ;
			P00UA2_A294UserBirthday = new DateTime[] {DateTime.MinValue} ;
			P00UA2_A295UserGender = new string[] {""} ;
			P00UA2_A296UserExternalId = new string[] {""} ;
			P00UA2_A297UserIsAutoRegistered = new bool[1] ;
			P00UA2_A298UserEnableTwoFactor = new bool[1] ;
			// These arrays follow the buf indices in getResults, from the GUID at 0 to the
			// two-factor flag at 12. An array out of place would receive another column's value.
			pr_default = new DataStoreProvider(context, new userapi__default(),
				new Object[][] {
					new Object[] {
					P00UA2_A286UserGUID, P00UA2_A287UserName, P00UA2_A288UserLogin, P00UA2_A289UserNamespace, P00UA2_A290UserAutTypeName, P00UA2_A291UserEmail, P00UA2_A292UserFirstName, P00UA2_A293UserLastName, P00UA2_A294UserBirthday, P00UA2_A295UserGender,
					P00UA2_A296UserExternalId, P00UA2_A297UserIsAutoRegistered, P00UA2_A298UserEnableTwoFactor
					}
				}
			);
			pr_gam = new DataStoreProvider(context, new user_bc__gam(), new Object[][] {});
			context.Gx_err = 0;
		}

		private string AV8Mode ;
		private IDataStoreProvider pr_default ;
		private IDataStoreProvider pr_gam ;
		private string[] P00UA2_A286UserGUID ;
		private string[] P00UA2_A287UserName ;
		private string[] P00UA2_A288UserLogin ;
		private string[] P00UA2_A289UserNamespace ;
		private string[] P00UA2_A290UserAutTypeName ;
		private string[] P00UA2_A291UserEmail ;
		private string[] P00UA2_A292UserFirstName ;
		private string[] P00UA2_A293UserLastName ;
		private DateTime[] P00UA2_A294UserBirthday ;
		private string[] P00UA2_A295UserGender ;
		private string[] P00UA2_A296UserExternalId ;
		private bool[] P00UA2_A297UserIsAutoRegistered ;
		private bool[] P00UA2_A298UserEnableTwoFactor ;
		private SdtUserSDT AV9User ;
		private SdtErrorSDT AV11Error ;
		private GXBaseCollection<SdtErrorSDT> AV10Errors ;
	}

	public class userapi__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
		  };
		}

		/// <summary>
		/// Static, so the definition is built on the first getCursors call and shared by all helper
		/// instances.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00UA2;
				prmP00UA2 = new Object[] {
				new ParDef("@AV9User__Guid",GXType.NChar,40,0)
				};
				// WITH (NOLOCK) reads without shared locks, so uncommitted changes from other
				// transactions can be seen.
				def = new CursorDef[] {
					new CursorDef("P00UA2", "SELECT TOP 1 [UserGUID], [UserName], [UserLogin], [UserNamespace], [UserAutTypeName], [UserEmail], [UserFirstName], [UserLastName], [UserBirthday], [UserGender], [UserExternalId], [UserIsAutoRegistered], [UserEnableTwoFactor] FROM gam.[User] WITH (NOLOCK) WHERE [UserGUID] = @AV9User__Guid ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00UA2,1, GxCacheFrequency.OFF,false,true )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Column positions are 1-based and follow the SELECT list. The GUID is read as 40
				// characters, gender as one, birthday as a date-time and the last two as booleans.
				case 0 :
					((string[]) buf[0])[0] = rslt.getString(1, 40);
					((string[]) buf[1])[0] = rslt.getVarchar(2);
					((string[]) buf[2])[0] = rslt.getVarchar(3);
					((string[]) buf[3])[0] = rslt.getVarchar(4);
					((string[]) buf[4])[0] = rslt.getVarchar(5);
					((string[]) buf[5])[0] = rslt.getVarchar(6);
					((string[]) buf[6])[0] = rslt.getVarchar(7);
					((string[]) buf[7])[0] = rslt.getVarchar(8);
					((DateTime[]) buf[8])[0] = rslt.getGXDateTime(9);
					((string[]) buf[9])[0] = rslt.getString(10, 1);
					((string[]) buf[10])[0] = rslt.getVarchar(11);
					((bool[]) buf[11])[0] = rslt.getBool(12);
					((bool[]) buf[12])[0] = rslt.getBool(13);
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
			base.setParameters(cursor, rslt, parms);
		}
	}

}
