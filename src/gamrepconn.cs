/*
 * Registers a connection name for a repository and fills the client connection from it. execute
 * copies the inputs into fields. initialize builds the error list and the data store provider,
 * whose cursor buffers are the arrays that getResults fills. executePrivate then looks the name up
 * with cursor 0, inserts it with cursor 1 when it is missing, and commits. gamrepconn__default
 * holds the SQL and parameter layout of both cursors, and their order in getCursors is the index
 * passed to pr_default.execute. On either error the client connection's fields are left as they
 * were and the errors come back through aP3_Errors.
 */
using System;
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Builds the client connection from a server connection of the repository: its name and the
	/// repository GUID. The connection is registered in gam.[RepositoryConnection] when it is not
	/// there yet, and committed. A blank name gives error 3; a name registered for another
	/// repository gives error 2.
	/// </summary>
	public class gamrepconn : GXProcedure
	{
		public gamrepconn( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		/// <summary>
		/// The ref client connection is filled in place and never reassigned, and aP3_Errors always
		/// receives the list built in initialize, so it is never null.
		/// </summary>
		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtCacheConnectionSrv aP1_CacheConnectionSrv ,
							 ref SdtCacheConnectionCli aP2_CacheConnectionCli ,
							 out GXBaseCollection<SdtErrorSDT> aP3_Errors )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9CacheConnectionSrv = aP1_CacheConnectionSrv;
			this.AV10CacheConnectionCli = aP2_CacheConnectionCli;
			// initialize must run before executePrivate because it creates the error list that
			// AddError appends to and the provider the cursors run on.
			initialize();
			executePrivate();
			aP2_CacheConnectionCli=this.AV10CacheConnectionCli;
			aP3_Errors=this.AV11Errors;
		}

		void executePrivate( )
		{
			// The name is trimmed before the length test and stored trimmed, so " a " and "a" are
			// the same connection. An all-blank name gives length 0 and error 3 with no database
			// access.
			AV13ConName = StringUtil.Trim( AV9CacheConnectionSrv.gxTpr_Name);
			if ( StringUtil.Len( AV13ConName) == 0 )
			{
				AddError( 3, "");
				cleanup();
				return;
			}
			/* Using cursor P00RC2 */
			pr_default.execute(0, new Object[] {AV13ConName});
			// Status 101 takes the insert branch. Otherwise the RepId that getResults wrote into
			// P00RC2_A1RepId[0] decides the outcome.
			if ( pr_default.getStatus(0) == 101 )
			{
				// The lookup cursor is closed before the insert runs on the same provider.
				pr_default.close(0);
				/* Using cursor P00RC3 */
				pr_default.execute(1, new Object[] {AV13ConName, AV8CacheRepository.gxTpr_Id});
				pr_default.close(1);
				// Marks the RepositoryConnection table as changed in the provider's smart cache.
				pr_default.SmartCacheProvider.SetUpdated("RepositoryConnection") ;
			}
			else
			{
				pr_default.close(0);
				// A name already held by the same repository id falls through to the success path
				// without a second insert. Only a different id is an error, and the repository
				// GUID is its message parameter.
				if ( P00RC2_A1RepId[0] != AV8CacheRepository.gxTpr_Id )
				{
					AddError( 2, AV8CacheRepository.gxTpr_Guid);
					cleanup();
					return;
				}
			}
			AV10CacheConnectionCli.gxTpr_Name = AV13ConName;
			AV10CacheConnectionCli.gxTpr_Repository = StringUtil.Trim( AV8CacheRepository.gxTpr_Guid);
			// The commit is reached only on the success path; both error returns skip it.
			context.CommitDataStores("gamrepconn",pr_default);
			cleanup();
		}

		void AddError( short code ,
					   string parm )
		{
			// Each call adds a new ErrorSDT. Its message is the domain description for the code,
			// with parm in the first format slot and the other eight slots empty.
			AV12Error = new SdtErrorSDT(context);
			AV12Error.gxTpr_Code = code;
			AV12Error.gxTpr_Message = StringUtil.Format( GeneXus.Programs.genexussecuritycommon.gxdomaingamerrormessages.getDescription( context, AV12Error.gxTpr_Code), parm, "", "", "", "", "", "", "", "");
			AV11Errors.Add(AV12Error, 0);
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV11Errors = new GXBaseCollection<SdtErrorSDT>( context, "ErrorSDT", "genexus.security");
			AV13ConName = "";
			P00RC2_A1RepId = new int[1] ;
			// Each inner array lists the output buffers of the cursor at the same index:
			// P00RC2_A1RepId for the SELECT and none for the INSERT.
			pr_default = new DataStoreProvider(context, new gamrepconn__default(),
				new Object[][] {
					new Object[] {
					P00RC2_A1RepId
					}
					, new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV13ConName ;
		private IDataStoreProvider pr_default ;
		private int[] P00RC2_A1RepId ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtCacheConnectionSrv AV9CacheConnectionSrv ;
		private SdtCacheConnectionCli AV10CacheConnectionCli ;
		private GXBaseCollection<SdtErrorSDT> AV11Errors ;
		private SdtErrorSDT AV12Error ;
	}

	public class gamrepconn__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			,new UpdateCursor(def[1])
		  };
		}

		/// <summary>
		/// def is static and built on first use, so every instance shares the same cursor
		/// definitions.
		/// </summary>
		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00RC2;
				prmP00RC2 = new Object[] {
				new ParDef("@AV13ConName",GXType.NVarChar,254,0)
				};
				Object[] prmP00RC3;
				prmP00RC3 = new Object[] {
				new ParDef("@ConName",GXType.NVarChar,254,0) ,
				new ParDef("@RepId",GXType.Int32,9,0)
				};
				// Index 0 reads at most one RepId for the name with a NOLOCK hint, and index 1
				// inserts the name with the repository id. The parameter order matches the object
				// arrays built in executePrivate.
				def = new CursorDef[] {
					new CursorDef("P00RC2", "SELECT TOP 1 [RepId] FROM gam.[RepositoryConnection] WITH (NOLOCK) WHERE [ConName] = @AV13ConName ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00RC2,1, GxCacheFrequency.OFF,false,true )
					,new CursorDef("P00RC3", "INSERT INTO gam.[RepositoryConnection]([ConName], [RepId]) VALUES(@ConName, @RepId)", GxErrorMask.GX_NOMASK, prmP00RC3)
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Copies column 1, RepId, into the first buffer registered for cursor 0. Cursor 1
				// is an insert and returns nothing.
				case 0 :
					((int[]) buf[0])[0] = rslt.getInt(1);
					return;
			}
		}

		public override string getDataStoreName( )
		{
			// Both cursors run on the data store named GAM.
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
