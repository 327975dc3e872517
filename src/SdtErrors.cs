using System;
using GeneXus.Application;
using GeneXus.Utils;
namespace GeneXus.Security.API
{
	/// <summary>An error: its numeric code and its message text.</summary>
	public class SdtErrorSDT : GxUserType
	{
		public SdtErrorSDT( IGxContext context ) : base(context)
		{
		}

		public short gxTpr_Code { get; set; }
		public string gxTpr_Message { get; set; } = "";
	}
}
