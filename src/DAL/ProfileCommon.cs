using System.Web.Profile;

namespace Bralafen.DAL
{
    /// <summary>
    /// The shopper's profile, named by Web.config's profile "inherits". Mono's ASP.NET builds a
    /// class ProfileCommon of its own in the global namespace that derives from the inherited
    /// class, so this one lives in a namespace that both pages import.
    /// </summary>
    public class ProfileCommon : ProfileBase
    {
        public string Phone
        {
            get { return (string)GetPropertyValue("Phone"); }
            set { SetPropertyValue("Phone", value); }
        }
    }
}
