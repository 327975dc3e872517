/*
 * Writes one session-log row and commits it. execute keeps the repository, session and log input,
 * and initialize builds a provider with a single insert cursor. executePrivate binds five values
 * in the order of the INSERT's columns. The helper class holds that statement and its parameter
 * widths.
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
	/// Adds a row for the session to gam.[SessionLog] (repository, session token, type, JSON
	/// detail, now) and commits it.
	/// </summary>
	public class gamaddsessoinlog : GXProcedure
	{
		public gamaddsessoinlog( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtSessionSDT aP1_Session ,
							 SdtAddSessoinLogSDT aP2_AddSessoinLog )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9Session = aP1_Session;
			this.AV10AddSessoinLog = aP2_AddSessoinLog;
			initialize();
			executePrivate();
		}

		void executePrivate( )
		{
			/* Using cursor P00SL2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id, AV9Session.gxTpr_Token, AV10AddSessoinLog.gxTpr_Type, AV10AddSessoinLog.gxTpr_Detail, DateTimeUtil.Now( context)});
			// The row is committed at once, on the context passed in rather than on a clone.
			context.CommitDataStores("gamaddsessoinlog", pr_default);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			// The only buffer set is empty because the insert cursor returns no columns.
			pr_default = new DataStoreProvider(context, new gamaddsessoinlog__default(),
				new Object[][] {
					new Object[] {
					}
				}
			);
			context.Gx_err = 0;
		}

		private IDataStoreProvider pr_default ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtSessionSDT AV9Session ;
		private SdtAddSessoinLogSDT AV10AddSessoinLog ;
	}

	public class gamaddsessoinlog__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new UpdateCursor(def[0])
			};
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			if ( def == null )
			{
				Object[] prmP00SL2;
				// These widths bound what is stored: a fixed 120-character token, a 40-character
				// type, up to 4000 characters of detail, and a date with time.
				prmP00SL2 = new Object[] {
				new ParDef("@RepId",GXType.Int32,9,0) ,
				new ParDef("@SesToken",GXType.NChar,120,0) ,
				new ParDef("@SesLogType",GXType.NVarChar,40,0) ,
				new ParDef("@SesLogDetail",GXType.NVarChar,4000,0) ,
				new ParDef("@SesLogDate",GXType.DateTime,10,5)
				};
				def = new CursorDef[] {
					new CursorDef("P00SL2", "INSERT INTO gam.[SessionLog]([RepId], [SesToken], [SesLogType], [SesLogDetail], [SesLogDate]) VALUES(@RepId, @SesToken, @SesLogType, @SesLogDetail, @SesLogDate)", GxErrorMask.GX_NOMASK,prmP00SL2)
				};
			}
		}

		/// <summary>
		/// There is nothing to read, since the only cursor is an insert.
		/// </summary>
		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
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
