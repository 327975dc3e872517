/*
 * Hands out the next number of a named counter and stores it, for the key given to execute.
 * "Repository" uses the LastRepId row of the SysPar parameter table, while "SecurityPolicy",
 * "Role", "AppType" and "Application" use a RepositoryNum row for the given repository id. Each
 * branch reads the current row, adds one and writes the new value back; when no row is found, it
 * inserts one that starts at 1. execute, executeUdp and executeSubmit fill the same fields and
 * then reach executePrivate, which commits the default data store and calls cleanup. The
 * pr_default provider built in initialize holds a result buffer for each read cursor, and
 * executePrivate reads rows out of those buffers by cursor number.
 */
using GeneXus.Application;
using GeneXus.Data;
using GeneXus.Data.NTier;
using GeneXus.Data.NTier.ADO;
using GeneXus.Procedure;
using GeneXus.Utils;
using System;
namespace GeneXus.Security.API
{
	public class gamreturnidentificator : GXProcedure
	{
		/// <summary>
		/// Standalone entry: builds its own context, loads the data stores and sets IsMain, so
		/// cleanup closes the connections it opened.
		/// </summary>
		public gamreturnidentificator( )
		{
			DisconnectAtCleanup = true;
			context = new GxContext( );
			DataStoreUtil.LoadDataStores( context);
			context.SetDefaultTheme("Modern");
			IsMain = true;
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
		}

		/// <summary>
		/// Entry for calls from other procedures: works on a clone of the caller's context and
		/// leaves IsMain false, so cleanup leaves the connections open.
		/// </summary>
		public gamreturnidentificator( IGxContext context )
		{
			DisconnectAtCleanup = true;
			context = context.UtlClone();
			this.context = context;
			IsMain = false;
			dsGAM = context.GetDataStore("GAM");
			dsDefault = context.GetDataStore("Gam");
		}

		/// <summary>
		/// aP2_Now goes in and comes out: DateTime.MinValue asks executePrivate to fill in the
		/// current time, and the value used is handed back. aP3_Id receives the new number, or 0
		/// when the key matches none of the five branches.
		/// </summary>
		public void execute( int aP0_RepId ,
							 string aP1_GAMIdentificatorKey ,
							 ref DateTime aP2_Now ,
							out long aP3_Id )
		{
			this.AV8RepId = aP0_RepId;
			this.AV9GAMIdentificatorKey = aP1_GAMIdentificatorKey;
			this.AV12Now = aP2_Now;
			this.AV10Id = 0 ;
			// initialize must run before executePrivate, because it creates pr_default and the
			// cursor buffers that executePrivate reads.
			initialize();
			executePrivate();
			aP2_Now=this.AV12Now;
			aP3_Id=this.AV10Id;
		}

		/// <summary>
		/// Does the same as execute but returns the number instead of passing it out.
		/// </summary>
		public long executeUdp( int aP0_RepId ,
								string aP1_GAMIdentificatorKey ,
								ref DateTime aP2_Now )
		{
			execute(aP0_RepId, aP1_GAMIdentificatorKey, ref aP2_Now, out aP3_Id);
			return AV10Id ;
		}

		/// <summary>
		/// Runs the work on a separate instance whose context is seeded from this one by
		/// SetSubmitInitialConfig, and hands that instance to Submit with executePrivateCatch as
		/// the callback.
		/// </summary>
		public void executeSubmit( int aP0_RepId ,
								   string aP1_GAMIdentificatorKey ,
								   ref DateTime aP2_Now ,
								  out long aP3_Id )
		{
			gamreturnidentificator objgamreturnidentificator;
			objgamreturnidentificator = new gamreturnidentificator();
			objgamreturnidentificator.AV8RepId = aP0_RepId;
			objgamreturnidentificator.AV9GAMIdentificatorKey = aP1_GAMIdentificatorKey;
			objgamreturnidentificator.AV12Now = aP2_Now;
			objgamreturnidentificator.AV10Id = 0 ;
			objgamreturnidentificator.context.SetSubmitInitialConfig(context);
			objgamreturnidentificator.initialize();
			Submit( executePrivateCatch,objgamreturnidentificator);
			aP2_Now=this.AV12Now;
			aP3_Id=this.AV10Id;
		}

