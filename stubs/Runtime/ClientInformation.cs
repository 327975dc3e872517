// Stand-in for the runtime library's client information (GeneXus.Core.genexus.client), written from the module's callers.
using GeneXus.Application;
using GeneXus.Utils;

namespace GeneXus.Core.genexus.client
{
	/// <summary>The calling client: its device id is the request's "DeviceId" header ("" with no request).</summary>
	public class SdtClientInformation : GxUserType
	{
		public SdtClientInformation(IGxContext context) : base(context)
		{
			gxTpr_Id = context.HttpContext?.Request.Headers["DeviceId"].ToString() ?? "";
		}

		public string gxTpr_Id { get; set; }
	}
}
