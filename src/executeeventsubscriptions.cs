/*
 * Runs the subscribers stored for one event in one repository. execute stores the repository and
 * input, and initialize wires a single read cursor whose three one-element result arrays are
 * refilled for each row. executePrivate walks those rows, calls each subscriber dynamically and
 * folds the results into the output string and flag. The helper class below holds the SQL and maps
 * its columns into the arrays.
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
	/// Raises an event to the repository's subscribers (gam.[EventSubscription]). With Onlycheck it
	/// only reports whether any subscription exists. Otherwise it calls each subscriber's class and
	/// method with the input JSON through SdtDynamicCall, in order, and stops at the first failure;
	/// isOK is true when at least one subscriber was called and none failed, and the output is the
	/// last non-blank output (the error JSON of a failed call).
	/// </summary>
	public class executeeventsubscriptions : GXProcedure
	{
		public executeeventsubscriptions( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void execute( SdtCacheRepository aP0_CacheRepository ,
							 SdtExecuteEventSubscriptions_IN aP1_ExecuteEventSubscriptions_IN ,
							 out string aP2_EventOutput ,
							 out bool aP3_isOK )
		{
			this.AV8CacheRepository = aP0_CacheRepository;
			this.AV9ExecuteEventSubscriptions_IN = aP1_ExecuteEventSubscriptions_IN;
			initialize();
			executePrivate();
			aP2_EventOutput=this.AV10EventOutput;
			aP3_isOK=this.AV11isOK;
		}

		void executePrivate( )
		{
			/* Using cursor P00ES2 */
			pr_default.execute(0, new Object[] {AV8CacheRepository.gxTpr_Id, StringUtil.Trim( AV9ExecuteEventSubscriptions_IN.gxTpr_Event)});
			// Status 101 is the end-of-rows state. With no matching subscription the body never
			// runs, so isOK keeps its default false and the output stays empty.
			while ( pr_default.getStatus(0) != 101 )
			{
				// Set before the call so that a subscriber that succeeds keeps it true; a failure
				// clears it below.
				AV11isOK = true;
				// Check-only mode stops at the first row, before any subscriber is called, so isOK
				// then only means that at least one subscription exists.
				if ( AV9ExecuteEventSubscriptions_IN.gxTpr_Onlycheck )
				{
					break;
				}
				// File, class and method names are trimmed first; every subscriber gets the same
				// false flag and the same input JSON.
				AV13ExecuteOK = AV12DynamicCall.execute(StringUtil.Trim( P00ES2_A801EvtSubFileName[0]), StringUtil.Trim( P00ES2_A802EvtSubClassName[0]), false, StringUtil.Trim( P00ES2_A803EvtSubMethod[0]), AV9ExecuteEventSubscriptions_IN.gxTpr_Input_json, out AV14Output);
				if ( AV8CacheRepository.gxTpr_Enabletracing > 0 )
				{
					context.StatusMessage( "GAMTrace-Event "+AV9ExecuteEventSubscriptions_IN.gxTpr_Event+" - "+StringUtil.Trim( P00ES2_A802EvtSubClassName[0])+" - Output:"+AV14Output);
				}
				// A blank output never replaces an earlier one: outputs "A", "", "B" leave "B",
				// and outputs "A", "" leave "A".
				if ( StringUtil.Len( StringUtil.Trim( AV14Output)) > 0 )
				{
					AV10EventOutput = AV14Output;
				}
				// The loop stops at the first failure, so later subscribers are not called and
				// readNext is skipped, but the cursor is still closed below.
				if ( ! AV13ExecuteOK )
				{
					AV11isOK = false;
					break;
				}
				pr_default.readNext(0);
			}
			// Reached after the last row and after either break, so the cursor is closed on every
			// path.
			pr_default.close(0);
			cleanup();
		}

		public override void cleanup( )
		{
			ExitApp();
		}

		public override void initialize( )
		{
			AV10EventOutput = "";
			AV14Output = "";
			AV12DynamicCall = new SdtDynamicCall(context);
			P00ES2_A801EvtSubFileName = new string[] {""} ;
			P00ES2_A802EvtSubClassName = new string[] {""} ;
			P00ES2_A803EvtSubMethod = new string[] {""} ;
			pr_default = new DataStoreProvider(context, new executeeventsubscriptions__default(),
				new Object[][] {
					new Object[] {
					P00ES2_A801EvtSubFileName, P00ES2_A802EvtSubClassName, P00ES2_A803EvtSubMethod
					}
				}
			);
			context.Gx_err = 0;
		}

		private string AV10EventOutput ;
		private string AV14Output ;
		private bool AV11isOK ;
		private bool AV13ExecuteOK ;
		private IDataStoreProvider pr_default ;
		private string[] P00ES2_A801EvtSubFileName ;
		private string[] P00ES2_A802EvtSubClassName ;
		private string[] P00ES2_A803EvtSubMethod ;
		private SdtDynamicCall AV12DynamicCall ;
		private SdtCacheRepository AV8CacheRepository ;
		private SdtExecuteEventSubscriptions_IN AV9ExecuteEventSubscriptions_IN ;
	}

	public class executeeventsubscriptions__default : DataStoreHelperBase, IDataStoreHelper
	{
		public ICursor[] getCursors( )
		{
			cursorDefinitions();
			return new Cursor[] {
			 new ForEachCursor(def[0])
			};
		}

		private static CursorDef[] def;
		private void cursorDefinitions( )
		{
			// def is static, so the first instance builds the definitions and every later one
			// reuses them.
			if ( def == null )
			{
				Object[] prmP00ES2;
				prmP00ES2 = new Object[] {
				new ParDef("@AV8CacheRepository__Id",GXType.Int32,9,0) ,
				new ParDef("@AV9Execu_1Event",GXType.NVarChar,60,0)
				};
				// Rows are filtered by repository id and by the trimmed event name, which the
				// parameter holds up to 60 characters.
				def = new CursorDef[] {
					new CursorDef("P00ES2", "SELECT [EvtSubFileName], [EvtSubClassName], [EvtSubMethod] FROM gam.[EventSubscription] WITH (NOLOCK) WHERE [RepId] = @AV8CacheRepository__Id and [EvtSubEvent] = @AV9Execu_1Event ORDER BY [RepId], [EvtSubEvent] ",false, GxErrorMask.GX_NOMASK | GxErrorMask.GX_MASKLOOPLOCK, false, this,prmP00ES2,100, GxCacheFrequency.OFF,false,false )
				};
			}
		}

		public void getResults( int cursor ,
								IFieldGetter rslt ,
								Object[] buf )
		{
			switch ( cursor )
			{
				// Columns 1 to 3 go into the one-element arrays that initialize registers in the
				// same order.
				case 0 :
					((string[]) buf[0])[0] = rslt.getVarchar(1);
					((string[]) buf[1])[0] = rslt.getVarchar(2);
					((string[]) buf[2])[0] = rslt.getVarchar(3);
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