		/// <summary>
		/// Writes any exception from the submitted run to the event log and then rethrows it.
		/// </summary>
		void executePrivateCatch( object stateInfo )
		{
			try
			{
				((gamreturnidentificator)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("GeneXus 18 U2 - Trunk", e);
				throw ;
			}
		}

		void executePrivate( )
		{
			// The timestamp written to RepNumDate is set here, so a single call stamps its row
			// with a single time.
			if ( DateTime.MinValue == AV12Now )
			{
				AV12Now = DateTimeUtil.Now( context);
			}
			// Keys are compared exactly with StrCmp. An unknown key skips every branch, so nothing
			// is written and AV10Id stays 0, but the commit below still runs.
			if ( StringUtil.StrCmp(AV9GAMIdentificatorKey, "Repository") == 0 )
			{
				AV15GXLvl6 = 0;
				/* Using cursor P00092 */
				pr_default.execute(0);
				// Cursor 0 walks the SysPar rows until its status becomes 101. Only rows whose id
				// equals the text GetMessage returns for LastRepId are changed, and the loop keeps
				// going after a match.
				while ( (pr_default.getStatus(0) != 101) )
				{
					A36SysParId = P00092_A36SysParId[0];
					A37SysParVal = P00092_A37SysParVal[0];
					if ( StringUtil.StrCmp(A36SysParId, context.GetMessage( "LastRepId", "")) == 0 )
					{
						AV15GXLvl6 = 1;
						// The stored value is text. For "41", Val gives 41, the new number is 42,
						// and it is written back as "42" through Str with 12 digits and Trim.
						AV10Id = (long)(NumberUtil.Val( A37SysParVal, ".")+1);
						A37SysParVal = StringUtil.Trim( StringUtil.Str( AV10Id, 12, 0));
						pr_default.execute(1, new Object[] {A37SysParVal, A36SysParId});
						pr_default.close(1);
						// Marks SysPar as changed in the smart cache after the write through
						// cursor 1.
						pr_default.SmartCacheProvider.SetUpdated("SysPar") ;
					}
					pr_default.readNext(0);
				}
				pr_default.close(0);
				// No LastRepId row was seen, so the counter starts at 1 and cursor 2 inserts a new
				// row.
				if ( AV15GXLvl6 == 0 )
				{
					AV10Id = 1;
					A36SysParId = context.GetMessage( "LastRepId", "");
					A37SysParVal = StringUtil.Trim( StringUtil.Str( AV10Id, 12, 0));
					pr_default.execute(2, new Object[] {A36SysParId, A37SysParVal});
					pr_default.close(2);
					pr_default.SmartCacheProvider.SetUpdated("SysPar") ;
					// A status of 1 from the insert sets Gx_err to 1 with the GXM_noupdate
					// message; any other status resets both.
					if ( (pr_default.getStatus(2) == 1) )
					{
						context.Gx_err = 1;
						Gx_emsg = context.GetMessage( "GXM_noupdate", "");
					}
					else
					{
						context.Gx_err = 0;
						Gx_emsg = "";
					}
				}
			}
			else if ( StringUtil.StrCmp(AV9GAMIdentificatorKey, "SecurityPolicy") == 0 )
			{
				AV16GXLvl19 = 0;
				// Cursor 3 is opened with the repository id. The break after the first row means
				// at most one row is read and updated.
				pr_default.execute(3, new Object[] {AV8RepId});
				while ( (pr_default.getStatus(3) != 101) )
				{
					A363RepNumId = P000911_A363RepNumId[0];
					A1RepId = P000911_A1RepId[0];
					A364RepNumLast = P000911_A364RepNumLast[0];
					A365RepNumDate = P000911_A365RepNumDate[0];
					AV16GXLvl19 = 1;
					// For RepNumLast 7 this returns 8, and cursor 4 rewrites the row with 8 and
					// the AV12Now timestamp.
					AV10Id = A364RepNumLast+1;
					A365RepNumDate = AV12Now;
					A364RepNumLast = AV10Id;
					pr_default.execute(4, new Object[] {A364RepNumLast, A365RepNumDate, A1RepId, A363RepNumId});
					pr_default.close(4);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					break;
				}
				pr_default.close(3);
				// With no row, the counter starts at 1 and cursor 5 inserts a SecurityPolicy row
				// for this repository, with the same status check as the SysPar insert.
				if ( AV16GXLvl19 == 0 )
				{
					AV10Id = 1;
					A1RepId = AV8RepId;
					A363RepNumId = "SecurityPolicy";
					A364RepNumLast = AV10Id;
					A365RepNumDate = AV12Now;
					pr_default.execute(5, new Object[] {A1RepId, A363RepNumId, A364RepNumLast, A365RepNumDate});
					pr_default.close(5);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					if ( (pr_default.getStatus(5) == 1) )
					{
						context.Gx_err = 1;
						Gx_emsg = context.GetMessage( "GXM_noupdate", "");
					}
					else
					{
						context.Gx_err = 0;
						Gx_emsg = "";
					}
				}
			}
			else if ( StringUtil.StrCmp(AV9GAMIdentificatorKey, "Role") == 0 )
			{
				AV17GXLvl36 = 0;
				// Repeats the SecurityPolicy steps for the Role counter, using cursors 6, 7 and 8.
				pr_default.execute(6, new Object[] {AV8RepId});
				while ( (pr_default.getStatus(6) != 101) )
				{
					A363RepNumId = P000921_A363RepNumId[0];
					A1RepId = P000921_A1RepId[0];
					A364RepNumLast = P000921_A364RepNumLast[0];
					A365RepNumDate = P000921_A365RepNumDate[0];
					AV17GXLvl36 = 1;
					AV10Id = A364RepNumLast+1;
					A365RepNumDate = AV12Now;
					A364RepNumLast = AV10Id;
					pr_default.execute(7, new Object[] {A364RepNumLast, A365RepNumDate, A1RepId, A363RepNumId});
					pr_default.close(7);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					break;
				}
				pr_default.close(6);
				if ( AV17GXLvl36 == 0 )
				{
					AV10Id = 1;
					A1RepId = AV8RepId;
					A363RepNumId = "Role";
					A364RepNumLast = AV10Id;
					A365RepNumDate = AV12Now;
					pr_default.execute(8, new Object[] {A1RepId, A363RepNumId, A364RepNumLast, A365RepNumDate});
					pr_default.close(8);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					if ( (pr_default.getStatus(8) == 1) )
					{
						context.Gx_err = 1;
						Gx_emsg = context.GetMessage( "GXM_noupdate", "");
					}
					else
					{
						context.Gx_err = 0;
						Gx_emsg = "";
					}
				}
			}
			else if ( StringUtil.StrCmp(AV9GAMIdentificatorKey, "AppType") == 0 )
			{
				AV18GXLvl53 = 0;
				// Same read, update and insert pattern with cursors 9, 10 and 11; the inserted
				// row's key is AppType.
				pr_default.execute(9, new Object[] {AV8RepId});
				while ( (pr_default.getStatus(9) != 101) )
				{
					A363RepNumId = P000931_A363RepNumId[0];
					A1RepId = P000931_A1RepId[0];
					A364RepNumLast = P000931_A364RepNumLast[0];
					A365RepNumDate = P000931_A365RepNumDate[0];
					AV18GXLvl53 = 1;
					AV10Id = A364RepNumLast+1;
					A365RepNumDate = AV12Now;
					A364RepNumLast = AV10Id;
					pr_default.execute(10, new Object[] {A364RepNumLast, A365RepNumDate, A1RepId, A363RepNumId});
					pr_default.close(10);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					break;
				}
				pr_default.close(9);
				if ( AV18GXLvl53 == 0 )
				{
					AV10Id = 1;
					A1RepId = AV8RepId;
					A363RepNumId = "AppType";
					A364RepNumLast = AV10Id;
					A365RepNumDate = AV12Now;
					pr_default.execute(11, new Object[] {A1RepId, A363RepNumId, A364RepNumLast, A365RepNumDate});
					pr_default.close(11);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					if ( (pr_default.getStatus(11) == 1) )
					{
						context.Gx_err = 1;
						Gx_emsg = context.GetMessage( "GXM_noupdate", "");
					}
					else
					{
						context.Gx_err = 0;
						Gx_emsg = "";
					}
				}
			}
			else if ( StringUtil.StrCmp(AV9GAMIdentificatorKey, "Application") == 0 )
			{
				AV19GXLvl70 = 0;
				// Cursors 12, 13 and 14 serve the Application counter in the same way.
				pr_default.execute(12, new Object[] {AV8RepId});
				while ( (pr_default.getStatus(12) != 101) )
				{
					A363RepNumId = P000941_A363RepNumId[0];
					A1RepId = P000941_A1RepId[0];
					A364RepNumLast = P000941_A364RepNumLast[0];
					A365RepNumDate = P000941_A365RepNumDate[0];
					AV19GXLvl70 = 1;
					AV10Id = A364RepNumLast+1;
					A365RepNumDate = AV12Now;
					A364RepNumLast = AV10Id;
					pr_default.execute(13, new Object[] {A364RepNumLast, A365RepNumDate, A1RepId, A363RepNumId});
					pr_default.close(13);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					break;
				}
				pr_default.close(12);
				if ( AV19GXLvl70 == 0 )
				{
					AV10Id = 1;
					A1RepId = AV8RepId;
					A363RepNumId = "Application";
					A364RepNumLast = AV10Id;
					A365RepNumDate = AV12Now;
					pr_default.execute(14, new Object[] {A1RepId, A363RepNumId, A364RepNumLast, A365RepNumDate});
					pr_default.close(14);
					pr_default.SmartCacheProvider.SetUpdated("RepositoryNum") ;
					if ( (pr_default.getStatus(14) == 1) )
					{
						context.Gx_err = 1;
						Gx_emsg = context.GetMessage( "GXM_noupdate", "");
					}
					else
					{
						context.Gx_err = 0;
						Gx_emsg = "";
					}
				}
			}
			// Updates and inserts from every branch are committed together here, before cleanup
			// may close the connections.
			context.CommitDataStores( "gamreturnidentificator",pr_default);
			cleanup();
		}

		/// <summary>
		/// Closes the connections only for the standalone instance, then ends through ExitApp.
		/// </summary>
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

		public override void initialize( )
		{
			scmdbuf = "";
			// Each read cursor needs a one-element array per column; the provider fills these
			// arrays, and executePrivate copies element 0 into the A fields.
			P00092_A36SysParId = new string[] {""} ;
			P00092_A37SysParVal = new string[] {""} ;
			A36SysParId = "";
			A37SysParVal = "";
			Gx_emsg = "";
			P000911_A363RepNumId = new string[] {""} ;
			P000911_A1RepId = new int[1] ;
			P000911_A364RepNumLast = new long[1] ;
			P000911_A365RepNumDate = new DateTime[] {DateTime.MinValue} ;
			A363RepNumId = "";
			A365RepNumDate = DateTime.MinValue;
			P000921_A363RepNumId = new string[] {""} ;
			P000921_A1RepId = new int[1] ;
			P000921_A364RepNumLast = new long[1] ;
			P000921_A365RepNumDate = new DateTime[] {DateTime.MinValue} ;
			P000931_A363RepNumId = new string[] {""} ;
			P000931_A1RepId = new int[1] ;
			P000931_A364RepNumLast = new long[1] ;
			P000931_A365RepNumDate = new DateTime[] {DateTime.MinValue} ;
			P000941_A363RepNumId = new string[] {""} ;
			P000941_A1RepId = new int[1] ;
			P000941_A364RepNumLast = new long[1] ;
			P000941_A365RepNumDate = new DateTime[] {DateTime.MinValue} ;
			// The GAM store has no cursors in this procedure.
			pr_gam = new DataStoreProvider(context, new gamreturnidentificator__gam(),
				new Object[][] {
					}
			);
			// The position of each entry is the cursor number used in executePrivate. Entries 0,
			// 3, 6, 9 and 12 carry the result buffers for the reads, and the empty entries belong
			// to the update and insert cursors.
			pr_default = new DataStoreProvider(context, new gamreturnidentificator__default(),
				new Object[][] {
					new Object[] {
					P00092_A36SysParId, P00092_A37SysParVal
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					P000911_A363RepNumId, P000911_A1RepId, P000911_A364RepNumLast, P000911_A365RepNumDate
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					P000921_A363RepNumId, P000921_A1RepId, P000921_A364RepNumLast, P000921_A365RepNumDate
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					P000931_A363RepNumId, P000931_A1RepId, P000931_A364RepNumLast, P000931_A365RepNumDate
					}
					, new Object[] {
					}
					, new Object[] {
					}
					, new Object[] {
					P000941_A363RepNumId, P000941_A1RepId, P000941_A364RepNumLast, P000941_A365RepNumDate
					}
					, new Object[] {
					}
					, new Object[] {
					}
				}
			);
			/* GeneXus formulas. */
			context.Gx_err = 0;
		}

		/// <summary>
		/// Each flag is set to 1 when its branch's read loop sees a row; left at 0, it sends that
		/// branch to its insert.
		/// </summary>
		private short AV15GXLvl6 ;
		private short AV16GXLvl19 ;
		private short AV17GXLvl36 ;
		private short AV18GXLvl53 ;
		private short AV19GXLvl70 ;
		private int AV8RepId ;
		private int GX_INS6 ;
		private int A1RepId ;
		private int GX_INS76 ;
		private long AV10Id ;
		private long A364RepNumLast ;
		private string AV9GAMIdentificatorKey ;
		private string scmdbuf ;
		private string A36SysParId ;
		private string A37SysParVal ;
		private string Gx_emsg ;
		private string A363RepNumId ;
		private DateTime AV12Now ;
		private DateTime A365RepNumDate ;
		private IGxDataStore dsGAM ;
		private IGxDataStore dsDefault ;
		private DateTime aP2_Now ;
		private IDataStoreProvider pr_default ;
		private string[] P00092_A36SysParId ;
		private string[] P00092_A37SysParVal ;
		private string[] P000911_A363RepNumId ;
		private int[] P000911_A1RepId ;
		private long[] P000911_A364RepNumLast ;
		private DateTime[] P000911_A365RepNumDate ;
		private string[] P000921_A363RepNumId ;
		private int[] P000921_A1RepId ;
		private long[] P000921_A364RepNumLast ;
		private DateTime[] P000921_A365RepNumDate ;
		private string[] P000931_A363RepNumId ;
		private int[] P000931_A1RepId ;
		private long[] P000931_A364RepNumLast ;
		private DateTime[] P000931_A365RepNumDate ;
		private string[] P000941_A363RepNumId ;
		private int[] P000941_A1RepId ;
		private long[] P000941_A364RepNumLast ;
		private DateTime[] P000941_A365RepNumDate ;
		private long aP3_Id ;
		private IDataStoreProvider pr_gam ;
	}

	/// <summary>
	/// Data store helper for the GAM store. It defines no cursors, so getCursors returns an empty
	/// array.
	/// </summary>
	public class gamreturnidentificator__gam : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 };
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// def is static and shared by all instances; it is set once, on the first call.
			if ( def == null )
			{
				def= new CursorDef[] {
				};
			}
		}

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
			// Leaves parameter binding to the base class.
			base.setParameters(cursor, rslt, parms);
		}

	}

}
