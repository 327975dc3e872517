/*
 * Maps GAM error codes to fixed English messages through one static dictionary that getDescription
 * reads. The procedures here set an error's message from its code this way.
 */
using System.Collections.Generic;
using GeneXus.Application;

namespace GeneXus.Programs.genexussecuritycommon
{
   /// <summary>Error-message domain: the English text of each error code; "%1" marks where a caller formats a value in.</summary>
   public class gxdomaingamerrormessages
   {
      /// <summary>
      /// Built once per process and only read afterwards. The codes are sparse, so a number between
      /// listed ones, such as 4, has no entry.
      /// </summary>
      private static readonly Dictionary<long, string> domain = new Dictionary<long, string>
      {
         [1] = "The repository was not found.",
         [2] = "The connection does not belong to repository %1.",
         [3] = "The connection was not found.",
         [6] = "The session was not found or has ended.",
         [7] = "The user is not authorized to access this repository.",
         [11] = "The user name or password is incorrect.",
         [12] = "The user is not active.",
         [13] = "The temporary login data was not found.",
         [18] = "The user is blocked after too many failed login attempts.",
         [20] = "The user was not found.",
         [23] = "The password has expired.",
         [24] = "The password must be changed.",
         [30] = "The connection name is not valid for this repository.",
         [60] = "%1 is required.",
         [100] = "The repository does not allow OAuth access.",
         [106] = "The OAuth grant was not found or is no longer active.",
         [111] = "The application's client access has been revoked.",
         [114] = "The access token is empty.",
         [122] = "The temporary login data could not be saved.",
         [139] = "The application does not have permission for the requested scope.",
         [161] = "The user's data must be completed.",
         [174] = "The web application was not found (%1).",
         [201] = "The application was not found.",
         [211] = "The delegated authorization version is not supported.",
         [212] = "The external authorization failed: %1",
         [230] = "The application is not enabled as an STS server.",
         [236] = "No application has the client id %1.",
      };

      /// <summary>
      /// Ignores the context and returns the text for a listed code, or an empty string for any
      /// other code, without throwing: code 20 gives "The user was not found." and code 4 gives "".
      /// Any "%1" comes back as written, so the caller must replace it.
      /// </summary>
      public static string getDescription( IGxContext context ,
                                           long code )
      {
         string text;
         return domain.TryGetValue(code, out text) ? text : "";
      }

   }

}
