// Stand-in for the runtime library: namespaces that the module's files import and use nothing from.
// A namespace exists for other assemblies only where it holds a type, hence one empty marker each.
namespace GeneXus.Cache { static class NamespaceMarker { } }
namespace GeneXus.Cryptography { static class NamespaceMarker { } }
namespace GeneXus.Data.ADO { static class NamespaceMarker { } }
namespace GeneXus.Data.Types { static class NamespaceMarker { } }
namespace GeneXus.Diagnostics { static class NamespaceMarker { } }
namespace GeneXus.Http.Client { static class NamespaceMarker { } }
namespace GeneXus.Mail { static class NamespaceMarker { } }
namespace GeneXus.Mail.Auth { static class NamespaceMarker { } }
namespace GeneXus.Mail.Model { static class NamespaceMarker { } }
namespace GeneXus.Messaging { static class NamespaceMarker { } }
namespace GeneXus.Messaging.Common { static class NamespaceMarker { } }
namespace GeneXus.Metadata { static class NamespaceMarker { } }
namespace GeneXus.Mime { static class NamespaceMarker { } }
namespace GeneXus.Notifications { static class NamespaceMarker { } }
namespace GeneXus.Preferences.Gam { static class NamespaceMarker { } }
namespace GeneXus.Reorg { static class NamespaceMarker { } }
namespace GeneXus.Search { static class NamespaceMarker { } }
namespace GeneXus.Storage { static class NamespaceMarker { } }
namespace GeneXus.Web { static class NamespaceMarker { } }
namespace GeneXus.Web.Notifications { static class NamespaceMarker { } }
namespace GeneXus.Web.Security { static class NamespaceMarker { } }
namespace GeneXus.WebControls { static class NamespaceMarker { } }
namespace GeneXus.Security.Common { static class NamespaceMarker { } }
